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

        public Beispiel()
        {
            var quelle = Path.Combine(TestContext.CurrentContext.TestDirectory, "example");
            foreach (var datei in Directory.GetFiles(quelle, "*", SearchOption.AllDirectories))
            {
                var ziel = Path.Combine(Ordner, datei.Substring(quelle.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(ziel));
                File.Copy(datei, ziel);
            }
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

        /// <summary>
        /// Runs the nine tasks as the main window does; once ManuelleKonten has finished, the
        /// manual accounts are handed to <paramref name="bearbeiten"/> in place of the window.
        /// </summary>
        public Ampel[] Lauf(Action<TaskManager, Task> beendet = null, Action<HaendlerKonto> bearbeiten = null)
        {
            var taskManager = new TaskManager();
            taskManager.Data.Offlinemodus = true;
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
