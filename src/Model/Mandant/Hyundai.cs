/*
 * Builds one XML balance document from dealer accounts for an IMandant caller. Each BalanceBody
 * call splits one account number into its parts and records the make, the site and the make-site
 * pair in hash sets. It then appends a Record to the shared RecordList element and returns an
 * empty string. BalanceFooter wraps header values from Konfiguration, the make list, the BM-code
 * list built from those sets and all collected records into an HbvData document, so it must be
 * read after every account has gone through BalanceBody. KontonummerFormatieren turns the same
 * parts into one display string, and the Accounts members produce nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SELDAVIO.Model.Konto;
using System.Xml.Linq;

namespace SELDAVIO.Model.Mandant
{
    /// <summary>
    /// Nothing in this class clears the sets or RecordList, so every record from every BalanceBody
    /// call on an instance ends up in that instance's footer.
    /// </summary>
    class Hyundai : IMandant
    {
        /// <summary>
        /// Fixed values written into the Header of every generated document.
        /// </summary>
        const string Country = "DE";
        const string Currency = "EUR";


        /// <summary>
        /// Replaced with a fresh document each time BalanceFooter is read.
        /// </summary>
        private XDocument _xmlDocument;

        // static wellgeschriebene Verweise auf die Namespaces
        static readonly XNamespace Tns = XNamespace.None;

        /// <summary>
        /// Parent of every Record that BalanceBody appends; it goes in as the last child of
        /// HbvData, after MakeList and BmCodeList.
        /// </summary>
        private readonly XElement _accounts = new XElement(Tns + "RecordList");
        /// <summary>
        /// Distinct two-digit makes, sites and "make-site" keys seen so far; a HashSet keeps
        /// duplicates out, so the header counts are distinct counts. Sites are counted across
        /// makes, so site 03 under makes 01 and 02 counts once.
        /// </summary>
        private readonly HashSet<string> _makes = new HashSet<string>();
        private readonly HashSet<string> _sites = new HashSet<string>();
        private readonly HashSet<string> _departments = new HashSet<string>();
        /// <summary>
        /// Singleton settings that supply the BM code, the current period and the fiscal year start
        /// for the footer.
        /// </summary>
        private readonly Konfiguration _config = Konfiguration.GetInstance();

        /// <summary>
        /// Only the balance output is active: this returns true, AccountsDatei returns false, and
        /// every Accounts member returns an empty string.
        /// </summary>
        public bool BalanceDatei
        {
            get { return true; }
        }

        public bool AccountsDatei
        {
            get { return false; }
        }

        /// <summary>
        /// Empty because the whole document, header included, is produced by BalanceFooter.
        /// </summary>
        public string BalanceHeader
        {
            get { return string.Empty;  }

        }

        /// <summary>
        /// One entry per distinct make; make "01" gets the fixed code 8252 and any other make gets
        /// "0000". The query runs against _makes only when the footer builds its document.
        /// </summary>
        IEnumerable<XElement> MakeList { get
        {
            return from make in _makes
                   select new XElement("MakeListEntry",
                       new XElement("Make", make),
                       new XElement("MakeCode", make == "01" ? "8252" : "0000"));
         } }

        /// <summary>
        /// Splits each "make-site" key back into its two parts, and every entry carries the same
        /// configured BM code; for example, key "01-03" yields Make 01 and Site 03.
        /// </summary>
        IEnumerable<XElement> BmCodeList
        { get
            {
                return _departments.Select(dept => new XElement("BmCodeListEntry",
                    new XElement("Make", dept.Split('-')[0]),
                    new XElement("Site", dept.Split('-')[1]),
                    new XElement("BmCode", _config.HaendlernummerBmCode)));
            } }

        /// <summary>
        /// Builds the whole document from the state gathered so far, so reading it too early leaves
        /// records out. ExtractionDate and ExtractionTime follow the current culture's short date
        /// and long time formats.
        /// </summary>
        public string BalanceFooter { get {
            _xmlDocument = new XDocument();

            _xmlDocument.Add(new XElement(Tns + "HbvData", 
                                                new XElement(Tns + "Header",
                                                    new XElement(Tns + "Country", Country),
                                                    new XElement(Tns + "MainBmCode", _config.HaendlernummerBmCode),
                                                    new XElement(Tns + "Month", _config.AktuellePeriode.Monat),
                                                    new XElement(Tns + "Year", _config.AktuellePeriode.Jahr),
                                                    new XElement(Tns + "Currency", Currency),
                                                    new XElement(Tns + "NumberOfMakes", _makes.Count),
                                                    new XElement(Tns + "NumberOfSites", _sites.Count),
                                                    new XElement(Tns + "ExtractionDate", DateTime.Now.ToShortDateString()),
                                                    new XElement(Tns + "ExtractionTime", string.Format("{0:T}", DateTime.Now)),
                                                    new XElement(Tns + "BeginFiscalYear", _config.Geschaeftsjahr)),
                                                    
                                                new XElement(Tns + "MakeList", MakeList),
                                                new XElement(Tns + "BmCodeList", BmCodeList),
                                                _accounts
                                                ));
            return _xmlDocument.ToString();
        } }

        /// <summary>
        /// Produces no text itself; its effect is the Record added to RecordList and the entries
        /// added to the three sets.
        /// </summary>
        public string BalanceBody(HaendlerKonto konto)
        {
            // The account number is expected to have at least six dash-separated parts: account,
            // make, site, origin, sales channel, cost carrier. A number with fewer parts is not
            // formatted yet and gets no record.
            var nummern = konto.Kontonummer.Split('-');
            if (nummern.Length < 6) return string.Empty;
            // A "??" part is replaced by the account's own Marke, then padded to two digits, so
            // "??" with Marke "1" gives "01".
            var marke = (nummern[1] == "??" ? konto.Marke : nummern[1]).PadLeft(2, '0');
            if (!_makes.Contains(marke))
            {
                _makes.Add(marke);
            }

            // Same replacement and padding for the site, using the account's Betrieb.
            var betrieb = (nummern[2] == "??" ? konto.Betrieb : nummern[2]).PadLeft(2, '0');
            if (!_sites.Contains(betrieb))
            {
                _sites.Add(betrieb);
            }

            // Key read back by BmCodeList, which splits it on "-" again.
            var department = marke + "-" + betrieb;
            if (!_departments.Contains(department))
            {
                _departments.Add(department);
            }

            // Make and site are padded before they go into the sets, so "1" is "01" in the record,
            // MakeList and BmCodeList alike.
            _accounts.Add(new XElement(Tns + "Record",
                                                new XElement(Tns + "Account", nummern[0].PadLeft(4, '0')),
                                                new XElement(Tns + "Make", marke.PadLeft(2, '0')),
                                                new XElement(Tns + "Site", betrieb.PadLeft(2, '0')),
                                                new XElement(Tns + "Origin", nummern[3].PadLeft(2, '0')),
                                                new XElement(Tns + "SalesChannel", nummern[4].PadLeft(2, '0')),
                                                new XElement(Tns + "CostCarrier", nummern[5].PadLeft(2, '0')),
                                                new XElement(Tns + "CostAccountingString",
                                                        marke.PadLeft(2, '0') + betrieb.PadLeft(2, '0') +
                                                        nummern[3].PadLeft(2, '0') + nummern[4].PadLeft(2, '0') +
                                                        nummern[5].PadLeft(2, '0')),
                                                new XElement(Tns + "Decimals", "2"),
                                                new XElement(Tns + "OpeningBalance", string.Format("{0:0.}", konto.Eroeffnungsbilanz * 100)),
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
                                                new XElement(Tns + "CumulatedYear", string.Format("{0:0.}", konto.Summe * 100))

                                                ));
            // Every record waits in RecordList until BalanceFooter writes it out.
            return string.Empty;
        }

        /// <summary>
        /// Scales an amount by 100 and formats it with no fraction digits, matching Decimals = 2 in
        /// each record, so 12.34 becomes 1234; OpeningBalance and CumulatedYear use the same
        /// format.
        /// </summary>
        static string MonatFormat(HaendlerKonto konto, int monat)
        {
           return string.Format("{0:0.}",konto.Monatssumme(monat) * 100);
        }



        public string AccountsHeader
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Ignores the account, because no accounts output is produced.
        /// </summary>
        public string AccountsBody(HaendlerKonto kto)
        {
            return string.Empty;
        }

        public string AccountsFooter
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Example: "12-1-3-0-5-7" gives "0012-0103000507". PadLeft only lengthens, so longer parts
        /// stay as they are, and any parts after the sixth are dropped.
        /// </summary>
        public string KontonummerFormatieren(HaendlerKonto konto)
        {
            var nummern = konto.Kontonummer.Split('-');
            // sollte es noch nicht formatierte Daten geben
            if (nummern.Count() < 6) return konto.ToString();

            // "??" is replaced as in BalanceBody, but here the padding happens in the return
            // expression.
            var marke =  nummern[1] == "??" ? konto.Marke : nummern[1];
            var betrieb = nummern[2] == "??" ? konto.Betrieb : nummern[2];

            return nummern[0].PadLeft(4, '0') + '-' + 
                   marke.PadLeft(2, '0') + betrieb.PadLeft(2, '0') + 
                   nummern[3].PadLeft(2, '0') + nummern[4].PadLeft(2, '0') +
                   nummern[5].PadLeft(2, '0');
        }

        /// <summary>
        /// Encoding.Default depends on the platform: the system ANSI code page on .NET Framework
        /// and UTF-8 on .NET Core and later.
        /// </summary>
        public Encoding Encoding
        {
            get { return Encoding.Default; }
        }
    }
}
