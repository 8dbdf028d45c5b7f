/*
 * Groups every imported account, plus the Jahresergebnis account, into manufacturer accounts: each
 * is translated through its type's table, padded and looked up in the chart, then merged by
 * number, Marke, Betrieb and type. Accounts that fail go onto one Debug account, and their
 * messages into three headed problem groups that are reported together at the end. The result
 * replaces the imported accounts in ThreadXData, and AufSusaStatWarten is set afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using SELDAVIO.Model.Konto;
using SELDAVIO.Model.Uebersetzung;

namespace SELDAVIO.Control.Tasks {
    /// <summary>
    /// Turns the imported dealer accounts into the manufacturer's accounts: one account per
    /// manufacturer number, department and type, holding the dealer accounts assigned to it.
    /// </summary>
    internal class Verarbeitung : Task {
        public Verarbeitung(int id, string name) : base(id, name) { }

        protected override void AufgabeAusfuehren() {
            // The first entry of each list is its heading, as in KontenrahmenAlt.
            var probleme = new Dictionary<string, List<string>> {
                {"UebersetzungNichtVorhanden", new List<string> {"Konten ohne Eintrag in der Übersetzungstabelle"}},
                {"KontoNichtZugeordnet", new List<string> {"Konten ohne Zuordnung in der Übersetzungstabelle"}},
                {"HerstellerkontoNichtVorhanden", new List<string> {"Übersetzte Konten, die im Kontenrahmen fehlen"}}
            };
            // Keyed by the joined number, Marke, Betrieb and type, so dealer accounts with equal
            // keys share one manufacturer account.
            var herstellerKonten = new Dictionary<string, HaendlerKonto>();
            var debugKonto = new HaendlerKonto(KontoTypen.Debug) {Kontonummer = "Debug", Bezeichnung = "Nicht zugeordnete Konten"};
            ReportProgress(10);
            // The Jahresergebnis account takes the same path as the imported ones.
            foreach (var konto in Data.GetKonten().Concat(new[] {Data.JahresergebnisKonto})) {
                try {
                    Zuordnen(konto, herstellerKonten);
                } catch (UebersetzungNichtVorhandenException ex) {
                    // With this setting an untranslated account keeps its own number and
                    // Bezeichnung with no Case, and skips both padding and the chart lookup.
                    if (Config.KontoOhneUebersetzungUebernehmen) {
                        Zuordnen(konto, konto.Kontonummer, konto.Bezeichnung, null, herstellerKonten);
                        continue;
                    }
                    probleme["UebersetzungNichtVorhanden"].Add(ex.Message);
                    debugKonto.KontoZuordnen(konto);
                } catch (KontoNichtZugeordnetException ex) {
                    probleme["KontoNichtZugeordnet"].Add(ex.Message);
                    debugKonto.KontoZuordnen(konto);
                } catch (HerstellerkontoNichtVorhandenException ex) {
                    probleme["HerstellerkontoNichtVorhanden"].Add(ex.Message);
                    debugKonto.KontoZuordnen(konto);
                }
            }
            ReportProgress(70);
            ProblemeMelden(probleme.Values);
            var ergebnis = herstellerKonten.Values.ToList();
            // The Debug account joins the result only if at least one account failed.
            if (debugKonto.ZugeordneteKonten.Count > 0)
                ergebnis.Add(debugKonto);
            Data.SetKonten(ergebnis);
            // Set after SetKonten, so whatever waits on it reads the processed accounts, not the
            // imported ones.
            Data.AufSusaStatWarten.Set();
        }

        private void Zuordnen(HaendlerKonto konto, Dictionary<string, HaendlerKonto> herstellerKonten) {
            var tabelle = Data.GetUebersetzungstabelle(konto.KontoTyp);
            string kontonummer;
            try {
                // A missing table row surfaces as KeyNotFoundException and is rethrown as
                // UebersetzungNichtVorhandenException for this account.
                kontonummer = tabelle.KontoUebersetzen(konto, false);
            } catch (KeyNotFoundException) {
                throw new UebersetzungNichtVorhandenException(konto);
            }
            // Padding must come before the lookup, since chart keys are padded; with five places,
            // for example, "123" becomes "00123".
            kontonummer = Data.GetDepartmentCase().Kontonummer(kontonummer);
            string[] eintrag;
            if (!Data.GetKontenrahmen().TryGetValue(kontonummer, out eintrag))
                throw new HerstellerkontoNichtVorhandenException(konto, kontonummer);
            // eintrag[0] is the Bezeichnung and eintrag[1] the Case, following the chart's layout.
            Zuordnen(konto, kontonummer, eintrag[0], eintrag[1], herstellerKonten);
        }

        private void Zuordnen(HaendlerKonto konto, string kontonummer, string bezeichnung, string cs,
            Dictionary<string, HaendlerKonto> herstellerKonten) {
            var departmentCase = Data.GetDepartmentCase();
            var marke = departmentCase.Marke(konto);
            var betrieb = departmentCase.Betrieb(konto);
            // Example: number 08400, Marke 1, Betrieb 01 and type SuSa give the key
            // "08400;1;01;SuSa".
            var schluessel = string.Join(";", kontonummer, marke, betrieb, konto.KontoTyp);
            HaendlerKonto herstellerKonto;
            if (!herstellerKonten.TryGetValue(schluessel, out herstellerKonto)) {
                // Kontoart comes from the first dealer account with this key; later ones do not
                // change it.
                herstellerKonto = new HaendlerKonto(konto.KontoTyp) {
                    Kontonummer = kontonummer, Marke = marke, Betrieb = betrieb,
                    Bezeichnung = bezeichnung, Case = cs, Kontoart = konto.Kontoart
                };
                herstellerKonten.Add(schluessel, herstellerKonto);
            }
            herstellerKonto.KontoZuordnen(konto);
        }
    }
}
