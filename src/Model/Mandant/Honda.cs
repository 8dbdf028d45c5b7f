/*
 * Writes a semicolon-separated balance file only. A multi-line header block gives the dealer
 * number, the evaluated year and month, the fiscal-year start and a timestamp. Each following line
 * holds the formatted account number, the description, the period total and the cumulative total.
 */
using System;
using System.Globalization;
using System.Text;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
	internal class Honda : IMandant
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
                // Placeholder {0} is a line break, so the header spans several lines; the
                // timestamp format contains a semicolon, which yields separate date and time
                // fields.
                return string.Format("{1};Dealernumber{0};Honda Germany{0}{2};Evaluation;{3}{0}{4};Fiscal-Year;{5}{0};Timestamp;{6}",
                    Environment.NewLine,
                    Config.HaendlernummerBmCode,
                    Config.AktuellePeriode.Jahr,
                    Config.AktuellePeriode.Monat,
                    Config.AktuellePeriode.Jahresbeginn.Jahr,
                    Config.AktuellePeriode.Jahresbeginn.Monat,
                    DateTime.Now.ToString("MMddyyyy;HHmmss"));
			}
		}

		public string BalanceFooter
		{
			get { return string.Empty; }
		}

		public string BalanceBody(HaendlerKonto konto)
		{
			// The amounts are written with a decimal point; the description stays as it is.
			return string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3}", KontonummerFormatieren(konto), konto.Bezeichnung, konto.SummeAktuellePeriode, konto.Summe);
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
			// Inserts Marke and Betrieb after the first four characters: '1234567' with Marke '01'
			// and Betrieb '02' gives '12340102567'. A number shorter than four characters makes
			// Substring throw.
			return konto.Kontonummer.Substring(0, 4) + konto.Marke + konto.Betrieb + konto.Kontonummer.Substring(4);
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
