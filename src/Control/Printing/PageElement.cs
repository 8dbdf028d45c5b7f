/*
 * Draws one printed page of an account list: a header row with account number, label and two
 * period value columns, a thick rule, then a slice of rows from the shared account list. The
 * paginator creates one instance per page with the start row and row count. RowsPerPage uses the
 * same layout constants, so the paginator can size each slice to the drawable height. All drawing
 * happens in OnRender with fixed column widths.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using SELDAVIO.Model;
using SELDAVIO.Model.Konto;
using UserControl = System.Windows.Controls.UserControl;

namespace SELDAVIO.Control.Printing {
    public class PageElement : UserControl {
        private const int PageMargin = 75;
        /// <summary>
        /// 25 units, reserved for the header above the data rows and subtracted in RowsPerPage.
        /// </summary>
        private const int HeaderHeight = PageMargin/3;
        private const int LineHeight = 20;
        private const int ColumnWidth1 = 75;
        private const int ColumnWidth2 = 350;
        private const int ColumnWidth3 = 100;
        private const int ColumnWidth4 = 100;
        private readonly int _currentRow;
        private readonly int _rows;
        private readonly List<HaendlerKonto> _konten;
        private readonly string _aktuellePeriode;
        private readonly string _altePeriode;

        public PageElement(int currentRow, int rows, List<HaendlerKonto> konten, string aktuellePeriode, string altePeriode) {
            Margin = new Thickness(PageMargin);
            _currentRow = currentRow;
            _rows = rows;
            _konten = konten;
            _aktuellePeriode = aktuellePeriode;
            _altePeriode = altePeriode;
        }

        /// <summary>
        /// Subtracts both margins and the header from the page height and floors the rest in
        /// LineHeight steps; for a height of 1122.5, (1122.5 - 150 - 25) / 20 = 47.375 gives 47
        /// rows.
        /// </summary>
        public static int RowsPerPage(double height) {
            return (int) Math.Floor((height - (PageMargin*2) - HeaderHeight)/LineHeight);
        }

        private static FormattedText MakeText(string text, bool rechtsbündig) {
            // Right-aligned text uses RightToLeft flow, so the drawing point marks the right edge
            // of the text rather than its left.
            if (rechtsbündig)
                return new FormattedText(
                    text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.RightToLeft,
                    new Typeface("Tahoma"),
                    10,
                    Brushes.Black);
            return new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface("Tahoma"),
                10,
                Brushes.Black);
        }

        protected override void OnRender(DrawingContext dc) {
            var point = new Point(0, 0);
            dc.DrawText(MakeText("Kontonummer", false), point);
            point.X += ColumnWidth1;
            dc.DrawText(MakeText("Beschriftung", false), point);
            point.X += ColumnWidth2;
            // Both value columns are drawn right-aligned, so the point first moves to the column's
            // right edge: 75 + 350 + 100 = 525 for the current period and 625 for the previous
            // month.
            point.X += ColumnWidth3;
            var periodenstr = "Neuer Wert - " + _aktuellePeriode;
            dc.DrawText(MakeText(periodenstr, true), point);
            point.X += ColumnWidth4;
            periodenstr = "Vormonat - " + _altePeriode;
            dc.DrawText(MakeText(periodenstr, true), point);

            point.X = 0;
            point.Y += LineHeight;
            dc.DrawRectangle(Brushes.Black, null, new Rect(point, new Size(Width, 2)));
            point.Y += 5;

            // Requires _currentRow + _rows to be no more than the list count, because _konten is
            // indexed directly.
            for (var i = _currentRow; i < (_currentRow + _rows); i++) {
                var konto = _konten[i];
                dc.DrawText(MakeText(konto.Kontonummer, false), point);
                point.X += ColumnWidth1;
                dc.DrawText(MakeText(konto.Bezeichnung, false), point);
                point.X += ColumnWidth2;
                point.X += ColumnWidth3;
                dc.DrawText(MakeText(konto.Soll.ToString("0.00"), true), point);
                point.X += ColumnWidth4;
                dc.DrawText(MakeText(konto.Haben.ToString("0.00"), true), point);

                point.Y += LineHeight;
                point.X = 0;
            }
        }
    }
}
