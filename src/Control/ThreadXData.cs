/*
 * Holds what one run's tasks pass between them: chart, translation tables, department rules,
 * imported and manual accounts, flags, and two events for waiting. CreateInstance replaces the
 * static instance and GetInstance returns the last one created, so a run must create it before its
 * tasks are built. The list getters return copies, so callers iterate without holding the lock,
 * while the chart and the department rules are handed out by reference.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SELDAVIO.Model;
using SELDAVIO.Model.Konto;
using SELDAVIO.Model.Uebersetzung;

namespace SELDAVIO.Control {
    /// <summary>
    /// What the tasks of one run share. The tasks run on worker threads, so every list is read and
    /// written under a lock.
    /// </summary>
    internal class ThreadXData {
        private static ThreadXData _instance;
        private readonly object _sperre = new object();
        private readonly List<HaendlerKonto> _konten = new List<HaendlerKonto>();
        private readonly List<HaendlerKonto> _manuelleKonten = new List<HaendlerKonto>();
        /// <summary>
        /// Not readonly because SetKontenrahmen swaps in a whole new dictionary rather than filling
        /// this one.
        /// </summary>
        private Dictionary<string, string[]> _kontenrahmen = new Dictionary<string, string[]>();
        private readonly Dictionary<KontoTypen, Uebersetzungstabelle> _uebersetzungstabellen =
            new Dictionary<KontoTypen, Uebersetzungstabelle>();
        private DepartmentCase _departmentCase;

        /// <summary>Set once the manual accounts have been edited.</summary>
        public readonly ManualResetEvent AufManuelleKontenWarten = new ManualResetEvent(false);
        /// <summary>Set once the imported accounts have been processed.</summary>
        public readonly ManualResetEvent AufSusaStatWarten = new ManualResetEvent(false);

        public bool Offlinemodus { get; set; }
        public bool ImportdatenSichern { get; set; }
        public HaendlerKonto JahresergebnisKonto { get; set; }

        public static ThreadXData CreateInstance() {
            _instance = new ThreadXData();
            return _instance;
        }

        public static ThreadXData GetInstance() {
            return _instance;
        }

        public void SetDepartmentCase(DepartmentCase departmentCase) {
            lock (_sperre) _departmentCase = departmentCase;
        }

        public DepartmentCase GetDepartmentCase() {
            lock (_sperre) return _departmentCase;
        }

        /// <summary>
        /// Chart of accounts: manufacturer number to Bezeichnung, Case and Unterzeile.
        /// </summary>
        public void SetKontenrahmen(Dictionary<string, string[]> kontenrahmen) {
            lock (_sperre) _kontenrahmen = kontenrahmen;
        }

        /// <summary>
        /// Returns the shared dictionary itself; the lock covers only reading the reference, not
        /// the later lookups.
        /// </summary>
        public Dictionary<string, string[]> GetKontenrahmen() {
            lock (_sperre) return _kontenrahmen;
        }

        public void AddKonten(IEnumerable<HaendlerKonto> konten) {
            lock (_sperre) _konten.AddRange(konten);
        }

        /// <summary>
        /// Replaces the imported accounts with the processed ones.
        /// </summary>
        public void SetKonten(IEnumerable<HaendlerKonto> konten) {
            lock (_sperre) {
                _konten.Clear();
                _konten.AddRange(konten);
            }
        }

        public List<HaendlerKonto> GetKonten() {
            // ToList copies under the lock, so a later SetKonten cannot change a list that a
            // caller is iterating.
            lock (_sperre) return _konten.ToList();
        }

        public void SetManuelleKonten(IEnumerable<HaendlerKonto> konten) {
            lock (_sperre) {
                _manuelleKonten.Clear();
                _manuelleKonten.AddRange(konten);
            }
        }

        public List<HaendlerKonto> GetManuelleKonten() {
            lock (_sperre) return _manuelleKonten.ToList();
        }

        public void SetUebersetzungstabelle(KontoTypen kontoTyp, Uebersetzungstabelle tabelle) {
            // Indexer assignment, so a second table for the same type replaces the first.
            lock (_sperre) _uebersetzungstabellen[kontoTyp] = tabelle;
        }

        public Uebersetzungstabelle GetUebersetzungstabelle(KontoTypen kontoTyp) {
            // Throws KeyNotFoundException until SetUebersetzungstabelle has stored a table for
            // that type.
            lock (_sperre) return _uebersetzungstabellen[kontoTyp];
        }
    }
}
