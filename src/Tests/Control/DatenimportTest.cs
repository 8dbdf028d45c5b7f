using System.IO;
using System.Linq;
using NUnit.Framework;
using SELDAVIO.Model;

namespace SELDAVIO.Tests.Control
{
    /// <summary>
    /// The import sources. The database and web service tests need the stand-ins of stubs/
    /// running (stubs/start.sh) and ODBCINI pointing at stubs/odbc.ini.
    /// </summary>
    [TestFixture]
    public class DatenimportTest
    {
        [TearDown]
        public void Aufraeumen()
        {
            Beispiel.Aufraeumen();
        }

        /// <summary>
        /// The database holds the example's accounts, one of them over two months, and rows
        /// outside the year up to the period that the query leaves out; the saved import holds
        /// the rows as the query gives them, in a data/import folder that the run creates.
        /// </summary>
        [Test]
        public void ImportUeberOdbcWirdExportiertUndGesichert()
        {
            var beispiel = new Beispiel(stubs: true);
            Directory.Delete(Path.Combine(beispiel.Ordner, "data", "import"), true);
            var ampeln = beispiel.Lauf(offline: false, sichern: true);

            Assert.IsTrue(ampeln.All(a => a.Status == Ampelstatus.Gruen || a.Status == Ampelstatus.Gelb));
            CollectionAssert.AreEquivalent(Beispiel.Balance, beispiel.BalanceBody());
            CollectionAssert.AreEqual(new[] {
                "01200;500.00;0.00;011;201310;1", "01200;200.00;0.00;011;201311;1", "01600;0.00;-200.00;011;201311;1",
                "04100;600.00;0.00;011;201311;2", "08400;0.00;-700.00;011;201310;2", "08400;0.00;-300.00;011;201311;2",
                "08400;0.00;-500.00;022;201311;2", "09999;400.00;0.00;011;201311;2"
            }, File.ReadAllLines(Path.Combine(beispiel.Ordner, "data", "import", "import_201311_SuSa.txt")));
        }

        [Test]
        public void ImportUeberWebservice()
        {
            var beispiel = new Beispiel(stubs: true);
            File.WriteAllText(beispiel.ConfigDatei, File.ReadAllText(beispiel.ConfigDatei)
                .Replace("<Webservice></Webservice>", "<Webservice>http://127.0.0.1:18080</Webservice>"));
            beispiel.Laden();
            beispiel.Lauf(offline: false);

            CollectionAssert.AreEquivalent(Beispiel.Balance, beispiel.BalanceBody());
        }

        [Test]
        public void ImportOhneZeilenOderMitZuKurzerZeileLiefertKeineKonten()
        {
            var beispiel = new Beispiel();
            File.WriteAllText(Path.Combine(beispiel.Ordner, "data", "import", "import_201311_Stat.txt"), "");
            beispiel.Anhaengen("data/import/import_201311_SuSa.txt", "01200;1.00;0.00");
            var ampeln = beispiel.Lauf();

            Assert.AreEqual(Ampelstatus.Gelb, ampeln[4].Status);
            StringAssert.Contains("Fehler in der Abfrage 'SuSa'", ampeln[4].Message);
            Assert.AreEqual(Ampelstatus.Gelb, ampeln[5].Status);
            StringAssert.Contains("Die Abfrage 'Stat' lieferte keine Ergebnisse.", ampeln[5].Message);
            Assert.IsEmpty(beispiel.BalanceBody());
        }

        [Test]
        public void OhneStatImportNurSuSaKonten()
        {
            var beispiel = new Beispiel();
            beispiel.Einstellung("StatImport", "false");
            var ampeln = beispiel.Lauf();

            Assert.AreEqual(Ampelstatus.Gruen, ampeln[5].Status);
            CollectionAssert.AreEquivalent(Beispiel.Balance.Where(z => !z.Contains("90100")), beispiel.BalanceBody());
        }
    }
}
