/*
 * A task that does no work of its own and only reports full progress.
 */
namespace SELDAVIO.Control.Tasks {
    internal class ManuelleKonten : Task {
        public ManuelleKonten(int id, string name) : base(id, name) { }

        protected override void AufgabeAusfuehren() {
            ReportProgress(100);
        }
    }
}
