/*
 * Writes the same 'AA'/'XX' balance layout and two-column accounts file as the comma-based format,
 * but uses a point as the decimal separator in the header marker and in amounts, and zero-pads
 * account numbers to the configured chart-of-accounts length.
 */
using System;
using System.Text;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
	internal class Ford : IMandant
	{
        protected Konfiguration Config = Konfiguration.GetInstance();

		public string BalanceBody(HaendlerKonto konto)
		{
			// The culture's comma is swapped for a point after formatting, so 1234.5 is written as
			// 11 spaces followed by '1234.50' under any culture.
			return KontonummerFormatieren(konto).PadRight(20, ' ') + string.Format("{0,18:0.00}", konto.Summe).Replace(',', '.');
		}

		public string AccountsBody(HaendlerKonto konto)
		{
			return KontonummerFormatieren(konto).PadRight(42, ' ') + konto.Bezeichnung;
		}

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
				return string.Format("AA{0} {1}{2} .20EUR", Config.HaendlernummerBmCode,
				                     Config.AktuellePeriode.Monat, Config.AktuellePeriode.JahrZweistellig);
			}
		}

		public string BalanceFooter
		{
			get
			{
				return string.Format("XX{0} {1}{2}", Config.HaendlernummerBmCode,
				                     Config.AktuellePeriode.Monat, Config.AktuellePeriode.JahrZweistellig);
			}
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
			// PadLeft only lengthens: with HerstellerKontenrahmenStellen 6, '4711' becomes
			// '004711', while a number of six or more characters is kept as it is.
			return konto.Kontonummer.PadLeft(Config.HerstellerKontenrahmenStellen, '0');
		}

		public Encoding Encoding
		{
			get { return Encoding.Default; }
		}
	}
}
