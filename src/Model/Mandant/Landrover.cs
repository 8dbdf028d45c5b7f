/*
 * Writes a semicolon-separated balance file only: a header line with the dealer number, the month
 * and the four-digit year, then one line per account. Account numbers get an underscore followed
 * by Marke and Betrieb appended.
 */
using System;
using System.Text;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
    internal class Landrover : IMandant
    {
        protected Konfiguration Config = Konfiguration.GetInstance();
        public bool BalanceDatei
        {
            get { return true; }
        }

        public bool AccountsDatei
        {
            get { return false; }
        }

        public string BalanceHeader
        {
            get
            {
                return string.Format("{0};{1};{2}", Config.HaendlernummerBmCode, Config.AktuellePeriode.Monat, Config.AktuellePeriode.Jahr);
            }
        }

        public string BalanceFooter
        {
            get { return string.Empty; }
        }

        public string BalanceBody(HaendlerKonto konto)
        {
            // Semicolons in the description become commas, so the description cannot add an extra
            // field to the line.
            return KontonummerFormatieren(konto) + ";" + string.Format("{0:0.00}", konto.Summe) + ";" + konto.Bezeichnung.Replace(';', ',');
        }

        public string AccountsHeader
        {
            get { return string.Empty; }
        }

        public string AccountsBody(HaendlerKonto konto)
        {
            return string.Empty;
        }

        public string AccountsFooter
        {
            get { return string.Empty; }
        }

        public string KontonummerFormatieren(HaendlerKonto konto)
        {
            // For example, '4711' with Marke '01' and Betrieb '02' gives '4711_0102'.
            return konto.Kontonummer + "_" + konto.Marke + konto.Betrieb;
        }

        public Encoding Encoding
        {
            // Unlike the other formats, output uses code page 858 instead of Encoding.Default.
            get { return Encoding.GetEncoding(858); }
        }
    }
}
