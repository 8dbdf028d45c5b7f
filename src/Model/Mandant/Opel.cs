/*
 * Implements IMandant as fixed-width text. Balance lines sit between AA and XX records, which
 * carry the BM dealer code and the current period from the shared Konfiguration singleton. The
 * accounts file pads the account number to 42 characters before Bezeichnung.
 */
using System;
using System.Text;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
    internal class Opel : IMandant
    {
        /// <summary>
        /// Taken once per instance, but the period is read again on every header or footer access.
        /// </summary>
        protected Konfiguration Config = Konfiguration.GetInstance();

        #region Balance

        public bool BalanceDatei
        {
            get { return true; }
        }

        public string BalanceHeader
        {
            // With code 12345, Monat 03 and JahrZweistellig 24 this yields "AA12345F0324 .20EUR".
            get { return String.Format("AA{0}F{1}{2} .20EUR", Config.HaendlernummerBmCode, Config.AktuellePeriode.Monat, Config.AktuellePeriode.JahrZweistellig); }
        }

        public string BalanceFooter
        {
            get { return String.Format("XX{0}F{1}{2}", Config.HaendlernummerBmCode, Config.AktuellePeriode.Monat, Config.AktuellePeriode.JahrZweistellig); }
        }

        public string BalanceBody(HaendlerKonto konto)
        {
            // "A014711" gets 13 trailing spaces to reach 20 characters. Summe 1234.5 becomes
            // "1234.50", right-aligned in 18 characters, and Replace turns a culture comma into a
            // point. Neither padding truncates longer values.
            return KontonummerFormatieren(konto).PadRight(20, ' ') + String.Format("{0,18:0.00}", konto.Summe).Replace(',', '.');
        }
        #endregion

        #region Accounts

        public bool AccountsDatei
        {
            get { return true; }
        }

        public string AccountsHeader
        {
            get { return "Account Code".PadRight(42, ' ') + "Description"; }
        }

        public string AccountsBody(HaendlerKonto konto)
        {
            return KontonummerFormatieren(konto).PadRight(42, ' ') + konto.Bezeichnung;
        }

        public string AccountsFooter
        {
            get { return String.Empty; }
        }

        #endregion

        public string KontonummerFormatieren(HaendlerKonto konto)
        {
            return konto.Marke + konto.Betrieb + konto.Kontonummer;
        }

        public Encoding Encoding
        {
            get { return Encoding.Default; }
        }
    }
}
