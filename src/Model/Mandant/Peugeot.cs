/*
 * Implements IMandant for a balance-only layout: AccountsDatei is false and the accounts members
 * return empty text. Settings come from the Konfiguration singleton, and balance records are
 * concatenated without separators. Header record 01 carries the BM code, Eurodatanummer and
 * period. Each 02 body record carries the raw Kontonummer, Soll, Haben and a fixed zero tail.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
    internal class Peugeot : IMandant
    {
        private readonly Konfiguration _config = Konfiguration.GetInstance();

        #region Balance

        public bool BalanceDatei
        {
            get { return true; }
        }

        public string BalanceHeader
        {
            // BM code 123 is padded to 0000123; PadLeft never shortens longer codes.
            get { return string.Format("01{0}{1}{2}{3}", _config.HaendlernummerBmCode.PadLeft(7, '0'), _config.Eurodatanummer, _config.AktuellePeriode.Monat, _config.AktuellePeriode.JahrZweistellig); }
        }

        public string BalanceFooter
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Every format section is 0.00+, so negative amounts are written as their magnitude with a
        /// plus sign. Under a comma-decimal culture, Soll 12.5 formats as 12,50+, loses the comma
        /// to become 1250+, and is padded to 000000001250+.
        /// </summary>
        public string BalanceBody(HaendlerKonto konto)
        {
            // 02
            return "02" + KontonummerFormatieren(konto) +
                   // Soll, Haben
                   Regex.Replace(string.Format("{0:0.00+;0.00+;0.00+}", konto.Soll), ",", "").PadLeft(13, '0') + Regex.Replace(string.Format("{0:0.00+;0.00+;0.00+}", konto.Haben), ",", "").PadLeft(13, '0') +
                   "000000000000+000000000000+";
        }
        #endregion

        #region Accounts

        public bool AccountsDatei
        {
            get { return false; }
        }

        public string AccountsHeader
        {
            get { return String.Empty; }
        }

        public string AccountsBody(HaendlerKonto konto)
        {
            return String.Empty; 
        }

        public string AccountsFooter
        {
            get { return String.Empty; }
        }

        #endregion

        /// <summary>
        /// Unlike Csv and Opel, this uses Kontonummer alone, without Marke or Betrieb.
        /// </summary>
        public string KontonummerFormatieren(HaendlerKonto konto)
        {
            return konto.Kontonummer;
        }

        public Encoding Encoding
        {
            get { return Encoding.Default; }
        }
    }
}
