using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using NUnit.Framework;
using SELDAVIO.Control.Tasks;
using SELDAVIO.Model;
using SELDAVIO.Model.Konto;
using SELDAVIO.View;

namespace SELDAVIO.Tests
{
    /// <summary>
    /// The example data set (example/) in a folder of its own, which becomes the current
    /// directory, with its config loaded.
    /// </summary>
    internal class Beispiel
    {
        public readonly string Ordner = Path.Combine(Path.GetTempPath(), "seldavio-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The balance lines of the example's import, in the Opel layout: revenue (case E-) and
        /// creditor (B-) change sign, balance accounts (Kontoart 1) go to department 0/07; the
        /// Jahresergebnis account (zero) and the unknown dealer account 09999 stay out.
        /// </summary>
        public static readonly string[] Balance = {
            Zeile("10140000", 1000), Zeile("20240000", 500), Zeile("10160000", 600),
            Zeile("00712000", 700), Zeile("00716000", 200), Zeile("10190100", 12), Zeile("20290100", 5)
        };

        public static string Zeile(string konto, decimal summe)
        {
            return konto.PadRight(20) + string.Format("{0,18:0.00}", summe).Replace(',', '.');
        }

        /// <param name="stubs">with the config of stubs/, whose queries read the stand-in database</param>
        public Beispiel(bool stubs = false)
        {
            var quelle = Path.Combine(TestContext.CurrentContext.TestDirectory, "example");
            foreach (var datei in Directory.GetFiles(quelle, "*", SearchOption.AllDirectories))
            {
                var ziel = Path.Combine(Ordner, datei.Substring(quelle.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(ziel));
                File.Copy(datei, ziel);
            }
            if (stubs)
                File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, "stubs", "seldavio.xml"), ConfigDatei, true);
            Directory.SetCurrentDirectory(Ordner);
            Laden();
        }

        /// <summary>
        /// Period paths and the current directory are shared by all tests: back to their defaults.
        /// </summary>
        public static void Aufraeumen()
        {
            Periode.Dateipfade = null;
            Directory.SetCurrentDirectory(TestContext.CurrentContext.TestDirectory);
        }

        public string ConfigDatei
        {
            get { return Path.Combine(Ordner, "config", "seldavio.xml"); }
        }

        public Konfiguration Laden()
        {
            return Konfiguration.CreateInstance(ConfigDatei);
        }

        /// <summary>Sets an element of the config's Einstellungen and reloads the config.</summary>
        public void Einstellung(string element, string wert)
        {
            File.WriteAllText(ConfigDatei, File.ReadAllText(ConfigDatei)
                .Replace("</Einstellungen>", string.Format("<{0}>{1}</{0}></Einstellungen>", element, wert)));
            Laden();
        }

        public void Anhaengen(string datei, params string[] zeilen)
        {
            File.AppendAllLines(Path.Combine(Ordner, datei), zeilen);
        }

        public string[] Export(string art)
        {
            return File.ReadAllLines(Path.Combine(Ordner, "export", "2013", "export_2013-11_" + art));
        }

        /// <summary>The balance file's body lines, without header and footer.</summary>
        public string[] BalanceBody()
        {
            var balance = Export("balance.txt");
            return balance.Skip(1).Take(balance.Length - 2).ToArray();
        }

        /// <summary>
        /// Runs the nine tasks as the main window does; once ManuelleKonten has finished, the
        /// manual accounts are handed to <paramref name="bearbeiten"/> in place of the window.
        /// </summary>
        public Ampel[] Lauf(Action<TaskManager, Task> beendet = null, Action<HaendlerKonto> bearbeiten = null,
            bool offline = true, bool sichern = false)
        {
            var taskManager = new TaskManager();
            taskManager.Data.Offlinemodus = offline;
            taskManager.Data.ImportdatenSichern = sichern;
            taskManager.CreateTasks((s, e) =>
            {
                var aufgabe = taskManager.GetAufgabeByWorker((BackgroundWorker) s);
                if (beendet != null) beendet(taskManager, aufgabe);
                if (e.Error != null || !(aufgabe is ManuelleKonten)) return;
                if (bearbeiten != null) taskManager.Data.GetManuelleKonten().ForEach(bearbeiten);
                taskManager.Data.AufManuelleKontenWarten.Set();
            }, new Periode("201311"));
            var ampeln = Enumerable.Range(0, 9).Select(i => new Ampel()).ToArray();
            taskManager.RegisterAmpeln(ampeln);
            taskManager.TryRunNextWorker();
            for (var i = 0; i < 300 && !Beendet(ampeln); i++)
                Thread.Sleep(100);
            // The manual accounts are saved after the last task has reported.
            Thread.Sleep(300);
            return ampeln;
        }

        private static bool Beendet(Ampel[] ampeln)
        {
            return ampeln.Any(a => a.Status == Ampelstatus.Rot)
                   || ampeln[8].Status == Ampelstatus.Gruen || ampeln[8].Status == Ampelstatus.Gelb;
        }
    }
}
