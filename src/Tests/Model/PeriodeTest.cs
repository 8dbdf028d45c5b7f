/*
 * NUnit tests that check how Periode turns a six-digit year-and-month string into its parts,
 * display text and export file paths. They also check stepping to neighbouring months, the
 * Vormonat offsets and the year and balance starts, both with the default fiscal year and with one
 * that starts in September. A last test covers the input rules that raise
 * UngueltigePeriodeException. Periode.ErsterMonatImGeschaeftsjahr is static and shared by every
 * test, so a test that changes it affects the others unless it is reset. The TearDown does that
 * reset after each test.
 */
using SELDAVIO.Model;
using NUnit.Framework;

namespace SELDAVIO.Tests.Model
{
    [TestFixture]
    class PeriodeTest
    {
        /// <summary>
        /// The fiscal-year start is shared by all tests: back to its "01" default.
        /// </summary>
        [TearDown]
        public void Aufraeumen()
        {
            // NUnit runs the TearDown even after a failed assertion, so a test that stops before
            // its own reset still leaves "01" behind.
            Periode.ErsterMonatImGeschaeftsjahr = "01";
        }

        [Test]
        public void StandardwerteFuerBeliebigePeriode()
        {
            // "201309" splits into Jahr "2013" and Monat "09", and JahrZweistellig keeps the last
            // two digits of the year, "13".
            var periode = new Periode("201309");
            Assert.AreEqual("01", Periode.ErsterMonatImGeschaeftsjahr);
            Assert.IsNotNull(Periode.Dateipfade);
            Assert.AreEqual("2013", periode.Jahr);
            Assert.AreEqual("13", periode.JahrZweistellig);
            Assert.AreEqual("09", periode.Monat);
            Assert.AreEqual("201309", periode.ToString());
            Assert.AreEqual(@"09/2013", periode.Klartext);
            // The export paths are relative and follow
            // export\<Jahr>\export_<Jahr>-<Monat>_<suffix>, so 2013 and 09 give
            // export\2013\export_2013-09_balance.txt.
            Assert.AreEqual(@"export\2013\export_2013-09_balance.txt", periode.BalanceDatei);
            Assert.AreEqual(@"export\2013\export_2013-09_accounts.txt", periode.AccountsDatei);
            Assert.AreEqual(@"export\2013\export_2013-09_info.log", periode.LogDatei);
            Assert.AreEqual(@"export\2013\export_2013-09_protokoll.csv", periode.ProtokollDatei);
        }

        [Test]
        public void VorgaengerUndNachfolger()
        {
            // The chained calls cross a year boundary: two steps back from 201202 reach 201112, so
            // month 01 rolls back to 12 of the previous year.
            var periode = new Periode("201202");
            Assert.AreEqual("201203", periode.Nachfolger.ToString());
            Assert.AreEqual("201204", periode.Nachfolger.Nachfolger.ToString());
            Assert.AreEqual("201201", periode.Vorgaenger.ToString());
            Assert.AreEqual("201112", periode.Vorgaenger.Vorgaenger.ToString());
        }

        [Test]
        public void Vormonat()
        {
            // Vormonat returns a string n months back; 0 gives the period itself and -1 goes
            // forward, here from 200912 across the year end to 201001.
            var periode = new Periode("200912");
            Assert.AreEqual("200912", periode.Vormonat(0));
            Assert.AreEqual("200911", periode.Vormonat(1));
            Assert.AreEqual("200910", periode.Vormonat(2));
            Assert.AreEqual("201001", periode.Vormonat(-1));
        }

        [Test]
        public void JahresbeginnUndBilanzbeginn()
        {
            var periode = new Periode("201307");
            Assert.AreEqual("201301", periode.Jahresbeginn.ToString());
            Assert.AreEqual("201301", periode.Bilanzbeginn.ToString());

            // With true as the second argument, Bilanzbeginn lies one year before Jahresbeginn, so
            // 201303 gives 201201 instead of 201301.
            var periode2 = new Periode("201303", true);
            Assert.AreEqual("201301", periode2.Jahresbeginn.ToString());
            Assert.AreEqual("201201", periode2.Bilanzbeginn.ToString());

            // Sets the static fiscal-year start to "09"; the TearDown puts the "01" default back.
            Periode.ErsterMonatImGeschaeftsjahr = "09";
        }

        [Test]
        public void JahresbeginnUndBilanzbeginnMitAbweichendemGeschaeftsjahr()
        {
            // With the fiscal year starting in September, July 2013 belongs to the year begun in
            // 201209, because July comes before September.
            Periode.ErsterMonatImGeschaeftsjahr = "09";
            var periode = new Periode("201307");
            Assert.AreEqual("201209", periode.Jahresbeginn.ToString());
            Assert.AreEqual("201209", periode.Bilanzbeginn.ToString());

            // October comes after September, so 201210 stays in the year begun 201209, and the
            // flag again moves Bilanzbeginn back a year to 201109.
            var periode2 = new Periode("201210", true);
            Assert.AreEqual("201209", periode2.Jahresbeginn.ToString());
            Assert.AreEqual("201109", periode2.Bilanzbeginn.ToString());

            Periode.ErsterMonatImGeschaeftsjahr = "01";
        }

        [Test]
        public void UngueltigePeriode()
        {
            // Input must be exactly six digits with a month from 01 to 12, and the years 1999 and
            // 2359 are rejected while 2009 to 2013 pass elsewhere. The third argument is only the
            // message NUnit shows when an assertion fails.
            Assert.Throws<UngueltigePeriodeException>(() => { new Periode("1234567"); }, "zu lang");

            Assert.Throws<UngueltigePeriodeException>(() => { new Periode("1301"); }, "zu kurz");

            Assert.Throws<UngueltigePeriodeException>(() => { new Periode("a1b§C3"); }, "nur Zahlen erlaubt");

            Assert.Throws<UngueltigePeriodeException>(() => { new Periode("199901"); }, "Jahr ungültig");

            Assert.Throws<UngueltigePeriodeException>(() => { new Periode("235901"); }, "Jahr ungültig");

            Assert.Throws<UngueltigePeriodeException>(() => { new Periode("201231"); }, "Monat ungültig");

            Assert.Throws<UngueltigePeriodeException>(() => { new Periode("201200"); }, "Monat ungültig");

            Assert.Throws<UngueltigePeriodeException>(() => { new Periode("201213"); }, "Monat ungültig");
        }
    }
}
