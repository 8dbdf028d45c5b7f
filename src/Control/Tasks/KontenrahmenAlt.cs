/*
 * Loads the manufacturer chart of accounts from a semicolon-separated file and hands it to the
 * shared data. The result is a dictionary from padded account number to label, case and an
 * optional sub-line. Problems in single lines are signalled by the four exception types, which are
 * caught per line and gathered by category. Reading therefore continues past bad lines, and all
 * problems are reported together at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELDAVIO.Model;

namespace SELDAVIO.Control.Tasks {
    internal class KontoDoppeltException : ArgumentException {
        public KontoDoppeltException(string kontonummer) : base(kontonummer) { }
    }

    internal class FehlendeBeschriftungException : ArgumentException {
        public FehlendeBeschriftungException(string kontonummer) : base(kontonummer) { }
    }

    internal class FehlenderCaseException : ArgumentException {
        public FehlenderCaseException(string kontonummer) : base(kontonummer) { }
    }

    internal class FehlerhafteZeileException : ArgumentException {
        public FehlerhafteZeileException(string zeile) : base(zeile) { }
    }

    internal class KontenrahmenAlt : Task {
        readonly Dictionary<string, string[]> _kontenrahmen = new Dictionary<string, string[]>();

        public KontenrahmenAlt(int id, string name) : base(id, name) { }

        protected override void AufgabeAusfuehren() {
            ReportProgress(40);
            KontenrahmenAusDateiAbrufen();
            Data.SetKontenrahmen(_kontenrahmen);
        }

        private void KontenrahmenAusDateiAbrufen() {
            // Each list starts with its heading text, followed by the account numbers or lines
            // that failed.
            var exceptions = new Dictionary<string, List<string>> {
                {"KontoDoppelt", new List<string> {"Im Kontenrahmen doppelt vorhandene Konten"}},
                {"FehlendeBeschriftung", new List<string> {"Konten ohne Beschriftung"}},
                {"FehlenderCase", new List<string> {"Konten ohne Case"}},
                {"FehlerhafteZeile", new List<string> {"Im Kontenrahmen nicht als Konto erkannte Zeilen"}}
            };
            using (var reader = new StreamReader(
                Config.Kontenrahmen, Constants.CsvEncoding)) {
                reader.ReadLine(); // skip first line
                while (!reader.EndOfStream) {
                    try {
                        ZeileVerarbeiten(reader.ReadLine());
                    } catch (KontoDoppeltException ex) {
                        exceptions["KontoDoppelt"].Add(ex.Message);
                        Logger.Progress("Doppeltes Konto im Kontenrahmen: " + ex.Message);
                    } catch (FehlendeBeschriftungException ex) {
                        exceptions["FehlendeBeschriftung"].Add(ex.Message);
                    } catch (FehlenderCaseException ex) {
                        exceptions["FehlenderCase"].Add(ex.Message);
                    } catch (FehlerhafteZeileException ex) {
                        exceptions["FehlerhafteZeile"].Add(ex.Message);
                    }
                }
                ProblemeMelden(exceptions.Values);
                reader.Close();
            }
        }

        private void ZeileVerarbeiten(string zeile) {
            if (zeile.Equals("")) return;
            var felder = zeile.Split(';');
            // Lines with fewer than three fields have no usable account number, so the whole line
            // is reported.
            if (felder.Count() < 3) throw new FehlerhafteZeileException(zeile);
            // Padding makes numbers of different length comparable: with 6 places, both '123' and
            // '0123' become '000123', so the second one counts as a duplicate.
            var kontonummer = felder[0].PadLeft(Config.HerstellerKontenrahmenStellen, '0');
            if (_kontenrahmen.ContainsKey(kontonummer)) throw new KontoDoppeltException(kontonummer);
            var bezeichnung = felder[1].Trim();
            var cs = felder[2].Trim();
            var unterzeile = felder.Count() > 3 ? felder[3].Trim() : "";
            // The entry is added before label and case are checked, so accounts reported for
            // either problem still stay in the chart; a line missing both is reported only for the
            // missing label.
            _kontenrahmen.Add(kontonummer, new[] {bezeichnung, cs, unterzeile});
            if (bezeichnung.Equals("")) throw new FehlendeBeschriftungException(kontonummer);
            if (cs.Equals("")) throw new FehlenderCaseException(kontonummer);
        }
    }
}
