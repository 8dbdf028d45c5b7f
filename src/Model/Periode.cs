/*
 * Represents a month as a YYYYMM string split into Jahr and Monat, and derives related months from
 * it: earlier or later months, the start of the business year set by the shared
 * ErsterMonatImGeschaeftsjahr, and export file names built from the shared Dateipfade templates.
 * Every derived period is built through the validating constructor, which also fills both statics
 * with defaults on first use.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace SELDAVIO.Model
{
    public class Periode
    {
        public string Jahr;
        public string Monat;
        private readonly bool _keinJahresabschluss;

        public string JahrZweistellig
        {
            get { return Jahr.Substring(2,2); }
        }

        public static string ErsterMonatImGeschaeftsjahr { get; set; }

        public static DateipfadeXml Dateipfade { get; set; }

        /// <summary>
        /// The month is padded to two digits, so 2020 and 3 give "202003".
        /// </summary>
        public Periode(int jahr, int monat)
            : this(jahr.ToString(CultureInfo.InvariantCulture) + monat.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'))
        { }

        public Periode(string periode)
            : this(periode, false)
        { }

        public Periode(string periode, bool keinJahresabschluss)
        {
            // Defaults the business year to start in January and creates the path templates before
            // the first period is checked.
            if (string.IsNullOrEmpty(ErsterMonatImGeschaeftsjahr)) ErsterMonatImGeschaeftsjahr = "01";
            if (null == Dateipfade) Dateipfade = new DateipfadeXml();

            // With exactly six characters the six-character pattern must cover the whole string,
            // so years 2000 to 2299 and months 00 to 19 pass; the next check narrows months to 1
            // to 12.
            if (periode.Length != 6 || !Regex.IsMatch(periode, @"2[012][0-9][0-9][01][0-9]"))
                throw new UngueltigePeriodeException();

            Jahr = periode.Substring(0, 4);
            Monat = periode.Substring(4, 2);

            var monatInt = Int32.Parse(Monat);
            if (monatInt > 12 || monatInt < 1)
                throw new UngueltigePeriodeException();

            _keinJahresabschluss = keinJahresabschluss;
        }

        public Periode Jahresbeginn
        {
            get { return Jahresbeginn2(false); }
        }

        public Periode Bilanzbeginn
        {
            get { return Jahresbeginn2(_keinJahresabschluss); }
        }

        /// <summary>
        /// Steps back a year when the month lies before the business year's first month; with first
        /// month "04", 202002 gives 201904, and with keinJahresabschluss set it gives 201804.
        /// </summary>
        private Periode Jahresbeginn2(bool keinJahresabschluss)
        {
            var jahr = Int32.Parse(Jahr);
            
            if (string.Compare(Monat, ErsterMonatImGeschaeftsjahr, StringComparison.Ordinal) < 0) jahr--;
            if (keinJahresabschluss) jahr--;

            return new Periode(jahr + ErsterMonatImGeschaeftsjahr);
        }

        /// <summary>
        /// Subtracts the shift and wraps once by twelve; 202001 shifted by 1 gives "201912",
        /// shifted by -1 gives "202002".
        /// </summary>
        public string Vormonat(int verschiebung)
        {
            var monat = Int32.Parse(Monat);
            var jahr = Int32.Parse(Jahr);

            monat -= verschiebung;
            if (monat < 1)
            {
                monat += 12;
                jahr--;
            }
            if (monat > 12)
            {
                monat -= 12;
                jahr++;
            }

            return jahr + monat.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
        }


        public Periode Vorgaenger
        {
            get { return new Periode(Vormonat(1)); }
        }

        public Periode Nachfolger
        {
            get { return new Periode(Vormonat(-1)); }
        }

        /// <summary>
        /// Counts months from the business year's start, where 1 is that start month; with first
        /// month "04", 3 gives month 06 of that year.
        /// </summary>
        public string MonatDesJahres(int abJahresbeginn)
        {
            return Jahresbeginn.Vormonat(1 - abJahresbeginn);
        }

        public override string ToString()
        {
            return Jahr + Monat;
        }

        public string Klartext
        {
            get { return Monat + "/" + Jahr; }
        }

        /// <summary>
        /// Template placeholders are {0} year, {1} month and {2} the year in which the business
        /// year started.
        /// </summary>
        public string BalanceDatei
        {
            get { return string.Format(Dateipfade.ExportBalance, Jahr, Monat, Jahresbeginn.Jahr); }
        }

        public string AccountsDatei
        {
            get { return string.Format(Dateipfade.ExportAccounts, Jahr, Monat, Jahresbeginn.Jahr); }
        }

        public string LogDatei
        {
            get
            {
                var s = string.Format(Dateipfade.ExportLog, Jahr, Monat, Jahresbeginn.Jahr);
                return s;
            }
        }

        public string ProtokollDatei
        {
            get { return string.Format(Dateipfade.ExportProtokoll, Jahr, Monat, Jahresbeginn.Jahr); }
        }

        public Ampelstatus Status
        {
            get { return Ampelstatus.Gelb; }
        }

        public string Stand
        {
            get { return "20.02.2013"; }
        }

        public string Info
        {
            get { return "Abweichung in Summe: 12.345 €"; }
        }

        public string Vorjahr
        {
            get { return (Int32.Parse(Jahr) - 1).ToString(); }
        }
    }
}
