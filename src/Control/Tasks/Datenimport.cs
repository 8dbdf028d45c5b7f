/*
 * Imports account balances for one account type, SuSa or Stat, and adds them to the shared data as
 * HaendlerKonto objects. Raw rows arrive as semicolon-separated lines from a saved file in offline
 * mode, from a web service, or over ODBC. They can be saved back to that same file, are grouped
 * per account and department, and are turned into accounts. For SuSa, the grand total is checked
 * against zero and its negation is booked on the annual result account. The two factory methods
 * fix the account type, which also selects the query and the file name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using SELDAVIO.Model;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Control.Tasks {
    internal class Datenimport : Task {
        private KontoTypen _kontoTyp;

        public static Datenimport DatenimportSuSa(int id, string name) {
            return new Datenimport(id, name){_kontoTyp = KontoTypen.SuSa};
        }

        public static Datenimport DatenimportStat(int id, string name) {
            return new Datenimport(id, name){_kontoTyp = KontoTypen.Stat};
        }

        private Datenimport(int id, string name) : base(id, name) { }

        private string QueryStr {
            get { return _kontoTyp == KontoTypen.SuSa ? Config.SuSaKontenQuery : Config.StatKontenQuery;}
        }

        protected override void AufgabeAusfuehren() {
            // When the configuration turns Stat import off, the task returns at once and adds no
            // accounts.
            if (_kontoTyp == KontoTypen.Stat && !Config.StatKontenImportieren)
                return;
            var import = Importieren();
            if (Data.ImportdatenSichern)
                ImportdatenSichern(import);
            var konten = ImportInKontenUmwandeln(import);
            ReportProgress(80);
            if (_kontoTyp == KontoTypen.SuSa) {
                var sum = konten.Sum(konto => konto.Summe);
                SummeSaldiPruefen(sum);
                // Books the negated total, e.g. 250 as -250, on the annual result account for the
                // period before the year's start, in the debit position that NeuesKonto fills from
                // field 1.
                Data.JahresergebnisKonto.SaldoZuordnen(
                    HaendlerKonto.AktuellePeriode.Jahresbeginn.Vorgaenger.ToString(), sum * (-1), 0);
            }
            Data.AddKonten(konten);
        }

        private IList<string> Importieren() {
            // Offline mode uses the saved file only if it exists; otherwise it falls back to the
            // live source.
            if (Data.Offlinemodus && File.Exists(Dateiname)) {
                return File.ReadAllLines(Dateiname).ToList();
            }
            return Config.WebserviceAktiv ? KontenVonWebserviceLaden() : KontenVonOdbcLaden();
        }

        private IList<string> KontenVonWebserviceLaden() {
            var postData = new NameValueCollection {
                {"dsn", "odbc:" + Config.OdbcConnectionString},
                {"query", QueryStr}
            };
            using (var client = new WebClient()) {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                var a = client.UploadValues(Config.Webservice, "POST", postData);
                // Splits the response body into lines on CRLF and drops empty lines, giving the
                // same one-row-per-line format as the other sources.
                return Encoding.Default.GetString(a).Split(new[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
        }

        private IList<string> KontenVonOdbcLaden() {
            var import = new List<string>();
            using (var conn = new OdbcConnection(Config.OdbcConnectionString)) {
                // Both timeouts are in seconds, allowing five minutes to connect and five to run
                // the query.
                conn.ConnectionTimeout = 300;
                conn.Open();
                var command = new OdbcCommand(QueryStr, conn) {CommandTimeout = 300};
                var reader = command.ExecuteReader();
                while (reader.Read()) {
                    // Columns are trimmed and joined with ';' so that ODBC rows match the line
                    // format of the web service and the saved files.
                    var cells = reader.GetString(0).Trim();
                    for (var i = 1; i < reader.FieldCount; i++) {
                        cells += ";" + reader.GetString(i).Trim();
                    }
                    import.Add(cells);
                }
                reader.Close();
                conn.Close();
            }
            return import;
        }

        private void ImportdatenSichern(IEnumerable<string> import) {
            var fi = new FileInfo(Dateiname);
            if (fi.Directory != null)
                fi.Directory.Create();
            using (var writer = new StreamWriter(fi.FullName, false, Constants.CsvEncoding)) {
                writer.WriteLine(string.Join(Environment.NewLine, import.ToArray()));
            }
        }

        private string Dateiname {
            get {
                // Config.Importdaten is a format string taking the period and the account type, so
                // each period and type gets its own file, which is the one read back in offline
                // mode.
                return string.Format(Config.Importdaten, this.Config.AktuellePeriode,
                    _kontoTyp);
            }
        }

        private IList<HaendlerKonto> ImportInKontenUmwandeln(IList<string> import) {
            List<HaendlerKonto> konten;
            if (import == null || !import.Any()) {
                ReportProgress(90, "Die Abfrage '" + _kontoTyp + "' lieferte keine Ergebnisse.");
                konten = new List<HaendlerKonto>();
            } else {
                try {
                    // Fields are 0 account number, 1 debit, 2 credit and 3 department, optionally
                    // followed by 4 period, 5 account kind and 6 label; rows that share account
                    // and department form one account. ToList forces the query inside the try, so
                    // a row with fewer than four fields raises IndexOutOfRangeException here.
                    konten = import.Select(tempZeile => tempZeile.Split(';'))
                        .GroupBy(feld => feld[0] + ";" + feld[3])
                        .Select(kontoSaldi => NeuesKonto(kontoSaldi.ToList()))
                        .ToList();
                } catch (IndexOutOfRangeException e) {
                    Logger.Info("Fehler in der Abfrage '" + _kontoTyp + "':" + e.Message);
                    // A large import logs only its first line; a small one is logged whole.
                    if (import.Count() > 10) {
                        Logger.Info("Erste Zeile: " + import[0]);
                    } else {
                        Logger.Info("Import: " + Environment.NewLine + string.Join(Environment.NewLine, import.ToArray()));
                    }
                    ReportProgress(90, "Fehler in der Abfrage '" + _kontoTyp + "':" + Environment.NewLine + "Erste Zeile: " + import[0]);
                    konten = new List<HaendlerKonto>();
                }
            }
            return konten;
        }

        private void SummeSaldiPruefen(decimal summe) {
            var summestr = string.Format(Constants.Zahlenformat, "{0:c}", summe);
            Logger.Progress("Summe über alle SuSa-Konten: " + summestr);
            // Any non-zero total is reported as an import error, but the accounts are still added
            // afterwards.
            if (!(summe.Equals(0))) {
                ReportProgress(75, "Beim Import der SuSa-Konten trat ein Fehler auf." + Environment.NewLine
                    + "Die Summe über alle SuSa-Konten ist " + summestr);
            }
        }

        private HaendlerKonto NeuesKonto(IList<string[]> kontoSaldi) {
            var konto = new HaendlerKonto(_kontoTyp);
            // Number, department, kind and label are taken from the group's first row only.
            var erstes = kontoSaldi.First();
            konto.Kontonummer = this.Config.HaendlerKontonummerFormatieren(erstes[0].Trim());
            konto.DepartmentImport = erstes[3].Trim();
            Config.DepartmentAnpassen(konto);
            // With a period field, each row is booked to the period given by its first six
            // characters. Without one, debits and credits are summed, so two rows with debits 10
            // and 5 give Soll 15.
            if (PeriodeMitgeliefert(erstes)) {
                foreach (var saldo in kontoSaldi) {
                    konto.SaldoZuordnen(saldo[4].Substring(0, 6),
                        ToDecimal(saldo[1]), ToDecimal(saldo[2]));
                }
            } else {
                konto.Soll = kontoSaldi.Select(saldo => ToDecimal(saldo[1])).Sum();
                konto.Haben = kontoSaldi.Select(saldo => ToDecimal(saldo[2])).Sum();
            }
            if (KontoartMitgeliefert(erstes)) {
                konto.Kontoart = erstes[5];
            }
            if (BezeichnungMitgeliefert(erstes)) {
                konto.Bezeichnung = erstes[6];
            }
            return konto;
        }

        private static decimal ToDecimal(string feld) {
            return decimal.Parse(feld, Constants.ZahlenformatImport);
        }

        private static bool PeriodeMitgeliefert(IEnumerable<string> feld) {
            return feld.Count() > 4;
        }

        private static bool KontoartMitgeliefert(IEnumerable<string> feld) {
            return feld.Count() > 5;
        }

        private static bool BezeichnungMitgeliefert(IEnumerable<string> feld) {
            return feld.Count() > 6;
        }
    }
}
