/*
 * Waits until the manual accounts are available and passes them to the configuration. It then
 * waits on AufSusaStatWarten before adding them to the shared accounts.
 */
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Control.Tasks {
    internal class Verrechnung : Task {
        public Verrechnung(int id, string name) : base(id, name) { }

        protected override void AufgabeAusfuehren() {
            Data.AufManuelleKontenWarten.WaitOne();
            var konten = Data.GetManuelleKonten();
            Config.ManuelleKontenSetzen(konten);
            Data.AufSusaStatWarten.WaitOne();
            Data.AddKonten(konten);
            ReportProgress(100);
        }
    }
}
