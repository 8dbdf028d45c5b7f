/*
 * Writes a balance file framed by 'AA…F' and 'XX…F' lines with the dealer number, the month and
 * the two-digit year. It also writes an accounts file of codes and descriptions in two aligned
 * columns.
 */
using System;
using System.Text;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
	internal class Volvo : IMandant
	{
		protected Konfiguration Config = Konfiguration.GetInstance();
		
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
				return string.Format("AA{0}F{1}{2} .20EUR", Config.HaendlernummerBmCode,
				                     Config.AktuellePeriode.Monat, Config.AktuellePeriode.JahrZweistellig);
			}
		}

		public string BalanceFooter
		{
			get
			{
				return string.Format("XX{0}F{1}{2}", Config.HaendlernummerBmCode,
				                    Config.AktuellePeriode.Monat, Config.AktuellePeriode.JahrZweistellig);
			}
		}

		public string BalanceBody(HaendlerKonto konto)
		{
			// The account fills a 23-character column, then the total is right-aligned in 18
			// characters with the culture's comma replaced by a point.
			return KontonummerFormatieren(konto).PadRight(23, ' ') + string.Format("{0,18:0.00}", konto.Summe).Replace(',', '.');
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
			get { return string.Empty; }
		}

		public string KontonummerFormatieren(HaendlerKonto konto)
		{
			// Marke and Betrieb come before the account: '01', '02' and '4711' give '01024711'.
			return konto.Marke + konto.Betrieb + konto.Kontonummer;
		}

		public Encoding Encoding
		{
			get { return Encoding.Default; }
		}
	}
}
