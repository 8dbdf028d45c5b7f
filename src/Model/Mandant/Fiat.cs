/*
 * Writes a balance file framed by 'AA' and 'XX' lines that carry the dealer number, the month and
 * the two-digit year. It also writes an accounts file listing account codes and descriptions in
 * two aligned columns, with account numbers passed through unchanged.
 */
using System.Text;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
	internal class Fiat : IMandant
	{
		private readonly Konfiguration _config = Konfiguration.GetInstance();

		public bool BalanceDatei
		{
			get { return true; }
		}

		public bool AccountsDatei
		{
			get { return true; }
		}

		public string BalanceHeader
		{
			get
			{
                return string.Format("AA{0} {1}{2} ,20EUR", _config.HaendlernummerBmCode,
                    _config.AktuellePeriode.Monat, _config.AktuellePeriode.JahrZweistellig);
			}
		}

		public string BalanceFooter
		{
			get { return string.Format("XX{0} {1}{2}", _config.HaendlernummerBmCode, 
				_config.AktuellePeriode.Monat, _config.AktuellePeriode.JahrZweistellig); }
		}

		public string BalanceBody(HaendlerKonto konto)
		{
			// The account fills a 20-character column and the total is right-aligned in 18
			// characters with two decimals; the decimal separator comes from the current culture
			// and is left as it is.
			return KontonummerFormatieren(konto).PadRight(20, ' ') + string.Format("{0,18:0.00}", konto.Summe);
		}

		public string AccountsHeader
		{
			get { return "Account Code".PadRight(42, ' ') + "Description"; }
		}

		public string AccountsFooter
		{
			get { return string.Empty; }
		}

		public string KontonummerFormatieren(HaendlerKonto konto)
		{
			return konto.Kontonummer;
		}

		public Encoding Encoding
		{
			get { return Encoding.Default;}
		}

		public string AccountsBody(HaendlerKonto konto)
		{
			return KontonummerFormatieren(konto).PadRight(42, ' ') + konto.Bezeichnung;
		}
	}
}
