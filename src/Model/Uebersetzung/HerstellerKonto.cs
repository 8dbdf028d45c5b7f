/*
 * Parses one semicolon-separated line of the manufacturer's chart into eleven fields and rebuilds
 * it in the same order in ToString, with type and rule written in their normalized form.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Linq;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Uebersetzung
{
    /// <summary>
    /// Repraesentiert ein Konto im Kontenrahmen des Herstellers.
    /// </summary>
    internal class HerstellerKonto : IKonto
    {
        public HerstellerKonto(String csv)
        {
            // The limit of eleven keeps any further semicolons inside Ebenen.
            var felder = csv.Split(new[] { ';' }, 11);
            try
            {
                Kontonummer = felder[0];
                Bezeichnung = felder[1];
                Kontoart = felder[2];
                KontoTyp = new KontoTyp(felder[3]);
                KontoRegel = new Regel(felder[4]);

                VerrechnungVon = felder[5];
                VerrechnungNach = felder[6];

                Konto3 = felder[7];
                Konto4 = felder[8];
                Konto5 = felder[9];
                Ebenen = felder[10];
            }
            // Typ und Regel sind neue Pflichtfelder der Kontenrahmentemplates
            catch (IndexOutOfRangeException)
            {
                // Fields read before the missing one are kept; a missing type defaults to S and a
                // missing rule to "0,0", while other missing text fields stay null.
                if (felder.Count() < 4)
                    KontoTyp = new KontoTyp("S");
                if (felder.Count() < 5)
                    KontoRegel = new Regel("0,0");
                    
            }
        }

        public override string ToString()
        {
            // String.Join writes null fields as empty, so a short input line comes back with all
            // eleven fields.
            return String.Join(";", new[] { Kontonummer, Bezeichnung, Kontoart, KontoTyp.ToString(), KontoRegel.ToString(), VerrechnungVon, VerrechnungNach, Konto3, Konto4, Konto5, Ebenen});
        }

        public string Kontonummer { get; set; }
        public string Bezeichnung { get; set; }
        public KontoTyp KontoTyp { get; set; }
        public string Kontoart { get; set; }
        public Regel KontoRegel { get; set; }
        public string VerrechnungVon { get; set; }
        public string VerrechnungNach { get; set; }
        public string Konto3 { get; set; }
        public string Konto4 { get; set; }
        public string Konto5 { get; set; }
        public string Ebenen { get; set; }
    }
}
