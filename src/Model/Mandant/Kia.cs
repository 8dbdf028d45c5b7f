/*
 * Writes a balance file only: an 'AA' header line, then one semicolon-separated line per account
 * with the formatted number, the total and the description. The accounts-layout members are filled
 * in, but AccountsDatei is false.
 */
using System;
using System.Text;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
	internal class Kia : IMandant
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
				return string.Format("AA{0} {1}{2} ,20EUR", Config.HaendlernummerBmCode,
				                     Config.AktuellePeriode.Monat, Config.AktuellePeriode.JahrZweistellig);
			}
		}

		public string BalanceFooter
		{
			get { return string.Empty; }
		}

		public string BalanceBody(HaendlerKonto konto)
		{
			return KontonummerFormatieren(konto) + ";" +
			       string.Format("{0:0.00}", konto.Summe) + ";" + konto.Bezeichnung;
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
			// Splits on underscores and inserts Marke and Betrieb after the first part: '4711_A'
			// with '01' and '02' gives '4711_0102_A'. Any parts after the second are dropped.
			var suffix = konto.Kontonummer.Split('_');
			var sfx = suffix.Length > 1 ? "_" + suffix[1] : "";
			return suffix[0] + "_" + konto.Marke + konto.Betrieb + sfx;
		}

		public Encoding Encoding
		{
			get { return Encoding.Default; }
		}
	}
}
