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

        private TaskManager _taskManager;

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
            _taskManager = new TaskManager();
            _taskManager.Data.Offlinemodus = cbOfflinemodus.IsChecked == true;
            _taskManager.Data.ImportdatenSichern = cbImportdatenSichern.IsChecked == true;
            _taskManager.CreateTasks(AufgabeBeendet, periode);
            var ampeln = Aufgaben.Select(aufgabe => new Ampel()).ToArray();
            lvAufgaben.ItemsSource = Aufgaben.Select((aufgabe, i) => new KeyValuePair<string, Ampel>(aufgabe, ampeln[i])).ToList();
            _taskManager.RegisterAmpeln(ampeln);
            _taskManager.TryRunNextWorker();
        }

        /// <summary>
        /// Once the ManuelleKonten task has finished, the manual accounts are edited; the
        /// Verrechnung task waits for that.
        /// </summary>
        private void AufgabeBeendet(object sender, RunWorkerCompletedEventArgs e) {
            if (e.Error != null || !(_taskManager.GetAufgabeByWorker((BackgroundWorker) sender) is ManuelleKonten))
                return;
            new ManuelleKontenBearbeiten(_taskManager.Data.GetManuelleKonten()) {Owner = this}.ShowDialog();
            _taskManager.Data.AufManuelleKontenWarten.Set();
        }

        private void BtnEinstellungenClick(object sender, RoutedEventArgs e) {
            new Einstellungen {Owner = this}.ShowDialog();
            Konfiguration.CreateInstance(Constants.ConfigDatei);
        }
    }
}
