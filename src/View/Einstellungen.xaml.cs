namespace SELDAVIO.View
{
    using Model;
    using Mandant = global::SELDAVIO.Model.Mandant;
    using System;
    using System.Data.Odbc;
    using System.Windows;
    using System.Windows.Input;
    using System.IO;

    /// <summary>
    /// Ein Fenster zum Anzeigen und Bearbeiten der Konfigurationsdateien.
    /// </summary>
    public partial class Einstellungen
    {
        private SeldavioConfig _seldavioConfig;

        public Einstellungen()
        {
            InitializeComponent();
            KonfigurationLaden();
        }

        /// <summary>
        /// Schließt das Fenster.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Lädt die Konfigurationsdateien und zeigt sie im Fenster an.
        /// </summary>
        private void KonfigurationLaden()
        {
            // A missing config file is first written with its defaults, as the first start does.
            if (!File.Exists(Constants.ConfigDatei))
            {
                new Control.IO.SeldavioConfigIO(Constants.ConfigDatei).Speichern(new SeldavioConfig());
            }
            _seldavioConfig = SeldavioConfig.GetInstance(Constants.ConfigDatei);
            cbMandant.Text = _seldavioConfig.Einstellungen.Mandantenname.ToString();
            txtHnr.Text = _seldavioConfig.Einstellungen.Haendlernummer;
            txtHändlerKontenrahmen.Text = _seldavioConfig.Einstellungen.Haendlerkontenrahmen.ToString();
            txtHerstellerKontenrahmen.Text = _seldavioConfig.Einstellungen.Herstellerkontenrahmen.ToString();
            txtHauptmarke.Text = _seldavioConfig.Einstellungen.Hauptmarke;
            txtHauptbetrieb.Text = _seldavioConfig.Einstellungen.Hauptbetrieb;
            txtGeschäftsjahr.Text = _seldavioConfig.Einstellungen.Geschaeftsjahr;

            // ODBC-Schnittstelle
            txtODBCName.Text = _seldavioConfig.Einstellungen.Odbc;
            // Username and password are stored encrypted; Decrypt and Encrypt must stay symmetric
            // or saving and reloading corrupts the credentials.
            txtUser.Text = Constants.Decrypt(_seldavioConfig.Einstellungen.OdbcUsername);
            txtPwd.Password = Constants.Decrypt(_seldavioConfig.Einstellungen.OdbcPassword);

            // Steuerungsdateien
            cbTyp.Text = _seldavioConfig.Einstellungen.Steuerungsdateien.Typ;
            txtPfad.Text = _seldavioConfig.Einstellungen.Steuerungsdateien.Pfad;

            // Departmentübersetzungen
            foreach (UebersetzungXml trans in _seldavioConfig.Einstellungen.DepartmentUebersetzung)
            {
                // The "Von: Nach" display format is parsed back on save by splitting at ':', so
                // the two must change together.
                lbÜbersetzungen.Items.Add(trans.Von + ": " + trans.Nach);
            }
        }

        /// <summary>
        /// Liest die Einstellungen aus, schreibt sie in die Konfigurationsdateien und schließt dann das Fenster.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonClick1(object sender, RoutedEventArgs e)
        {
            // A combo text that is not a Mandanten member name, or an empty or non-numeric
            // chart-of-accounts field, is reported and nothing is saved.
            Mandant.Mandanten mandantenname;
            int haendlerKontenrahmen, herstellerKontenrahmen;
            if (!Enum.TryParse(cbMandant.Text, out mandantenname)
                || !Int32.TryParse(txtHändlerKontenrahmen.Text, out haendlerKontenrahmen)
                || !Int32.TryParse(txtHerstellerKontenrahmen.Text, out herstellerKontenrahmen))
            {
                MessageBox.Show("Der Mandant muss ein bekannter Name, die Stellen der Kontenrahmen müssen Zahlen sein.",
                    "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            _seldavioConfig.Einstellungen.Mandantenname = mandantenname;
            _seldavioConfig.Einstellungen.Haendlernummer = txtHnr.Text;
            _seldavioConfig.Einstellungen.Haendlerkontenrahmen = haendlerKontenrahmen;
            _seldavioConfig.Einstellungen.Herstellerkontenrahmen = herstellerKontenrahmen;
            _seldavioConfig.Einstellungen.Hauptmarke = txtHauptmarke.Text;
            _seldavioConfig.Einstellungen.Hauptbetrieb = txtHauptbetrieb.Text;
            _seldavioConfig.Einstellungen.Geschaeftsjahr = txtGeschäftsjahr.Text;
            
            // ODBC-Schnittstelle
            _seldavioConfig.Einstellungen.Odbc = txtODBCName.Text;
            _seldavioConfig.Einstellungen.OdbcUsername = Constants.Encrypt(txtUser.Text);
            _seldavioConfig.Einstellungen.OdbcPassword = Constants.Encrypt(txtPwd.Password);

            // Steuerungsdateien
            _seldavioConfig.Einstellungen.Steuerungsdateien.Typ = cbTyp.Text;
            _seldavioConfig.Einstellungen.Steuerungsdateien.Pfad = txtPfad.Text;

            // Departmentübersetzungen
            _seldavioConfig.Einstellungen.DepartmentUebersetzung.Clear();
            foreach (object item in lbÜbersetzungen.Items)
            {
                // Split at the first colon only, so a value that itself contains ':' stays whole; a
                // text without ':' makes splitted[1] throw.
                string[] splitted = item.ToString().Split(new[] {':'}, 2);
                _seldavioConfig.Einstellungen.DepartmentUebersetzung.Add(new UebersetzungXml {Von = splitted[0].Trim(), Nach = splitted[1].Trim()});
            }

            // The config is saved only after every field has been parsed, so a parse failure
            // leaves the file unchanged.
            _seldavioConfig.Save();

            Close();
        }

        /// <summary>
        /// Fügt eine Department-Übersetzung dem Store hinzu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonClick2(object sender, RoutedEventArgs e)
        {
            // No emptiness check here, so clicking "+" with empty fields adds an entry like ": ".
            lbÜbersetzungen.Items.Add(txtVon.Text + ": " + txtNach.Text);
            txtVon.Clear();
            txtNach.Clear();
            txtVon.Focus();
        }

        /// <summary>
        /// Markiert beim Eintreten in die TextBox die geladene Zeichenkette.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtVonGotFocus(object sender, RoutedEventArgs e)
        {
            txtVon.SelectAll();
        }

        /// <summary>
        /// Markiert beim Eintreten in die TextBox die geladene Zeichenkette.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtNachGotFocus(object sender, RoutedEventArgs e)
        {
            txtNach.SelectAll();
        }

        /// <summary>
        /// Bei Druck der Return-Taste wird zum "Nach"-Feld gewechselt.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtVonKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return is handled; other keys reach the TextBox as usual.
            if (e.Key != Key.Return)
                return;

            if (!txtVon.Text.Trim().Equals(""))
                txtNach.Focus();
            else
            {
                MessageBox.Show(@"Das ""Von""-Feld darf nicht leer sein.", "Hinweis", MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Bei Druck der Return-Taste wird der Eintrag der Department-Übersetzungen hinzugefügt.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtNachKeyDown(object sender, KeyEventArgs e)
        {
            // IsRepeat is ignored so that holding Return does not add the same mapping repeatedly.
            if (e.Key != Key.Return || e.IsRepeat)
                return;

            if (!txtNach.Text.Trim().Equals(""))
            {
                if (!txtVon.Text.Trim().Equals(""))
                    ButtonClick2(sender, e);
                else
                {
                    MessageBox.Show(@"Das ""Von""-Feld darf nicht leer sein.", "Hinweis", MessageBoxButton.OK,
                                    MessageBoxImage.Asterisk);
                    // Focus returns to the empty field so the user can complete it.
                    txtVon.Focus();
                }
            }
            else
            {
                MessageBox.Show(@"Das ""Nach""-Feld darf nicht leer sein.", "Hinweis", MessageBoxButton.OK,
                                MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Löscht den markierten Eintrag aus der Department-Übersetzungen-Liste.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButMinusClick(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and RemoveAt would throw for it.
            if(lbÜbersetzungen.SelectedIndex > -1)
            {
                lbÜbersetzungen.Items.RemoveAt(lbÜbersetzungen.SelectedIndex);
            }
        }

        /// <summary>
        /// Löscht die Konten-Map.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonClick3(object sender, RoutedEventArgs e)
        {
            // Only the in-memory map is cleared; it is written to disk only if the settings are
            // saved afterwards.
            if (_seldavioConfig.Konten != null)
                _seldavioConfig.Konten.Clear();
        }

        private void TxtVon2KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void TxtNach2KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void ButPlus2Click(object sender, RoutedEventArgs e)
        {
        }

        private void ButMinus2Click(object sender, RoutedEventArgs e)
        {
        }

        private void BtnOdbcVerbindungTestenClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The connection string is built from the current field values, so unsaved edits
                // can be tested before saving.
                var conn = new OdbcConnection(OdbcConnectionString());
                // Open is the actual test; any driver or login error ends up in the catch block
                // and its message is shown.
                conn.Open();
                conn.Close();
                MessageBox.Show("Verbindung erfolgreich.");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Verbindung fehlgeschlagen.\nDetails:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Baut den Verbindungsstring bestehend aus Quelle, Benutzer und Passwort
        /// </summary>
        /// <returns></returns>
        private string OdbcConnectionString()
        {
            // The builder escapes values that contain ';' or '=', which plain string concatenation
            // would not.
            var builder = new OdbcConnectionStringBuilder {Dsn = txtODBCName.Text};
            builder["UID"] = txtUser.Text;
            builder["PWD"] = txtPwd.Password;
            return builder.ConnectionString;
        }
    }
}
