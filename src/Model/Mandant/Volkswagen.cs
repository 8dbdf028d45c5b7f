/*
 * Builds an XML account-balance document around one shared Accounts element. BalanceHeader creates
 * the document and returns only an XML declaration, each BalanceBody appends an Account element,
 * and BalanceFooter returns the serialized document. The header must be read before the footer;
 * otherwise _xmlDocument is null when the footer reads it.
 */
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
	internal class Volkswagen : IMandant
	{
		internal enum Hauptmarke
		{
			V,
			A,
			S,
			C,
			E,
			L
		}

		/// <summary>
		/// Multiplies SuSa-type totals only, in AccountValue; it is 1 unless the factory sets -1.
		/// </summary>
		internal int Faktor = 1;

		private const string Level = "1";
		private const string Country = "DEU";
		private const string Currency = "EUR";

		private static readonly XNamespace Tns = "http://xmldefs.volkswagenag.com/Retail/AccountBalanceDTS/V1";
		private static XNamespace _tns1 = "http://xmldefs.volkswagenag.com/DD/BasicTypes";
		private static XNamespace _xsi = "http://www.w3.org/2001/XMLSchema-instance";

		/// <summary>
		/// Stays attached to the document the header creates, so accounts added before or after
		/// that read both appear in the footer. Read the header only once: LINQ to XML clones an
		/// element that already has a parent, and later bodies would not reach that copy.
		/// </summary>
		private readonly XElement _accounts = new XElement(Tns + "Accounts");

		private readonly Konfiguration _config = Konfiguration.GetInstance();

		private XDocument _xmlDocument;

		internal Hauptmarke MandantHauptmarke = Hauptmarke.V;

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
				_xmlDocument = new XDocument();
				// IsCumulative is fixed to true, and Brand is the enum member name, such as 'V' or
				// 'S'.
				_xmlDocument.Add(
					new XElement(Tns + "ShowAccountBalance",
					             new XAttribute(XNamespace.Xmlns + "tns", Tns),
					             new XElement(Tns + "PartnerKey",
					                          new XElement(Tns + "Country", Country),
					                          new XElement(Tns + "Brand", MandantHauptmarke),
                                              new XElement(Tns + "PartnerNumber", _config.HaendlernummerBmCode)),
					             new XElement(Tns + "IsCumulative", "true"),
					             new XElement(Tns + "AccountingDate",
					                          new XElement(Tns + "AccountingMonth", _config.AktuellePeriode.Monat),
					                          new XElement(Tns + "AccountingYear", _config.AktuellePeriode.Jahr)),
					             new XElement(Tns + "Currency", Currency),
					             new XElement(Tns + "Level", Level),
					             _accounts
						));
				// The declaration is returned separately because XDocument.ToString in the footer
				// omits it.
				return "<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>";
			}
		}

		public string BalanceFooter
		{
			get { return _xmlDocument.ToString(); }
		}

		public string BalanceBody(HaendlerKonto konto)
		{
			_accounts.Add(new XElement(Tns + "Account",
				new XElement(Tns + "ProfitCenter", "00"),
				new XElement(Tns + "AccountKey", KontonummerFormatieren(konto)),
				new XElement(Tns + "AccountValue", AccountValue(konto))));
			return string.Empty;
		}

		private XAttribute[] AccountAttributes(HaendlerKonto kto)
		{
			return AccountKeyDict(kto)
				.Select(attrib => new XAttribute(attrib.Key, attrib.Value)).ToArray();
		}

		/// <summary>
		/// A key of exactly six hyphen parts is decoded part by part: a '?' in part 1 takes Marke,
		/// '??' in part 2 takes Betrieb, and the make is zero-padded to six, so '12' gives Brand
		/// '00' and ModelCode '0012'. Any other key is read as fixed width, with Kontonummer padded
		/// with '?' to 10 characters and cut 4/2/2/2.
		/// </summary>
		private static Dictionary<string, string> AccountKeyDict(HaendlerKonto konto)
		{
			var accountComponents = konto.Kontonummer.Split('-');
			if (accountComponents.Count() == 6)
			{
				var make = accountComponents[1].Contains("?") ? konto.Marke : accountComponents[1];
				make = make.PadLeft(6, '0');
				var branch = accountComponents[2] == "??" ? konto.Betrieb : accountComponents[2];
				var dict = new Dictionary<string, string>
					{
						{ "Brand" , make.Substring(0,2) },
						{ "ModelCode", make.Substring(2) },
						{ "Account", accountComponents[0].PadLeft(4, '0') },
						{ "CostCentre", accountComponents[3].PadLeft(2, '0') },
						{ "TradeChannel", accountComponents[4].PadLeft(2, '0') },
						{ "CostUnit", accountComponents[5].PadLeft(2, '0') },
						{ "Location", branch.PadLeft(2, '0') },
						{ "TaxCode", "000" }
					};
				return dict;
			}
			else
			{
				var make = konto.Marke.PadRight(6, '?');
				var ktoNr = konto.Kontonummer.PadRight(10, '?');
				var dict = new Dictionary<string, string>
					{
						{ "Brand", make.Substring(0, 2) },
						{ "ModelCode", make.Substring(2) },
						{ "Account", ktoNr.Substring(0,4) },
						{ "CostCentre", ktoNr.Substring(4,2) },
						{ "TradeChannel", ktoNr.Substring(6,2) },
						{ "CostUnit", ktoNr.Substring(8,2) },
						{ "Location", konto.Betrieb },
						{ "TaxCode","000" }
					};
				return dict;
			}
		}

		private string AccountValue(HaendlerKonto kto)
		{
			// The value is always signed, with two decimals and a point: a SuSa total of 12.5 with
			// Faktor -1 becomes '-12.50', and zero becomes '+0.00'.
			var format = @"{0:+0.00;-0.00;+0.00}";
			if (kto.KontoTyp == KontoTypen.SuSa)
				return string.Format(format , kto.Summe * Faktor).Replace(',', '.');
			return string.Format(format, kto.Summe).Replace(',', '.');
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

		public string KontonummerFormatieren(HaendlerKonto konto)
		{
			// Concatenates the AccountKeyDict values without separators, in the dictionary's
			// enumeration order.
			return string.Join("", AccountKeyDict(konto).Values.ToArray());
		}

		public Encoding Encoding
		{
			get { return Encoding.Default; }
		}
	}
}
