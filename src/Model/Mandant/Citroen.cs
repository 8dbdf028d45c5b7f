/*
 * Produces a fixed-width balance file and no accounts file. BalanceHeader writes one '01' record
 * with the zero-padded dealer number, the Eurodata number and the period. BalanceBody writes one
 * '02' record per account, and account numbers pass through unchanged.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
	internal class Citroen : IMandant
	{
		private readonly Konfiguration _config = Konfiguration.GetInstance();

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
				return string.Format("01{0}{1}{2}{3}", 
					_config.HaendlernummerBmCode.PadLeft(7, '0'), 
					_config.Eurodatanummer,
					_config.AktuellePeriode.Monat, 
					_config.AktuellePeriode.JahrZweistellig );
			}
		}

		public string BalanceFooter
		{
			get { return string.Empty; }
		}

		public string BalanceBody(HaendlerKonto konto)
		{
			// Every section of the 0.00+ format ends in a plus and has no minus sign, and commas
			// are stripped; under a comma-decimal culture 12.5 becomes '12,50+', then '1250+',
			// then '000000001250+'.
			return "02" + KontonummerFormatieren(konto) +
				   Regex.Replace(string.Format("{0:0.00+;0.00+;0.00+}", konto.Soll), ",", "").PadLeft(13, '0') +
				   Regex.Replace(string.Format("{0:0.00+;0.00+;0.00+}", konto.Haben), ",", "").PadLeft(13, '0') +
				   "000000000000+000000000000+";
		}

		public string AccountsHeader
		{
			get { return string.Empty; }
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
			get { return Encoding.Default; }
		}

		public string AccountsBody(HaendlerKonto konto)
		{
			return string.Empty;
		}
	}
}
