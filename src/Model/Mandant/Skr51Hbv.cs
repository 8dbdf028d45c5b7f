/*
 * Builds one XML document for the whole balance. Each BalanceBody call resolves the hyphenated
 * account key, records the make, the site and the make-site pair in sets, and appends a Record to
 * the shared RecordList, but writes nothing itself. BalanceFooter then assembles the header with
 * make and site counts, the make list, the BmCode list and all records, so it must be read after
 * every body call. MandantHauptmarke picks the code for make '01' and the name of the BmCode entry
 * element.
 */
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
	internal class Skr51Hbv : IMandant
	{
		private const string Country = "DE";
		private const string Currency = "EUR";
		private XDocument _xmlDocument;

		internal enum Hauptmarke
		{
			Citroen,
			Hyundai,
			Kia,
			Peugeot
		}

		/// <summary>
		/// The factory sets this explicitly for every SKR51 variant; Kia is only the default.
		/// </summary>
		internal Hauptmarke MandantHauptmarke = Hauptmarke.Kia;

		private readonly XElement _accounts = new XElement(Tns + "RecordList");
		/// <summary>
		/// Holds the distinct two-digit makes and sites; their counts become NumberOfMakes and
		/// NumberOfSites.
		/// </summary>
		private readonly HashSet<string> _makes = new HashSet<string>();
		private readonly HashSet<string> _sites = new HashSet<string>();
		/// <summary>
		/// Holds the distinct 'make-site' keys such as '01-02', which BmCodeList splits again at
		/// the hyphen.
		/// </summary>
		private readonly HashSet<string> _departments = new HashSet<string>();

		/// <summary>
		/// XNamespace.None leaves every element unqualified, so Tns + name equals the plain names
		/// used in MakeList and BmCodeList.
		/// </summary>
		private static readonly XNamespace Tns = XNamespace.None;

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
			get { return string.Empty; }
		}

		private IEnumerable<XElement> MakeList
		{
			get {
				return _makes.Select(
					make =>
					new XElement("MakeListEntry", new XElement("Make", make), new XElement("MakeCode", GetMakeNumber(make))));
			}
		}

		/// <summary>
		/// Only make '01' gets a brand-specific code from the switch. Any other make gets '9999'
		/// under Hauptmarke.Citroen and '0000' under the others; for example, make '02' under
		/// Hauptmarke.Hyundai yields '0000'.
		/// </summary>
		private string GetMakeNumber(string make)
		{
			if (make == "01")
			{
				switch (MandantHauptmarke)
				{
					case Hauptmarke.Citroen:
						return "3001";
					case Hauptmarke.Hyundai:
						return "8252";
					case Hauptmarke.Kia:
						return "8253";
					case Hauptmarke.Peugeot:
						return "3003";
				}
			}
			if (MandantHauptmarke == Hauptmarke.Citroen)
			{
				return "9999";
			}

			return "0000";
		}

		private string BmCodeListEntryName
		{
			get {
				return MandantHauptmarke == Hauptmarke.Citroen ? "BmCodeEntry" : "BmCodeListEntry";
			}
		}

		private IEnumerable<XElement> BmCodeList
		{
			get {
				// Every entry carries the same configured dealer number; make and site come from
				// splitting the stored department key.
				return _departments.Select(dept => new XElement(BmCodeListEntryName,
																new XElement("Make", dept.Split('-')[0]),
																new XElement("Site", dept.Split('-')[1]),
																new XElement("BmCode", _config.HaendlernummerBmCode)));
			}
		}

		public string BalanceFooter
		{
			get {
				// Rebuilt on every read. Month and Year come from the current period, and the
				// extraction date and time use the current culture's short-date and long-time
				// forms.
				_xmlDocument = new XDocument();
				_xmlDocument.Add(
					new XElement(Tns + "HbvData",
								 new XElement(Tns + "Header",
											  new XElement(Tns + "Country", Country),
											  new XElement(Tns + "MainBmCode", _config.HaendlernummerBmCode),
											  new XElement(Tns + "Month", _config.AktuellePeriode.Monat),
											  new XElement(Tns + "Year", _config.AktuellePeriode.Jahr),
											  new XElement(Tns + "Currency", Currency),
											  new XElement(Tns + "NumberOfMakes", _makes.Count),
											  new XElement(Tns + "NumberOfSites", _sites.Count),
											  new XElement(Tns + "ExtractionDate", System.DateTime.Now.ToShortDateString()),
											  new XElement(Tns + "ExtractionTime", string.Format("{0:T}", System.DateTime.Now)),
											  new XElement(Tns + "BeginFiscalYear", _config.Geschaeftsjahr)),
								 new XElement(Tns + "MakeList", MakeList),
								 new XElement(Tns + "BmCodeList", BmCodeList),
								 _accounts
						));
				// XDocument.ToString writes indented XML without an XML declaration.
				return _xmlDocument.ToString();
			}
		}

		public string BalanceBody(HaendlerKonto konto)
		{
			// Expects at least six hyphen-separated parts (account, make, branch, origin, channel,
			// cost carrier); a key with fewer parts is not formatted yet and gets no record.
			var accountComponents = konto.Kontonummer.Split('-');
			if (accountComponents.Length < 6) return string.Empty;
			// "??" in the make or branch part means that value is taken from the account's own
			// Marke or Betrieb; both are padded to two digits, as in the record.
			var make = (accountComponents[1] == "??" ? konto.Marke : accountComponents[1]).PadLeft(2, '0');
			// Set membership makes each make count once, however many accounts share it.
			if (!_makes.Contains(make))
			{
				_makes.Add(make);
			}

			var branch = (accountComponents[2] == "??" ? konto.Betrieb : accountComponents[2]).PadLeft(2, '0');
			if (!_sites.Contains(branch))
			{
				_sites.Add(branch);
			}

			var department = make + "-" + branch;
			if (!_departments.Contains(department))
			{
				_departments.Add(department);
			}

		    // Amounts are multiplied by 100 and written as whole numbers with Decimals fixed at 2,
		    // so a total of 12.34 appears as '1234'. Make and Site are already two digits, so
		    // padding them again changes nothing.
		    _accounts.Add(new XElement(Tns + "Record",
				new XElement(Tns + "Account", accountComponents[0].PadLeft(4, '0')),
				new XElement(Tns + "Make", make.PadLeft(2, '0')),
				new XElement(Tns + "Site", branch.PadLeft(2, '0')),
				new XElement(Tns + "Origin", accountComponents[3].PadLeft(2, '0')),
				new XElement(Tns + "SalesChannel", accountComponents[4].PadLeft(2, '0')),
				new XElement(Tns + "CostCarrier", accountComponents[5].PadLeft(2, '0')),
                new XElement(Tns + "CostAccountingString", make.PadLeft(2, '0') + branch.PadLeft(2, '0')
				                + accountComponents[3].PadLeft(2, '0') + accountComponents[4].PadLeft(2, '0') + accountComponents[5].PadLeft(2, '0')),
				new XElement(Tns + "Decimals", "2"),
                new XElement(Tns + "OpeningBalance", string.Format("{0:0.}",konto.Eroeffnungsbilanz*100)),
                new XElement(Tns + "Period01", MonatFormat(konto, 1)),
                new XElement(Tns + "Period02", MonatFormat(konto, 2)),
                new XElement(Tns + "Period03", MonatFormat(konto, 3)),
                new XElement(Tns + "Period04", MonatFormat(konto, 4)),
                new XElement(Tns + "Period05", MonatFormat(konto, 5)),
                new XElement(Tns + "Period06", MonatFormat(konto, 6)),
                new XElement(Tns + "Period07", MonatFormat(konto, 7)),
                new XElement(Tns + "Period08", MonatFormat(konto, 8)),
                new XElement(Tns + "Period09", MonatFormat(konto, 9)),
                new XElement(Tns + "Period10", MonatFormat(konto, 10)),
                new XElement(Tns + "Period11", MonatFormat(konto, 11)),
                new XElement(Tns + "Period12", MonatFormat(konto, 12)),
                new XElement(Tns + "CumulatedYear", string.Format("{0:0.}",konto.Summe*100))
                )
                );
			// The record lives only in _accounts; the line written for this account is empty.
			return string.Empty;
		}

		/// <summary>
		/// Applies the same cents scaling as OpeningBalance and CumulatedYear to a single month's
		/// sum.
		/// </summary>
		private static string MonatFormat(HaendlerKonto konto, int monat)
		{
			return string.Format("{0:0.}",konto.Monatssumme(monat)*100);
		}

		public string AccountsHeader
		{
			get { return string.Empty; }
		}

		public string AccountsBody(HaendlerKonto kto)
		{
			return string.Empty;
		}

		public string AccountsFooter
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Resolves '??' the same way as BalanceBody: '420-??-1-3-4-5' with Marke '7' gives
		/// '0420-0701030405'. A key with fewer than six parts is returned as konto.ToString().
		/// </summary>
		public string KontonummerFormatieren(HaendlerKonto konto)
		{
            var accountComponents = konto.Kontonummer.Split('-');
            if (accountComponents.Count() < 6) return konto.ToString();
            var make = accountComponents[1] == "??" ? konto.Marke : accountComponents[1];
            var branch = accountComponents[2] == "??" ? konto.Betrieb : accountComponents[2];
            return accountComponents[0].PadLeft(4, '0') 
                + "-"
                + make.PadLeft(2, '0')
                + branch.PadLeft(2, '0')
                + accountComponents[3].PadLeft(2, '0') 
                + accountComponents[4].PadLeft(2, '0') 
                + accountComponents[5].PadLeft(2, '0');
		}
	


		public Encoding Encoding
		{
			get { return Encoding.Default; }
		}
	}
}
