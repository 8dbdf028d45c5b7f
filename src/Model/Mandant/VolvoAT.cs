/*
 * Writes the same 'AA…F'/'XX…F' balance layout and two-column accounts file as the Volvo format.
 * Only the account number differs: it carries Betrieb as a suffix and has no Marke.
 */
using System;
using System.Text;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
	internal class VolvoAT : IMandant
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
			// Uses a 23-character account column and an 18-character amount with a point as the
			// decimal separator.
			return KontonummerFormatieren(konto).PadRight(23, ' ') + string.Format("{0,18:0.00}", konto.Summe).Replace(',', '.');
		}

		public string AccountsHeader
		{
			// The column width of 42 matches AccountsBody, so codes and descriptions line up under
			// their headings.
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
			// For example, '4711' with Betrieb '02' gives '471102'; Marke is not used here.
			return konto.Kontonummer + konto.Betrieb;
		}

		public Encoding Encoding
		{
			get { return Encoding.Default; }
		}
	}
}
