using System;
using System.IO;

namespace SELDAVIO.Control {
    /// <summary>
    /// Info goes to a log file beside the config file, Progress to the run's info.log.
    /// </summary>
    internal static class Logger {
        private static readonly object Sperre = new object();

        public static string ConfigDatei { get; set; }

        public static string ExportLog { get; set; }

        public static bool DateiExistiert {
            get { return File.Exists(ConfigDatei); }
        }

        public static void Info(string text) {
            Anhaengen(Path.ChangeExtension(ConfigDatei, ".log"), text);
        }

        public static void Progress(string text) {
            Anhaengen(ExportLog, text);
        }

        private static void Anhaengen(string datei, string text) {
            lock (Sperre) File.AppendAllText(datei, text + Environment.NewLine);
        }
    }
}
