/*
 * A WPF window lists HaendlerKonto accounts for manual editing in LvManuelle. The constructor
 * sorts the accounts, fills each one via SaldoAusVormonat and snapshots every Saldo by position
 * before the grid is bound. Edits go straight into the account objects, so Speichern only closes
 * the window, while Ignorieren writes the snapshot back first. Drucken queues a print job on the
 * dispatcher, and it builds its rows from the bound list. The Vormonat1–5 labels and the key
 * handlers support the grid.
 */
using SELDAVIO.Model;
using SELDAVIO.Model.Konto;
using SELDAVIO.Control.Printing;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SELDAVIO.View
{
    public partial class ManuelleKontenBearbeiten
    {
        /// <summary>
        /// The list holds the same account objects the caller passed in, so edits made in the grid
        /// reach the caller's accounts directly.
        /// </summary>
        public List<HaendlerKonto> ManuelleKonten;

        /// <summary>
        /// Each account's value as the window opened, for Ignorieren.
        /// </summary>
        private readonly List<string> _importWerte;

        public ManuelleKontenBearbeiten (IEnumerable<HaendlerKonto> konten)
        {
            // The order is by Ebene1 and then Kontonummer, and it fixes the positions that
            // _importWerte is matched to.
            ManuelleKonten = konten.OrderBy(kto => kto.Ebene1).ThenBy(kto => kto.Kontonummer).ToList();
            // SaldoAusVormonat runs before the snapshot, so Ignorieren restores the values as they
            // stood after this call, not the ones passed in.
            ManuelleKonten.ForEach(k => k.SaldoAusVormonat());
            // _importWerte[i] belongs to ManuelleKonten[i]; reordering or resizing the list would
            // break that pairing.
            _importWerte = ManuelleKonten.Select(k => k.Saldo).ToList();

            InitializeComponent();
            // The ItemsSource can only be set after InitializeComponent, because LvManuelle exists
            // only from then on.
            LvManuelle.ItemsSource = ManuelleKonten;
        }

        /// <summary>
        /// Each label reads the static AktuellePeriode on every call and formats Vormonat(n) as
        /// Klartext, so a current period of 201301 gives "12/2012" for Vormonat1.
        /// </summary>
        public string Vormonat1 { get { return new Periode(HaendlerKonto.AktuellePeriode.Vormonat (1)).Klartext; } }
        public string Vormonat2 { get { return new Periode(HaendlerKonto.AktuellePeriode.Vormonat(2)).Klartext; } }
        public string Vormonat3 { get { return new Periode(HaendlerKonto.AktuellePeriode.Vormonat(3)).Klartext; } }
        public string Vormonat4 { get { return new Periode(HaendlerKonto.AktuellePeriode.Vormonat(4)).Klartext; } }
        public string Vormonat5 { get { return new Periode(HaendlerKonto.AktuellePeriode.Vormonat(5)).Klartext; } }

        private void BtnManuelleAusblendenClick (object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Verwendet die ursprünglichen Import-Werte
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnManuelleIgnorierenClick (object sender, RoutedEventArgs e)
        {
            // The grid has written the edits into the accounts already: they are set back.
            for (var i = 0; i < ManuelleKonten.Count; i++)
                ManuelleKonten[i].Saldo = _importWerte[i];
            BtnManuelleSpeichern.IsEnabled = false;
            Close();
        }

                /// <summary>
        /// Übernimmt die eingetragenen Werte beim Exportieren.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnManuelleSpeichernClick (object sender, RoutedEventArgs e)
        {
            // The edits stay in the shared account objects, and unlike Ignorieren nothing is
            // written back before closing.
            BtnManuelleSpeichern.IsEnabled = false;
            Close();
        }
    
        /// <summary>
        /// This parameterless delegate type lets the lambda be passed to Dispatcher.BeginInvoke,
        /// which expects a Delegate.
        /// </summary>
        private delegate void DelAsyncWindowAction ();


        /// <summary>
        /// Druckt Liste (bzw. Formulare) aller manuellen Konten.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnManuelleDruckenClick (object sender, RoutedEventArgs e)
        {
            var delAsync = new DelAsyncWindowAction(() =>
            {
                // Once ItemsSource is set, Items.SourceCollection returns that same list, so both
                // casts refer to ManuelleKonten.
                var manuelleKonten1 = (List<HaendlerKonto>) LvManuelle.Items.SourceCollection;
                var manuelleKonten2 = (List<HaendlerKonto>) LvManuelle.ItemsSource;
                // The join on Kontonummer copies Kontonummer, Bezeichnung and Soll from one side
                // and Haben from the other into new Stat accounts. An account number listed twice
                // gives four rows.
                var manuelleErgaenzungen = (from k1 in manuelleKonten1 join k2 in manuelleKonten2 on k1.Kontonummer equals k2.Kontonummer select new HaendlerKonto (KontoTypen.Stat) { Kontonummer = k1.Kontonummer, Bezeichnung = k1.Bezeichnung, Soll = k1.Soll, Haben = k2.Haben }).ToList();

                var dialog = new System.Windows.Controls.PrintDialog();
                // If the dialog is cancelled or closed, ShowDialog is not true and nothing is
                // printed.
                if (dialog.ShowDialog() != true) return;

                // The paginator receives the current period string twice, and its page size comes
                // from the printable area of the chosen printer.
                var paginator = new RandomTabularPaginator (HaendlerKonto.AktuellePeriode.ToString(), HaendlerKonto.AktuellePeriode.ToString(), manuelleErgaenzungen, new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight));
                dialog.PrintDocument(paginator, "PelbeTec Herstellerreporting - Manuelle Werte");
            });

            // BeginInvoke only queues the action and returns at once; the dialog opens once the
            // dispatcher runs it after this handler ends.
            Dispatcher.BeginInvoke(delAsync, null);
        }

        /// <summary>
        /// Markiert beim Eintreten in die TextBox die geladene Zeichenkette.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            ((System.Windows.Controls.TextBox)sender).SelectAll();
        }

        private void VormonatGotFocus(object sender, RoutedEventArgs e)
        {
            // Every time the box gains focus, its current text is shown in a message box.
            MessageBox.Show(((System.Windows.Controls.TextBox) sender).Text);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Return and Down both move focus to the next control, and Wrapped lets the move go
            // from the last control back to the first.
            if (e.Key == Key.Return || e.Key == Key.Return || e.Key == Key.Down)
            {
                var tRequest = new TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next)
                {Wrapped = true};
                ((System.Windows.Controls.Control) e.Source).MoveFocus(tRequest);
            }
            // Up moves focus to the previous control, wrapping from the first control to the last.
            if (e.Key == Key.Up)
            {
                var tRequest = new TraversalRequest(System.Windows.Input.FocusNavigationDirection.Previous)
                { Wrapped = true };
                ((System.Windows.Controls.Control)e.Source).MoveFocus(tRequest);
            }
        }
    }
}
