/*
 * Raised by Eintrag when a dealer account has no manufacturer number; its message is the account's
 * DebugInfo or number.
 */
using System;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Uebersetzung
{
    internal class KontoNichtZugeordnetException : NullReferenceException
    {
        public KontoNichtZugeordnetException(HaendlerKonto haendlerKonto) : base(haendlerKonto.DebugInfo())
        {
        }
        public KontoNichtZugeordnetException(String haendlerKontonummer) : base(haendlerKontonummer)
        {
        }
    }
}
