/*
 * Sets up the nine processing tasks for one period and controls the order in which they run. Each
 * task gets a list of task ids it waits for. When a task's worker completes without error,
 * Ablaufsteuerung removes that id from every waiting list and tries to start further tasks. Once
 * no task can be started, it saves the manual accounts. A failed task triggers no further starts,
 * only a red light and log entries.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using SELDAVIO.Model;
using SELDAVIO.Model.Konto;
using SELDAVIO.View;

namespace SELDAVIO.Control.Tasks {
    internal class TaskManager {
        private List<Task> _taskList;

        public ThreadXData Data = ThreadXData.CreateInstance();

        readonly Konfiguration _config = Konfiguration.GetInstance();

        public TaskManager() { }

        public void CreateTasks(RunWorkerCompletedEventHandler completed, Periode periode) {
            HaendlerKonto.AktuellePeriode = periode;
            _config.AktuellePeriode = periode;

            Data.SetDepartmentCase(CreateDepartmentCaseInstance());
            Data.JahresergebnisKonto = _config.JahresergebnisKonto;
            // Delegates are immutable, so this builds a new combined handler for every task: the
            // caller's handler runs first, then Ablaufsteuerung.
            completed += Ablaufsteuerung;
            _taskList = new[] {
                Task.CreateInstance(0, "Kontenrahmen", completed, new[]{-1}),
                Task.CreateInstance(1, "UebersetzungSuSa", completed, new int[1]),
                Task.CreateInstance(2, "UebersetzungStat", completed, new int[1]),
                Task.CreateInstance(3, "ManuelleKonten", completed, new[]{2}),
                Task.CreateInstance(4, "DatenimportSuSa", completed, new[]{1, 2}),
                Task.CreateInstance(5, "DatenimportStat", completed, new[]{4}),
                Task.CreateInstance(6, "Verarbeitung", completed, new[]{5}),
                Task.CreateInstance(7, "Verrechnung", completed, new[]{3}),
                Task.CreateInstance(8, "Export", completed, new[]{7}),
            }.ToList();

            Logger.ExportLog = periode.LogDatei;
            var fi = new FileInfo(Logger.ExportLog);
            if (fi.Directory != null)
                fi.Directory.Create();
            Logger.Info(System.DateTime.Now + " - " + periode.Klartext);
            Logger.Info(string.Format("Prozess gestartet. Weitere Infos siehe '{0}'", Logger.ExportLog));
            Logger.Progress(System.DateTime.Now + " Prozess gestartet.");
        }

        private void Ablaufsteuerung(object s, RunWorkerCompletedEventArgs e) {
            var aWorker = (BackgroundWorker) s;
            var aufgabe = GetAufgabeByWorker(aWorker);
            if (e.Error == null) {
                // A message the task already set is kept; only an empty message gets the success
                // text.
                if (aufgabe.Ampel != null && aufgabe.Ampel.Message.Equals("")) {
                    aufgabe.Ampel.Message = "Die Verarbeitung war erfolgreich.";
                }
                SetWorkerCompleted(aufgabe.ID);
                var naechsteAufgabe = TryRunNextWorker();
                if (!naechsteAufgabe) {
                    _config.ManuelleKontenSpeichern();
                }
                return;
            }
            if (aufgabe.Ampel != null) {
                aufgabe.Ampel.Status = Ampelstatus.Rot;
                aufgabe.Ampel.Message += e.Error.Message;
            }
            Logger.Info(e.Error.ToString());
            Logger.Progress(e.Error.ToString());
        }

        public Tasks.Task GetAufgabeByWorker(BackgroundWorker worker) {
            // First throws if the worker belongs to no task.
            var aufgabe = _taskList.Where(a => a.Worker == worker).First();
            return aufgabe;
        }

        private void SetWorkerCompleted(int aufgabeId) {
            foreach (var aufgabe in _taskList) {
                aufgabe.WartelisteAktualisieren(aufgabeId);
            }
        }

        public bool TryRunNextWorker() {
            // Any stops at the first task whose TryRun returns true, so TryRun is not called on
            // the tasks after it in this pass.
            return _taskList.Where(aufgabe => aufgabe.TryRun()).Any();
        }


        public void RegisterAmpeln(Ampel[] ampeln) {
            // Lights are paired with tasks by index; extra lights or extra tasks are ignored.
            for (var i = 0; i < System.Math.Min(ampeln.Count(), _taskList.Count); i++) {
                _taskList[i].RegisterAmpel(ampeln[i]);
            }
        }

        private DepartmentCase CreateDepartmentCaseInstance() {
            return new DepartmentCase(
                _config.Hauptmarke,
                _config.Hauptbetrieb,
                _config.BilanzMarke,
                _config.BilanzBetrieb,
                _config.HerstellerKontenrahmenStellen);
        }

    }
}
