/*
 * Reports a missing manufacturer account number, prefixed by the dealer account's DebugInfo and "
 * => " when given; handlers for NullReferenceException also catch it.
 */
using System;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Uebersetzung
{
    internal class HerstellerkontoNichtVorhandenException : NullReferenceException
    {
        public HerstellerkontoNichtVorhandenException(HaendlerKonto haendlerKonto, String herstellerKontonummer) : base(haendlerKonto.DebugInfo() + " => " + herstellerKontonummer)
        {
        }
        public HerstellerkontoNichtVorhandenException(String herstellerKontonummer) : base(herstellerKontonummer)
        {
        }
    }
}
