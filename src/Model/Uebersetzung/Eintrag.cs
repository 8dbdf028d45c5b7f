/*
 * Holds one line of the translation table: a dealer account number followed by four manufacturer
 * account numbers, chosen by whether the dealer account is a Stat account and whether split
 * numbers are wanted.
 */
using System;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Uebersetzung
{
    internal class Eintrag
    {
        private readonly string _ktnrHerstellerSusa = "";
        private readonly string _ktnrHerstellerSusaSplit = "";
        private readonly string _ktnrHerstellerStat = "";
        private readonly string _ktnrHerstellerStatSplit = "";
        public string KontonummerHaendler;

        public Eintrag(String csv)
        {
            var felder = csv.Split(';');
            // The catch stops the assignments at the first missing field, so every later field
            // keeps its empty default.
            try
            {
                KontonummerHaendler = felder[0];
                _ktnrHerstellerSusa = felder[1];
                _ktnrHerstellerSusaSplit = felder[2];
                _ktnrHerstellerStat = felder[3];
                _ktnrHerstellerStatSplit = felder[4];
            }
            catch (IndexOutOfRangeException)
            {
            }
        }

        public override string ToString()
        {
            return String.Join(";", new[] { KontonummerHaendler,
                                            _ktnrHerstellerSusa, _ktnrHerstellerSusaSplit,
                                            _ktnrHerstellerStat, _ktnrHerstellerStatSplit});
        }

        /// <summary>
        /// An empty selected number means the account has no mapping and raises
        /// KontoNichtZugeordnetException with the account's DebugInfo.
        /// </summary>
        public string Uebersetzen(HaendlerKonto haendlerKonto, bool split)
        {
            var hKontonummer = KontoUebersetzen(haendlerKonto, split);
            if (hKontonummer == "")
                throw new KontoNichtZugeordnetException(haendlerKonto);

            return hKontonummer;
        }

        private string KontoUebersetzen(HaendlerKonto haendlerKonto, bool split)
        {
            // Only Stat accounts use the Stat columns; every other type, ManStat and Debug
            // included, uses the SuSa columns.
            if (haendlerKonto.KontoTyp == KontoTypen.Stat)
                return split ? _ktnrHerstellerStatSplit : _ktnrHerstellerStat;

            return split ? _ktnrHerstellerSusaSplit : _ktnrHerstellerSusa;
        }

        public void Debug(bool susaKonto, bool splitKontenVerwenden)
        {
            // Checks only the SuSa number, and only when a SuSa account is asked for.
            if (susaKonto)
            {
                if (_ktnrHerstellerSusa == "") throw new KontoNichtZugeordnetException(KontonummerHaendler);
            }
        }
    }
}
