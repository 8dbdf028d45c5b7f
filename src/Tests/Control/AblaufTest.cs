/*
 * NUnit tests of whole runs over a fresh copy of the example data: each test gets its own Beispiel
 * folder in SetUp, and TearDown restores the shared period paths and current directory. They check
 * the task order and Ampel colours, the exported balance, accounts, protocol and log files, how
 * Verarbeitung treats accounts it cannot translate, the wait-list rule of Task.TryRun, and that a
 * failing first task stops the run.
 */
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
            // A new folder for each test, so files that one test appends to or deletes do not
            // reach the others.
            _beispiel = new Beispiel();
        }

        [TearDown]
        public void Aufraeumen()
        {
            Beispiel.Aufraeumen();
        }

        [Test]
        public void LaufImOfflinemodusExportiertDieUebersetztenKonten()
        {
            var reihenfolge = new List<int>();
            // The callback records IDs in completion order, and the assertion expects them to
            // complete in ID order 0 to 8.
            var ampeln = _beispiel.Lauf((tm, aufgabe) => reihenfolge.Add(aufgabe.ID));

            CollectionAssert.AreEqual(Enumerable.Range(0, 9), reihenfolge);
            // Verarbeitung reports the unknown dealer account, Export the SuSa deviation it leaves.
            CollectionAssert.AreEqual(new[] {
                Ampelstatus.Gruen, Ampelstatus.Gruen, Ampelstatus.Gruen, Ampelstatus.Gruen, Ampelstatus.Gruen,
                Ampelstatus.Gruen, Ampelstatus.Gelb, Ampelstatus.Gruen, Ampelstatus.Gelb
            }, ampeln.Select(a => a.Status));
            StringAssert.Contains("Konten ohne Eintrag in der Übersetzungstabelle", ampeln[6].Message);

            var balance = _beispiel.Export("balance.txt");
            // Header and trailer are compared literally; the body lines between them are compared
            // in any order with Beispiel.Balance.
            Assert.AreEqual("AA123456F1113 .20EUR", balance.First());
            CollectionAssert.AreEquivalent(Beispiel.Balance, _beispiel.BalanceBody());
            Assert.AreEqual("XX123456F1113", balance.Last());

            CollectionAssert.Contains(_beispiel.Export("accounts.txt"), "10140000".PadRight(42) + "Erloese Neuwagen");
            var protokoll = _beispiel.Export("protokoll.csv");
            // '000Debug is the Debug account's number padded with zeros, and its row lists the
            // unknown dealer account 09999.
            Assert.IsTrue(protokoll.Any(z => z.StartsWith("'000Debug;") && z.Contains(";'09999;A;2;'1;'01;")));
            Assert.IsTrue(protokoll.Any(z => z.StartsWith("'10140000;Erloese Neuwagen;'08400;A;2;'1;'01;")));
            var log = File.ReadAllText(Path.Combine(_beispiel.Ordner, "export", "2013", "export_2013-11_info.log"));
            StringAssert.Contains("09999 (Typ: SuSa", log);
            StringAssert.Contains("Prozess gestartet.", log);

            // Checks the save that Lauf waits for after the last task has reported.
            StringAssert.Contains("Konto_Nr=\"95000\"", File.ReadAllText(Path.Combine(_beispiel.Ordner, "data", "ManuelleKonten.xml")));
        }

        [Test]
        public void AufgabeStartetErstNachIhrerWartelisteUndNurEinmal()
        {
            // Waits only on task 2: removing 1 changes nothing, removing 2 lets it start, and a
            // second TryRun is refused because it has already started.
            var aufgabe = Task.CreateInstance(3, "ManuelleKonten", null, new[] {2});
            Assert.IsFalse(aufgabe.TryRun());
            aufgabe.WartelisteAktualisieren(1);
            Assert.IsFalse(aufgabe.TryRun());
            aufgabe.WartelisteAktualisieren(2);
            Assert.IsTrue(aufgabe.TryRun());
            Assert.IsFalse(aufgabe.TryRun());
            // The -1 entry is dropped, so this task has nothing to wait for and starts at once.
            Assert.IsTrue(Task.CreateInstance(0, "Kontenrahmen", null, new[] {-1}).TryRun());
        }

        [Test]
        public void NachEinemFehlerStartetKeineAufgabeMehr()
        {
            // Without the chart file the first task fails; the assertions expect its Ampel red
            // with the file name in its message.
            File.Delete(Path.Combine(_beispiel.Ordner, "data", "kontenrahmen.csv"));
            var ampeln = _beispiel.Lauf();
            // Extra wait, so that a task that started late would have a status by the time of the
            // checks.
            Thread.Sleep(300);

            Assert.AreEqual(Ampelstatus.Rot, ampeln[0].Status);
            StringAssert.Contains("kontenrahmen.csv", ampeln[0].Message);
            // Keine on every other Ampel means that no later task was started.
            Assert.IsTrue(ampeln.Skip(1).All(a => a.Status == Ampelstatus.Keine));
            Assert.IsFalse(File.Exists(Path.Combine(_beispiel.Ordner, "export", "2013", "export_2013-11_balance.txt")));
        }

        /// <summary>
        /// An empty line for the account type, and a manufacturer number the chart lacks, put a
        /// dealer account on the Debug account, as a missing line does; the balance leaves them
        /// out.
        /// </summary>
        [Test]
        public void VerarbeitungMeldetNichtUebersetzteKonten()
        {
            // "08500;;;;" is a row with no assignment, and "08600;77777;;;" translates to a number
            // the chart lacks; the SuSa lines then import both accounts.
            _beispiel.Anhaengen("data/uebersetzungstabelle.csv", "08500;;;;", "08600;77777;;;");
            _beispiel.Anhaengen("data/import/import_201311_SuSa.txt",
                "08500;10.00;0.00;011;201311;2", "08600;20.00;0.00;011;201311;2");
            var ampeln = _beispiel.Lauf();

            Assert.AreEqual(Ampelstatus.Gelb, ampeln[6].Status);
            StringAssert.Contains("Konten ohne Eintrag in der Übersetzungstabelle", ampeln[6].Message);
            StringAssert.Contains("Konten ohne Zuordnung in der Übersetzungstabelle", ampeln[6].Message);
            StringAssert.Contains("Übersetzte Konten, die im Kontenrahmen fehlen", ampeln[6].Message);
            var debug = _beispiel.Export("protokoll.csv").Where(z => z.StartsWith("'000Debug;")).ToArray();
            // Three dealer accounts land on Debug: the two appended ones and 09999, which has no
            // row at all.
            Assert.AreEqual(3, debug.Length);
            Assert.IsTrue(new[] {"'08500;", "'08600;", "'09999;"}.All(konto => debug.Any(z => z.Contains(konto))));
            var balance = _beispiel.Export("balance.txt");
            Assert.IsFalse(balance.Any(z => z.Contains("77777")));
            // The SuSa import no longer sums to zero: a warning, and the Jahresergebnis account
            // takes the negated sum.
            Assert.AreEqual(Ampelstatus.Gelb, ampeln[4].Status);
            StringAssert.Contains("Die Summe über alle SuSa-Konten ist", ampeln[4].Message);
            // The two new accounts add 10 + 20 = 30 to the SuSa sum, so the Jahresergebnis line
            // carries -30.
            CollectionAssert.Contains(balance, Beispiel.Zeile("10108000", -30));
        }

        [Test]
        public void KontoOhneUebersetzungWirdUnterSeinerNummerExportiert()
        {
            // With the setting on, 09999 bypasses the Debug account and keeps its own number, so
            // Verarbeitung stays green.
            _beispiel.Einstellung("KontoOhneUebersetzungUebernehmen", "true");
            var ampeln = _beispiel.Lauf();

            Assert.AreEqual(Ampelstatus.Gruen, ampeln[6].Status);
            CollectionAssert.Contains(_beispiel.Export("balance.txt"), Beispiel.Zeile("10109999", 400));
            Assert.IsFalse(_beispiel.Export("protokoll.csv").Any(z => z.Contains("Debug")));
        }

        /// <summary>
        /// A manual statistic takes the value of the month before when the window opens, is
        /// exported and saved for the current period.
        /// </summary>
        [Test]
        public void ManuellesKontoUebernimmtDenVormonat()
        {
            // Only the month before holds a saldo, so an exported 42 can only come from
            // SaldoAusVormonat.
            File.WriteAllText(Path.Combine(_beispiel.Ordner, "data", "ManuelleKonten.xml"),
                "<Konten><Konto Konto_Nr=\"95000\" Konto_Typ=\"ManStat\" Konto_Marke=\"1\" Konto_Betrieb=\"01\">"
                + "<Saldo Periode=\"201310\" Soll=\"42\" Haben=\"0\" /></Konto></Konten>");
            _beispiel.Laden();
            // bearbeiten stands in for the window and runs before AufManuelleKontenWarten is set.
            _beispiel.Lauf(bearbeiten: konto => konto.SaldoAusVormonat());

            CollectionAssert.Contains(_beispiel.Export("balance.txt"), Beispiel.Zeile("10195000", 42));
            // Reloading the config reads the saved manual accounts back; the Bezeichnung comes
            // from the chart, since the file gave none.
            var gespeichert = _beispiel.Laden().ManuellesKontoSuchen("95000");
            Assert.AreEqual("Anzahl Mitarbeiter", gespeichert.Bezeichnung);
            Assert.AreEqual(42m, gespeichert.ZugeordneteSaldi.Single(s => s.Periode == "201311").Soll);
        }
    }
}
