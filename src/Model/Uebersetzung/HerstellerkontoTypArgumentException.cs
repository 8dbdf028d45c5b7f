/*
 * Carries a manufacturer account number as an ArgumentException message, prefixed by the dealer
 * account's DebugInfo and " => " when a dealer account is given.
 */
using System;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Uebersetzung
{
    internal class HerstellerkontoTypArgumentException : ArgumentException
    {
        public HerstellerkontoTypArgumentException(HaendlerKonto haendlerKonto, String herstellerKontonummer) : base(haendlerKonto.DebugInfo() + " => " + herstellerKontonummer)
        {
        }
        public HerstellerkontoTypArgumentException(String herstellerKontonummer) : base(herstellerKontonummer)
        {
        }
    }
}
