using System.IO;
using System.Linq;
using SELDAVIO.Model;
using SELDAVIO.Model.Konto;
using SELDAVIO.Model.Uebersetzung;

namespace SELDAVIO.Control.Tasks {
    /// <summary>
    /// Reads the translation table of one account type. The Stat table's task also makes the
    /// run's manual accounts from the chart of accounts.
    /// </summary>
    internal class Uebersetzung : Task {
        private KontoTypen _kontoTyp;

        public static Uebersetzung UebersetzungSuSa(int id, string name) {
            return new Uebersetzung(id, name) {_kontoTyp = KontoTypen.SuSa};
        }

        public static Uebersetzung UebersetzungStat(int id, string name) {
            return new Uebersetzung(id, name) {_kontoTyp = KontoTypen.Stat};
        }

        private Uebersetzung(int id, string name) : base(id, name) { }

        protected override void AufgabeAusfuehren() {
            var datei = _kontoTyp == KontoTypen.SuSa ? Config.UebersetzungSusa : Config.UebersetzungStat;
            using (var reader = new StreamReader(datei, Constants.CsvEncoding)) {
                Data.SetUebersetzungstabelle(_kontoTyp, new Uebersetzungstabelle(reader));
            }
            ReportProgress(60);
            if (_kontoTyp == KontoTypen.Stat)
                ManuelleKontenAnlegen();
            ReportProgress(100);
        }

        /// <summary>
        /// The chart's accounts whose case begins with M are entered by hand; a saved account keeps
        /// its balances.
        /// </summary>
        private void ManuelleKontenAnlegen() {
            var konten = Data.GetKontenrahmen()
                .Where(eintrag => eintrag.Value[1].StartsWith("M"))
                .Select(eintrag => {
                    var konto = Config.ManuellesKontoSuchen(eintrag.Key);
                    konto.Bezeichnung = eintrag.Value[0];
                    konto.Case = eintrag.Value[1];
                    konto.Ebene1 = eintrag.Value[2];
                    // Only a new account carries an import department.
                    if (konto.DepartmentImport != null)
                        Config.DepartmentAnpassen(konto);
                    return konto;
                });
            Data.SetManuelleKonten(konten.ToList());
        }
    }
}
