/*
 * Loads the manufacturer's chart of accounts, one HerstellerKonto per line, into a dictionary
 * keyed by account number, and writes it back line by line.
 */
using System.Collections.Generic;
using System.IO;

namespace SELDAVIO.Model.Uebersetzung
{
    internal class HerstellerKontenrahmen
    {
        private readonly Dictionary<string, HerstellerKonto> _kontenrahmen = new Dictionary<string, HerstellerKonto>();

        public HerstellerKontenrahmen(StreamReader sr)
        {
            while (!sr.EndOfStream)
            {
                var konto = new HerstellerKonto(sr.ReadLine());
                // Duplicate numbers get "X" appended until unique, so a second "4711" is stored as
                // "4711X".
                while (_kontenrahmen.ContainsKey(konto.Kontonummer))
                    konto.Kontonummer += "X";
                _kontenrahmen.Add(konto.Kontonummer, konto);
            }
        }

        public void Speichern(StreamWriter sw)
        {
            foreach (var haendlerKonto in _kontenrahmen.Values)
                sw.WriteLine(haendlerKonto);
        }

        public bool Contains(string kontonummer)
        {
            return _kontenrahmen.ContainsKey(kontonummer);
        }

        public HerstellerKonto Get(string kontonummer)
        {
            // Throws KeyNotFoundException for an unknown number; callers can test with Contains
            // first.
            return _kontenrahmen[kontonummer];
        }
    }
}
