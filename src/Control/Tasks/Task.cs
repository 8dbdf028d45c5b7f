/*
 * Base of every step of a run: CreateInstance builds the concrete step by name, fills its wait
 * list and hooks the completion handler onto its worker. WartelisteAktualisieren removes finished
 * IDs, and TryRun starts the worker once, only after the list is empty. The worker calls
 * AufgabeAusfuehren and then turns a still-working Ampel green; a progress report with a message
 * turns it yellow instead. Config and Data are the singletons current when the task is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SELDAVIO.Model;
using SELDAVIO.View;

namespace SELDAVIO.Control.Tasks {
    /// <summary>
    /// One step of a run. Its worker runs AufgabeAusfuehren once every task on its wait list has
    /// finished; the Ampel shows how it went.
    /// </summary>
    internal abstract class Task {
        /// <summary>
        /// IDs of tasks that must finish first; an empty list means the task is ready.
        /// </summary>
        private readonly List<int> _warteliste = new List<int>();
        /// <summary>
        /// Set by TryRun so that a task runs at most once, even if TryRun is called again after it
        /// has finished.
        /// </summary>
        private bool _gestartet;

        /// <summary>
        /// Taken at construction, so ThreadXData.CreateInstance must have run before the tasks are
        /// built; a later CreateInstance is not seen by this task.
        /// </summary>
        protected readonly Konfiguration Config = Konfiguration.GetInstance();
        protected readonly ThreadXData Data = ThreadXData.GetInstance();

        public int ID { get; private set; }
        public BackgroundWorker Worker { get; private set; }
        public Ampel Ampel { get; private set; }

        protected Task(int id, string name) {
            ID = id;
            Worker = new BackgroundWorker {WorkerReportsProgress = true};
            // An exception in AufgabeAusfuehren skips the green step and reaches the
            // RunWorkerCompleted handlers as e.Error.
            Worker.DoWork += (s, e) => {
                AufgabeAusfuehren();
                // Only a working Ampel turns green, so a yellow set by a message, or any other
                // status, stays.
                if (Ampel != null && Ampel.Status == Ampelstatus.Arbeitend)
                    Ampel.Status = Ampelstatus.Gruen;
            };
        }

        public static Task CreateInstance(int id, string name, RunWorkerCompletedEventHandler completed, int[] warteliste) {
            Task aufgabe;
            switch (name) {
                case "Kontenrahmen": aufgabe = new KontenrahmenAlt(id, name); break;
                case "UebersetzungSuSa": aufgabe = Uebersetzung.UebersetzungSuSa(id, name); break;
                case "UebersetzungStat": aufgabe = Uebersetzung.UebersetzungStat(id, name); break;
                case "ManuelleKonten": aufgabe = new ManuelleKonten(id, name); break;
                case "DatenimportSuSa": aufgabe = Datenimport.DatenimportSuSa(id, name); break;
                case "DatenimportStat": aufgabe = Datenimport.DatenimportStat(id, name); break;
                case "Verarbeitung": aufgabe = new Verarbeitung(id, name); break;
                case "Verrechnung": aufgabe = new Verrechnung(id, name); break;
                case "Export": aufgabe = new Export(id, name); break;
                default: throw new ArgumentException("Unbekannte Aufgabe: " + name);
            }
            // -1 stands for no task to wait for.
            aufgabe._warteliste.AddRange(warteliste.Where(wartetAuf => wartetAuf >= 0));
            aufgabe.Worker.RunWorkerCompleted += completed;
            return aufgabe;
        }

        protected abstract void AufgabeAusfuehren();

        protected void ReportProgress(int percent) {
            Worker.ReportProgress(percent);
        }

        /// <summary>
        /// A message turns the Ampel yellow and is appended to its text.
        /// </summary>
        protected void ReportProgress(int percent, string message) {
            Worker.ReportProgress(percent, message);
            if (Ampel == null) return;
            Ampel.Status = Ampelstatus.Gelb;
            Ampel.Message += message;
        }

        /// <summary>
        /// Reports each group of problems that holds more than its heading, with its count.
        /// </summary>
        protected void ProblemeMelden(IEnumerable<List<string>> gruppen) {
            var msgs = "";
            foreach (var exceptionGruppe in gruppen) {
                // Count includes the heading, so a heading plus two messages is reported as
                // 'heading: 3'; a group holding only its heading had no problems.
                if (exceptionGruppe.Count <= 1)
                    continue;
                msgs += String.Format("{0}: {1}{2}",
                    exceptionGruppe[0], exceptionGruppe.Count, Environment.NewLine);
                Logger.Progress(String.Format("{0} ({1}){2}{3}{4}",
                    exceptionGruppe[0], exceptionGruppe.Count, Environment.NewLine,
                    String.Join(Environment.NewLine, exceptionGruppe.ToArray()), Environment.NewLine));
            }
            if (!msgs.Equals("")) {
                // All groups go out in one report at 80 percent, which turns the Ampel yellow
                // once.
                ReportProgress(80, msgs);
            }
        }

        public void WartelisteAktualisieren(int id) {
            _warteliste.Remove(id);
        }

        public bool TryRun() {
            // Example: waiting on {2}, updating with 1 leaves {2} and this returns false; after
            // removing 2 it starts.
            if (_gestartet || _warteliste.Count > 0)
                return false;
            _gestartet = true;
            if (Ampel != null)
                Ampel.Status = Ampelstatus.Arbeitend;
            Worker.RunWorkerAsync();
            return true;
        }

        public void RegisterAmpel(Ampel ampel) {
            Ampel = ampel;
        }
    }
}
