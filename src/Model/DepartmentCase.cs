using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model {
    /// <summary>
    /// Chooses the department a dealer account is reported under, and pads manufacturer account
    /// numbers as the chart of accounts does.
    /// </summary>
    internal class DepartmentCase {
        private readonly string _hauptmarke;
        private readonly string _hauptbetrieb;
        private readonly string _bilanzMarke;
        private readonly string _bilanzBetrieb;
        private readonly int _herstellerKontenrahmenStellen;
        private readonly string _bilanzKontoart = Konfiguration.GetInstance().BilanzKontoart;

        public DepartmentCase(string hauptmarke, string hauptbetrieb, string bilanzMarke, string bilanzBetrieb,
            int herstellerKontenrahmenStellen) {
            _hauptmarke = hauptmarke;
            _hauptbetrieb = hauptbetrieb;
            _bilanzMarke = bilanzMarke;
            _bilanzBetrieb = bilanzBetrieb;
            _herstellerKontenrahmenStellen = herstellerKontenrahmenStellen;
        }

        public string Kontonummer(string herstellerKontonummer) {
            return herstellerKontonummer.PadLeft(_herstellerKontenrahmenStellen, '0');
        }

        /// <summary>
        /// Balance accounts go to the balance department, accounts without a department to the
        /// main one; every other account keeps its own.
        /// </summary>
        public string Marke(HaendlerKonto konto) {
            if (konto.Kontoart == _bilanzKontoart) return _bilanzMarke;
            return OhneDepartment(konto) ? _hauptmarke : konto.Marke;
        }

        public string Betrieb(HaendlerKonto konto) {
            if (konto.Kontoart == _bilanzKontoart) return _bilanzBetrieb;
            return OhneDepartment(konto) ? _hauptbetrieb : konto.Betrieb;
        }

        private static bool OhneDepartment(HaendlerKonto konto) {
            return string.IsNullOrEmpty(konto.Marke) && string.IsNullOrEmpty(konto.Betrieb);
        }
    }
}
