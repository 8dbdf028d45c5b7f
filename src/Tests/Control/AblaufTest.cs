using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NUnit.Framework;
using SELDAVIO.Control.Tasks;
using SELDAVIO.Model;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Tests.Control
{
    [TestFixture]
    public class AblaufTest
    {
        private Beispiel _beispiel;

        [SetUp]
        public void Anlegen()
        {
            _beispiel = new Beispiel();
        }

        [TearDown]
        public void Aufraeumen()
        {
            Beispiel.Aufraeumen();
        }

        private static string Zeile(string konto, decimal summe)
        {
            return konto.PadRight(20) + string.Format("{0,18:0.00}", summe).Replace(',', '.');
        }

        [Test]
        public void LaufImOfflinemodusExportiertDieUebersetztenKonten()
        {
            var reihenfolge = new List<int>();
            var ampeln = _beispiel.Lauf((tm, aufgabe) => reihenfolge.Add(aufgabe.ID));

            CollectionAssert.AreEqual(Enumerable.Range(0, 9), reihenfolge);
            // Verarbeitung reports the unknown dealer account, Export the SuSa deviation it leaves.
            CollectionAssert.AreEqual(new[] {
                Ampelstatus.Gruen, Ampelstatus.Gruen, Ampelstatus.Gruen, Ampelstatus.Gruen, Ampelstatus.Gruen,
                Ampelstatus.Gruen, Ampelstatus.Gelb, Ampelstatus.Gruen, Ampelstatus.Gelb
            }, ampeln.Select(a => a.Status));
            StringAssert.Contains("Konten ohne Eintrag in der Übersetzungstabelle", ampeln[6].Message);

            var balance = _beispiel.Export("balance.txt");
            Assert.AreEqual("AA123456F1113 .20EUR", balance.First());
            // Revenue (case E-) and creditor (B-) change sign; balance accounts (Kontoart 1) go to
            // department 0/07; the Jahresergebnis account and the unknown 09999 stay out.
            CollectionAssert.AreEquivalent(new[] {
                Zeile("10140000", 1000), Zeile("20240000", 500), Zeile("10160000", 600),
                Zeile("00712000", 700), Zeile("00716000", 200), Zeile("10190100", 12), Zeile("20290100", 5)
            }, balance.Skip(1).Take(balance.Length - 2));
            Assert.AreEqual("XX123456F1113", balance.Last());

            CollectionAssert.Contains(_beispiel.Export("accounts.txt"), "10140000".PadRight(42) + "Erloese Neuwagen");
            var protokoll = _beispiel.Export("protokoll.csv");
            Assert.IsTrue(protokoll.Any(z => z.StartsWith("'000Debug;") && z.Contains(";'09999;A;2;'1;'01;")));
            Assert.IsTrue(protokoll.Any(z => z.StartsWith("'10140000;Erloese Neuwagen;'08400;A;2;'1;'01;")));
            var log = File.ReadAllText(Path.Combine(_beispiel.Ordner, "export", "2013", "export_2013-11_info.log"));
            StringAssert.Contains("09999 (Typ: SuSa", log);
            StringAssert.Contains("Prozess gestartet.", log);

            StringAssert.Contains("Konto_Nr=\"95000\"", File.ReadAllText(Path.Combine(_beispiel.Ordner, "data", "ManuelleKonten.xml")));
        }
    }
}
