/*
 * Runs every Mandanten value through MandantFactory and checks the balance file each one produces
 * for a single revenue account whose sub-account holds -1234.5. Text formats compare the header
 * prefix, the body and the footer with fixed strings. XML formats parse the footer and check the
 * amount element, the dealer number and the make list. Because the expected tables must cover the
 * whole enum, adding a Mandant fails this test until its output is added here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using NUnit.Framework;
using SELDAVIO.Model;
using SELDAVIO.Model.Konto;
using SELDAVIO.Model.Mandant;

namespace SELDAVIO.Tests.Model
{
    [TestFixture]
    public class MandantTest
    {
        /// <summary>
        /// Runs after each test, also after a failed one, to pair with the Beispiel created at its
        /// start.
        /// </summary>
        [TearDown]
        public void Aufraeumen()
        {
            Beispiel.Aufraeumen();
        }

        /// <summary>
        /// The balance file of each Mandant for one revenue account (case E-, so 1234.50) of brand
        /// 1 and branch 01, built as Export builds it: header, body, footer.
        /// </summary>
        [Test]
        public void BalanceJeMandant()
        {
            new Beispiel();
            // Fixes the decimal point in formatted amounts, which the expected strings such as
            // 1234.50 assume.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // The configuration and HaendlerKonto get the same period; headers show it as 1113 or
            // as 11;2013, and SaldoZuordnen books to 201311.
            Konfiguration.GetInstance().AktuellePeriode = new Periode("201311");
            HaendlerKonto.AktuellePeriode = new Periode("201311");
            // Already in six dash-separated parts, which the SKR51 formats need before they write
            // a record.
            const string nummer = "4000-??-??-01-02-03";
            // Fixed-width formats right-align the amount in 18 characters.
            var betrag = "1234.50".PadLeft(18);
            var text = new Dictionary<Mandanten, string[]> {
                { Mandanten.Csv, new[] { "Konto_Nr;Saldo;Konto_Bezeichnung", "101" + nummer + ";1234.5;Erloese", "" } },
                { Mandanten.Citroen, new[] { "010123456000000001113", "02" + nummer + "000000000.00+000001234.50+000000000000+000000000000+", "" } },
                { Mandanten.Peugeot, new[] { "010123456000000001113", "02" + nummer + "000000000.00+000001234.50+000000000000+000000000000+", "" } },
                { Mandanten.Fiat, new[] { "AA123456 1113 ,20EUR", nummer.PadRight(20) + betrag, "XX123456 1113" } },
                { Mandanten.Ford, new[] { "AA123456 1113 .20EUR", nummer.PadRight(20) + betrag, "XX123456 1113" } },
                { Mandanten.Honda, new[] { "123456;Dealernumber", "4000101-??-??-01-02-03;Erloese;-1234.5;1234.5", "" } },
                { Mandanten.Kia, new[] { "AA123456 1113 ,20EUR", nummer + "_101;1234.50;Erloese", "" } },
                { Mandanten.Landrover, new[] { "123456;11;2013", nummer + "_101;1234.50;Erloese", "" } },
                { Mandanten.Opel, new[] { "AA123456F1113 .20EUR", "101" + nummer + betrag, "XX123456F1113" } },
                { Mandanten.Renault, new[] { "AA123456F1113 .20EUR", "101" + nummer + betrag, "XX123456F1113" } },
                { Mandanten.Volvo, new[] { "AA123456F1113 .20EUR", ("101" + nummer).PadRight(23) + betrag, "XX123456F1113" } },
                { Mandanten.VolvoAT, new[] { "AA123456F1113 .20EUR", (nummer + "01").PadRight(23) + betrag, "XX123456F1113" } },
            };
            // The XML ones: the element that holds the amount, and its text.
            var xml = new Dictionary<Mandanten, string[]> {
                { Mandanten.CitroenSKR51, new[] { "CumulatedYear", "123450" } },
                { Mandanten.Hyundai, new[] { "CumulatedYear", "123450" } },
                { Mandanten.KiaSKR51, new[] { "CumulatedYear", "123450" } },
                { Mandanten.PeugeotSKR51, new[] { "CumulatedYear", "123450" } },
                { Mandanten.Volkswagen, new[] { "AccountValue", "+1234.50" } },
                { Mandanten.Seat, new[] { "AccountValue", "-1234.50" } },
            };
            // Fails if an enum value has no expected output or appears in both tables.
            CollectionAssert.AreEquivalent(Enum.GetValues(typeof(Mandanten)), text.Keys.Concat(xml.Keys));

            foreach (Mandanten name in Enum.GetValues(typeof(Mandanten)))
            {
                var mandant = MandantFactory.Create(name);
                // This is static, so each iteration sets it before the accounts below are created
                // and formatted.
                HaendlerKonto.Mandant = mandant;
                var konto = new HaendlerKonto(KontoTypen.SuSa) { Kontonummer = nummer, Marke = "1", Betrieb = "01", Bezeichnung = "Erloese", Case = "E-" };
                var haendlerKonto = new HaendlerKonto(KontoTypen.SuSa) { Kontonummer = "08400" };
                // The balance reaches the body through the sub-account; CumulatedYear writes it as
                // 123450, which is 1234.50 without the point.
                haendlerKonto.SaldoZuordnen("201311", 0, -1234.5m);
                konto.KontoZuordnen(haendlerKonto);

                var header = mandant.BalanceHeader;
                var body = mandant.BalanceBody(konto);
                // A SKR51 number not yet formatted into six parts gets no record.
                if (xml.ContainsKey(name) && xml[name][0] == "CumulatedYear")
                    Assert.AreEqual("", mandant.BalanceBody(new HaendlerKonto(KontoTypen.SuSa) { Kontonummer = "10109999" }), name.ToString());
                var footer = mandant.BalanceFooter;
                // Every Mandant is expected to write a balance file.
                Assert.IsTrue(mandant.BalanceDatei, name.ToString());
                if (text.ContainsKey(name))
                {
                    // Only the start of the header is compared.
                    StringAssert.StartsWith(text[name][0], header, name.ToString());
                    Assert.AreEqual(text[name][1], body, name.ToString());
                    Assert.AreEqual(text[name][2], footer, name.ToString());
                    continue;
                }
                // For the XML formats the whole document comes from BalanceFooter, so their header
                // and body are not compared.
                var dokument = XDocument.Parse(footer);
                // Single also fails if the amount element occurs more than once.
                Assert.AreEqual(xml[name][1], dokument.Descendants().Single(e => e.Name.LocalName == xml[name][0]).Value, name.ToString());
                // The dealer number 123456, which the text headers carry, must appear as the value
                // of some element.
                Assert.IsTrue(dokument.Descendants().Any(e => e.Value == "123456"), name.ToString());
                // Brand 1 is make 01 in the make list too, as in the record.
                CollectionAssert.IsSubsetOf(dokument.Descendants("MakeListEntry").Select(e => e.Element("Make").Value), new[] { "01" }, name.ToString());
            }
        }
    }
}
