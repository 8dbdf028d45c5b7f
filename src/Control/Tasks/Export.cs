/*
 * Writes the collected accounts into the export files of the configured Mandant: an optional
 * balance file and an optional accounts file, each with a header, one body per account and a
 * footer. A sorted debug CSV is also written when a protocol file path is set. Afterwards the SuSa
 * totals are logged, and a warning follows when they do not net to zero. The constructor stores
 * the Mandant in the static HaendlerKonto.Mandant, which all accounts share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELDAVIO.Model.Konto;
using SELDAVIO.Model.Mandant;

namespace SELDAVIO.Control.Tasks {
    internal sealed class Export : Task {
        private List<HaendlerKonto> _konten;
        private readonly IMandant _mandant;
        private readonly string _debugExportFile;
        private const string DebugHeader = "Konto_Nr_Hersteller;Konto_Bezeichnung;Konto_Nr_Haendler;Konto_Typ;Konto_Art;Marke_Haendler;Betrieb_Haendler;Soll;Haben;Summe";

        public Export(int id, string name) : base(id, name) {
            _mandant = MandantFactory.Create(Config.Mandantenname);
            HaendlerKonto.Mandant = _mandant;
            _debugExportFile = Config.AktuellePeriode.ProtokollDatei;
        }

        protected override void AufgabeAusfuehren() {
            ReportProgress(5);
            _konten = Data.GetKonten();

            if (_mandant.BalanceDatei) {
                using (var balanceDatei = DateiStream(Config.AktuellePeriode.BalanceDatei)) {
                    ReportProgress(20);

                    balanceDatei.WriteLine(_mandant.BalanceHeader);
                    // Accounts with a zero total are left out, and bodies that the Mandant returns
                    // empty are skipped.
                    foreach (var konto in _konten.Where(k => !k.Summe.Equals(decimal.Zero))) {
                        var body = _mandant.BalanceBody(konto);
                        if (body.Length > 0) {
                            balanceDatei.WriteLine(body);
                        }
                    }
                    // Uses Write rather than WriteLine, so the footer ends the file without a
                    // trailing line break.
                    balanceDatei.Write(_mandant.BalanceFooter);
                    balanceDatei.Close();
                }
            }

            ReportProgress(40);
            if (_mandant.AccountsDatei) {
                using (var accountsDatei = DateiStream(Config.AktuellePeriode.AccountsDatei)) {
                    ReportProgress(60);
                    accountsDatei.WriteLine(_mandant.AccountsHeader);
                    // Unlike in the balance file, empty bodies are written here as empty lines.
                    foreach (var konto in _konten.Where(k => !k.Summe.Equals(decimal.Zero))) {
                        accountsDatei.WriteLine(_mandant.AccountsBody(konto));
                    }
                    accountsDatei.Write(_mandant.AccountsFooter);
                    accountsDatei.Close();
                }
            }

            // An empty protocol path turns the debug export off.
            if (!_debugExportFile.Equals("")) {
                using (var debugDatei = DateiStream(_debugExportFile)) {
                    ReportProgress(80);
                    var konten = new List<string>();
                    foreach (var konto in _konten) {
                        konten.AddRange(konto.KontoCsv);
                    }
                    // Each account can contribute several lines, and the merged list is sorted as
                    // a whole, not per account.
                    konten.Sort();
                    debugDatei.WriteLine(DebugHeader);
                    konten.ForEach(debugDatei.WriteLine);
                    debugDatei.Close();
                }
            }
            // Only SuSa accounts count; the balance sum additionally requires the configured
            // balance account kind.
            var sum = string.Format("{0:c}", _konten.Sum(k => k.KontoTyp == KontoTypen.SuSa ? k.Summe : decimal.Zero));
            var sOWum = string.Format("{0:c}", _konten.Sum(k => k.KontoTyp == KontoTypen.SuSa ? k.SummeOhneFaktor : decimal.Zero));
            var bilanzSum =
                string.Format("{0:c}", _konten.Sum(k => k.Kontoart == Config.BilanzKontoart && k.KontoTyp == KontoTypen.SuSa ? k.Summe : decimal.Zero));
            Logger.Progress("Export-Summe über alle SuSa-Konten: " + sum);
            Logger.Progress("Export-Summe ohne Faktoren: " + sOWum);
            Logger.Progress("Export-Summe über alle Bilanz-Konten: " + bilanzSum);

            string summe0 = string.Format("{0:c}", 0);
            // The sums are compared as currency strings, so amounts that round to zero count as
            // zero. The warning is raised only when both the factored and the unfactored sum are
            // non-zero.
            if (!sum.Equals(summe0) && !sOWum.Equals(summe0)) {
                ReportProgress(80, "Der Export war erfolgreich" + Environment.NewLine
                    + "ACHTUNG SuSa Abweichung im Export!" + Environment.NewLine
                    + "Export-Summe über alle SuSa-Konten: " + sum);
            }

            ReportProgress(100);
        }

        private StreamWriter DateiStream(string datei) {
            var fi = new FileInfo(datei);
            if (fi.Directory != null)
                fi.Directory.Create();
            // Creates the folder first, then overwrites any existing file, using the encoding the
            // Mandant requires.
            return new StreamWriter(fi.FullName, false, _mandant.Encoding);
        }
    }
}
