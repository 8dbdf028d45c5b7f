namespace SELDAVIO.Tests.Model
{
    using System;
    using System.IO;

    using global::SELDAVIO.Model;

    using global::SELDAVIO.Model.Mandant;

    using NUnit.Framework;

    [TestFixture]
    public class KonfigurationTest
    {
        private static string PfadUndDatei(string dateiOhneEndung)
        {
            return Directory.GetCurrentDirectory() + "\\config\\" + dateiOhneEndung + ".xml";
        }

        private static Konfiguration KonfigurationLaden(string test)
        {
            return new Konfiguration(PfadUndDatei(test));
        }

    [Test]
        public void DateiMitStandardwertenAnlegen()
        {
            var xmlPfad = PfadUndDatei("standard");
            File.Delete(xmlPfad);
            var config = new Konfiguration(xmlPfad);
            Assert.IsTrue(File.Exists(xmlPfad));

            Assert.AreEqual("Autohaus", config.Haendler);
            Assert.AreEqual(Mandanten.Opel, config.Mandantenname);
            Assert.AreEqual(5, config.HerstellerKontenrahmenStellen);
            Assert.AreEqual(5, config.HaendlerKontenrahmenStellen);
            Assert.AreEqual("0", config.BilanzMarke);
            Assert.AreEqual("07", config.BilanzBetrieb);
            Assert.AreEqual(false, config.KontoOhneUebersetzungUebernehmen);
            Assert.AreEqual(true, config.StatKontenImportieren);
            Assert.AreEqual("01", config.Geschaeftsjahr);
            Assert.AreEqual("00000000", config.Eurodatanummer);
            Assert.AreEqual("000000", config.HaendlernummerBmCode);
            Assert.AreEqual("DSN=O21;UID=sa;PWD=;", config.OdbcConnectionString);
           
            Assert.AreEqual("deop00", config.Datenbank);
        }

        [Test]
        public void ManuelleKonten()
        {
            var dateipfade = new DateipfadeXml();
            File.Delete(dateipfade.ManuelleKonten);
            KonfigurationLaden("standard");
            Assert.IsTrue(File.Exists(dateipfade.ManuelleKonten));
        }

        [Test]
        public void Webservice()
        {
        }
    }
}
