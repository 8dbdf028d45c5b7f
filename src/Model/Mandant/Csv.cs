/*
 * Implements IMandant as semicolon-separated text. Both the balance file and the accounts file are
 * enabled, and each begins with a header that names its columns. Each HaendlerKonto then gets one
 * body line, and both files end with an empty footer. Both bodies build the account number the
 * same way, through KontonummerFormatieren.
 */
using System.Text;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
    internal class Csv : IMandant
    {
        #region Balance

        public bool BalanceDatei
        {
            get { return true; }
        }
        public string BalanceHeader
        {
            get { return "Konto_Nr;Saldo;Konto_Bezeichnung"; }
        }
        public string BalanceFooter
        {
            get { return string.Empty; }
        }
        /// <summary>
        /// Columns follow the order in BalanceHeader: formatted number, then Summe, then
        /// Bezeichnung.
        /// </summary>
        public string BalanceBody(HaendlerKonto kto)
        {
            return KontonummerFormatieren(kto) + ";" + kto.Summe + ";" + kto.Bezeichnung;
        }
        #endregion

        #region Accounts

        public bool AccountsDatei
        {
            get { return true; }
        }

        public string AccountsHeader
        {
            get { return "Konto_Nr;Konto_Bezeichnung"; }
        }

        public string AccountsBody(HaendlerKonto kto)
        {
            return KontonummerFormatieren(kto) + ";" + kto.Bezeichnung;
        }

        public string AccountsFooter
        {
            get { return string.Empty; }
        }

        #endregion
        /// <summary>
        /// Joins the parts with no separator, so Marke "A", Betrieb "01" and Kontonummer "4711"
        /// give "A014711".
        /// </summary>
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
