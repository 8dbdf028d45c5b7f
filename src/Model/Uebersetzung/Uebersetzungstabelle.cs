/*
 * Loads translation entries, one Eintrag per line keyed by dealer account number, writes them
 * back, and maps a dealer account to a manufacturer account: the entry picks the manufacturer
 * number, which HerstellerKontenrahmen then resolves, so that property must be assigned before
 * translating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Uebersetzung
{
    /// <summary>
    /// Mapping Hersteller-Kontenrahmen &lt;-&gt; Kontonummern bei einem Haendler.
    /// 
    /// Eintraege enthalten die Kontonummer die der Haendler haben will
    /// fuer Hersteller- und Cube-Konten.
    /// </summary>
    internal class Uebersetzungstabelle
    {
        public HerstellerKontenrahmen HerstellerKontenrahmen { private get; set; }
        private readonly Dictionary<String, Eintrag> _uebersetzungstabelle = new Dictionary<String, Eintrag>();

        public Uebersetzungstabelle(StreamReader sr)
        {
            while (!sr.EndOfStream)
            {
                var eintrag = new Eintrag(sr.ReadLine());
                // Duplicate dealer numbers get "X" appended until unique, as in
                // HerstellerKontenrahmen.
                while (_uebersetzungstabelle.ContainsKey(eintrag.KontonummerHaendler))
                    eintrag.KontonummerHaendler += "X";
                _uebersetzungstabelle.Add(eintrag.KontonummerHaendler, eintrag);
            }
        }

        public void Speichern(StreamWriter sw)
        {
            foreach (var eintrag in _uebersetzungstabelle.Values)
                sw.WriteLine(eintrag);
        }

        public HerstellerKonto Uebersetzen(HaendlerKonto haendlerKonto, bool split)
        {
            return HerstellerKontenrahmen.Get(KontoUebersetzen(haendlerKonto, split));
        }

        internal String KontoUebersetzen(HaendlerKonto haendlerKonto, bool split)
        {
            // An unknown dealer number throws KeyNotFoundException; a known one with an empty
            // selected column throws KontoNichtZugeordnetException.
            return _uebersetzungstabelle[haendlerKonto.Kontonummer].Uebersetzen(haendlerKonto, split);
        }
    }
}
