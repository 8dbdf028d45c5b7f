/*
 * Carries a dealer account's DebugInfo or bare number as message; it derives from
 * NullReferenceException, so handlers for that type catch it.
 */
using System;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Uebersetzung
{
    internal class UebersetzungNichtVorhandenException : NullReferenceException
    {
        public UebersetzungNichtVorhandenException(HaendlerKonto haendlerKonto) : base(haendlerKonto.DebugInfo())
        {
        }
        public UebersetzungNichtVorhandenException(String haendlerKontonummer) : base(haendlerKontonummer)
        {
        }
    }
}
