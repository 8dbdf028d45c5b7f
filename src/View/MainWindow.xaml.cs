using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SELDAVIO.Control.Tasks;
using SELDAVIO.Model;

namespace SELDAVIO.View {
    /// <summary>
    /// Starts a run for the entered period and shows the Ampel of each task.
    /// </summary>
    public partial class MainWindow {
        /// <summary>
        /// In the order of the task IDs, as RegisterAmpeln assigns the Ampeln by index.
        /// </summary>
        private static readonly string[] Aufgaben = {
            "Kontenrahmen", "Übersetzung SuSa", "Übersetzung Stat", "Manuelle Konten", "Datenimport SuSa",
            "Datenimport Stat", "Verarbeitung", "Verrechnung", "Export"
        };

        public MainWindow() {
            InitializeComponent();
            txtPeriode.Text = DateTime.Now.AddMonths(-1).ToString("yyyyMM");
        }

        private void BtnStartClick(object sender, RoutedEventArgs e) {
            Periode periode;
            try {
                periode = new Periode(txtPeriode.Text.Trim());
            } catch (UngueltigePeriodeException) {
                MessageBox.Show("Die Periode muss im Format JJJJMM angegeben werden.", "Hinweis",
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            var taskManager = new TaskManager();
            taskManager.Data.Offlinemodus = cbOfflinemodus.IsChecked == true;
            taskManager.Data.ImportdatenSichern = cbImportdatenSichern.IsChecked == true;
            taskManager.CreateTasks((s, args) => AufgabeBeendet(taskManager, (BackgroundWorker) s, args), periode);
            var ampeln = Aufgaben.Select(aufgabe => new Ampel()).ToArray();
            lvAufgaben.ItemsSource = Aufgaben.Select((aufgabe, i) => new KeyValuePair<string, Ampel>(aufgabe, ampeln[i])).ToList();
            taskManager.RegisterAmpeln(ampeln);
            taskManager.TryRunNextWorker();
        }

        /// <summary>
        /// Once the ManuelleKonten task has finished, the manual accounts are edited; the
        /// Verrechnung task waits for that.
        /// </summary>
        private void AufgabeBeendet(TaskManager taskManager, BackgroundWorker worker, RunWorkerCompletedEventArgs e) {
            if (e.Error != null || !(taskManager.GetAufgabeByWorker(worker) is ManuelleKonten))
                return;
            new ManuelleKontenBearbeiten(taskManager.Data.GetManuelleKonten()) {Owner = this}.ShowDialog();
            taskManager.Data.AufManuelleKontenWarten.Set();
        }

        private void BtnEinstellungenClick(object sender, RoutedEventArgs e) {
            new Einstellungen {Owner = this}.ShowDialog();
            Konfiguration.CreateInstance(Constants.ConfigDatei);
        }
    }
}
