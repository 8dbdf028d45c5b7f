/*
 * NUnit tests that build Konfiguration from XML files in config below the current directory, often
 * deleting them first to force a first start. They cover default values, writing and rereading
 * both files, moving old accounts out of the settings file, and filling in query placeholders.
 * Several tests delete the shared default manual accounts file first, since its content would
 * otherwise carry over between tests.
 */
namespace SELDAVIO.Tests.Model
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using global::SELDAVIO.Model;

    using global::SELDAVIO.Control.IO;

    using global::SELDAVIO.Model.Konto;

    using global::SELDAVIO.Model.Mandant;

    using NUnit.Framework;

    [TestFixture]
    public class KonfigurationTest
    {
        /// <summary>
        /// Absolute path config\&lt;name&gt;.xml under the current directory, so each test works on
        /// its own settings file.
        /// </summary>
        private static string PfadUndDatei(string dateiOhneEndung)
        {
            return Directory.GetCurrentDirectory() + "\\config\\" + dateiOhneEndung + ".xml";
        }

        private static Konfiguration KonfigurationLaden(string test)
        {
            return new Konfiguration(PfadUndDatei(test));
        }

    /// <summary>
    /// Deleting the file first makes the constructor start from defaults and write them; the ODBC
    /// string shows the encrypted default login decrypting to sa and an empty password.
    /// </summary>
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
            // The default path is used, the same one a default settings file points to.
            var dateipfade = new DateipfadeXml();
            File.Delete(dateipfade.ManuelleKonten);
            KonfigurationLaden("standard");
            Assert.IsTrue(File.Exists(dateipfade.ManuelleKonten));
        }

        [Test]
        public void ErsterStartSchreibtDateienDieWiederGelesenWerden()
        {
            var xmlPfad = PfadUndDatei("erster_start");
            File.Delete(xmlPfad);
            File.Delete(new DateipfadeXml().ManuelleKonten);
            var config = new Konfiguration(xmlPfad);
            var konto = HaendlerKonto.ManStatNeu("95000");
            konto.Bezeichnung = "Mitarbeiter";
            // An account with a minus case, its own amount, a sub-account and a balance keeps its
            // sums when it is read back.
            var susa = new HaendlerKonto(KontoTypen.SuSa) { Kontonummer = "08400", Case = "E-", Soll = 5 };
            susa.SaldoZuordnen("201311", 0, -100);
            susa.KontoZuordnen(new HaendlerKonto(KontoTypen.SuSa) { Kontonummer = "08401", Soll = 20 });
            config.ManuelleKontenSetzen(new List<HaendlerKonto> { konto, susa });
            // Edits the written XML directly; the replacement finds its text because the first
            // start wrote the default Haendler "Autohaus".
            File.WriteAllText(xmlPfad, File.ReadAllText(xmlPfad).Replace("<Haendler>Autohaus<", "<Haendler>Autohaus Nord<"));

            // A second instance rereads both files from disk.
            var gelesen = KonfigurationLaden("erster_start");
            Assert.AreEqual("Autohaus Nord", gelesen.Haendler);
            Assert.AreEqual(Mandanten.Opel, gelesen.Mandantenname);
            Assert.AreEqual("Mitarbeiter", gelesen.ManuellesKontoSuchen("95000").Bezeichnung);
            var susaGelesen = gelesen.ManuellesKontoSuchen("08400");
            Assert.AreEqual(new[] { susa.Soll, susa.Haben, 75m }, new[] { susaGelesen.Soll, susaGelesen.Haben, susaGelesen.Summe });
        }

        [Test]
        public void AlteKontenWandernInDieManuellenKonten()
        {
            var xmlPfad = PfadUndDatei("alte_konten");
            // The manual file must be gone, because migration only runs while the manual list is
            // empty.
            File.Delete(new DateipfadeXml().ManuelleKonten);
            // Settings in the old layout, with accounts inside Konten and their periode entries.
            File.WriteAllText(xmlPfad, "<GCEHRep><Konten><Konto Konto_Nr=\"95000\" Konto_Bezeichnung=\"Mitarbeiter\">"
                + "<periode name=\"201310\" wert=\"7.5\"/></Konto></Konten></GCEHRep>");

            var konto = KonfigurationLaden("alte_konten").ManuellesKontoSuchen("95000");
            Assert.AreEqual("Mitarbeiter", konto.Bezeichnung);
            Assert.IsNull(konto.Periode);
            Assert.AreEqual("201310", konto.ZugeordneteSaldi[0].Periode);
            Assert.AreEqual(7.5m, konto.ZugeordneteSaldi[0].Soll);
            // Migration saves at once: the settings lose Konten and the manual file gains the
            // account.
            StringAssert.DoesNotContain("<Konten>", File.ReadAllText(xmlPfad));
            StringAssert.Contains("Konto_Nr=\"95000\"", File.ReadAllText(new DateipfadeXml().ManuelleKonten));
        }

        /// <summary>
        /// The SuSa query comes from Abfragen/AB, encrypted as the program reads it.
        /// </summary>
        [Test]
        public void QueryAnpassenSetztPlatzhalterUndDatenbankenEin()
        {
            var xmlPfad = PfadUndDatei("abfragen");
            var seldavioConfig = new SeldavioConfig();
            seldavioConfig.Einstellungen.Abfragen.AB = Constants.Encrypt(
                "SELECT <kontonummer>, <department> FROM <datenbank>ACCT_BALANCE WHERE P <= <periode> AND P >= <jahresbeginn> "
                + "OR P >= <bilanzbeginn> AND <filter> ORDER BY 1,4,5;");
            new SeldavioConfigIO(xmlPfad).Speichern(seldavioConfig);
            var config = KonfigurationLaden("abfragen");
            // With the default Datenbank the <datenbank> placeholder is removed, which gives one
            // plain query.
            config.AktuellePeriode = new Periode("201104", true);
            Assert.AreEqual("SELECT T1.ACCT_NO, T1.DEPARTMENT FROM ACCT_BALANCE WHERE P <= 201104 AND P >= 201101 "
                + "OR P >= 201001 AND 1=1 ORDER BY 1,4,5;", config.SuSaKontenQuery);

            // Two databases give one copy per database, joined by UNION ALL, with ORDER BY moved
            // to the end once.
            seldavioConfig.Einstellungen.Datenbank = "db1;db2";
            new SeldavioConfigIO(xmlPfad).Speichern(seldavioConfig);
            config = KonfigurationLaden("abfragen");
            config.AktuellePeriode = new Periode("201104", true);
            var teil = "SELECT T1.ACCT_NO, T1.DEPARTMENT FROM {0}.dbo.ACCT_BALANCE WHERE P <= 201104 AND P >= 201101 "
                + "OR P >= 201001 AND 1=1 ";
            Assert.AreEqual(string.Format(teil, "db1") + "\r\n UNION ALL \r\n" + string.Format(teil, "db2") + "ORDER BY 1,4,5;",
                config.SuSaKontenQuery);
        }

        [Test]
        public void Webservice()
        {
        }
    }
}
