/*
 * Splits an account list into printable pages for WPF printing and creates a PageElement for each
 * requested page. Setting PageSize recomputes how many rows fit, and that number drives both
 * PageCount and the start row of each page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Control.Printing {
    public class RandomTabularPaginator : DocumentPaginator {
        private int _rowsPerPage;
        private Size _pageSize;
        private readonly int _rows;
        private readonly List<HaendlerKonto> _konten;
        private readonly string _aktuellePeriode;
        private readonly string _altePeriode;

        public RandomTabularPaginator(string aktuellePeriode, string altePeriode, List<HaendlerKonto> konten, Size pageSize) {
            _aktuellePeriode = aktuellePeriode;
            _altePeriode = altePeriode;
            _konten = konten;
            _rows = konten.Count;
            // Goes through the property setter, so _rowsPerPage is computed before any page is
            // requested.
            PageSize = pageSize;
        }

        public override DocumentPage GetPage(int pageNumber) {
            // With 100 accounts and 47 rows per page, page 2 starts at row 94 and gets
            // Math.Min(47, 6) = 6 rows.
            var rowNumber = _rowsPerPage*pageNumber;
            var pageElement = new PageElement(
                rowNumber, Math.Min(_rowsPerPage, _rows - rowNumber), _konten, _aktuellePeriode, _altePeriode)
                              {Width = PageSize.Width, Height = PageSize.Height};
            // Measure and Arrange lay out the element at full page size before it is wrapped in a
            // DocumentPage.
            pageElement.Measure(PageSize);
            pageElement.Arrange(new Rect(new Point(0, 0), PageSize));
            return new DocumentPage(pageElement);
        }

        public override bool IsPageCountValid {
            get { return true; }
        }

        public override int PageCount {
            // Rounds up so a partial last page counts; zero accounts give zero pages.
            get { return (int) Math.Ceiling((double) _rows/_rowsPerPage); }
        }

        public sealed override Size PageSize {
            get { return _pageSize; }
            set {
                _pageSize = value;
                _rowsPerPage = PageElement.RowsPerPage(PageSize.Height);
                Debug.Assert(_rowsPerPage > 0);
            }
        }

        public override IDocumentPaginatorSource Source {
            get { return null; }
        }
    }
}
