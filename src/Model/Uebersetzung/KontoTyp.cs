/*
 * Parses the type field of a manufacturer account: the first letter gives the type, a "-" anywhere
 * makes the factor -1, an "A" sets the alternative flag, and type V also carries a two-letter
 * booking. Equals compares types loosely, and ToString writes the normalized text.
 */
using System;
using SELDAVIO.Model.Konto;
using System.Linq;

namespace SELDAVIO.Model.Uebersetzung
{
    /// <summary>
    /// Kontotypen des Kontenrahmens.
    /// </summary>
    internal class KontoTyp
    {
        private enum Typ { S, Q, M, V, D }
        private enum Buchung { HH, HS, SH, SS }

        private readonly bool _negativ = false;
        private readonly bool _alternativ = false;
        private readonly Typ _kontoTyp = Typ.S;
        private readonly Buchung _buchung = Buchung.SH;

        public KontoTyp(String typ)
        {
            // An empty field keeps the defaults: type S, booking SH, not negative.
            if (typ.Length <= 0)
                return;

            _kontoTyp = TryParseKontoTyp(typ.Substring(0, 1));
            _negativ = typ.Contains('-');
            _alternativ = typ.Contains('A');

            if (_kontoTyp != Typ.V) return;
            // Later checks win, so "VHHSS" ends as SS; with no pair found the booking stays SH.
            if (typ.Contains("HH")) _buchung = Buchung.HH;
            if (typ.Contains("HS")) _buchung = Buchung.HS;
            if (typ.Contains("SH")) _buchung = Buchung.SH;
            if (typ.Contains("SS")) _buchung = Buchung.SS;

        }

        private static Typ TryParseKontoTyp(String typ)
        {
            try
            {
                return (Typ)Enum.Parse(typeof(Typ), typ);
            }
            catch (Exception)
            {
                // An unknown first letter falls back to S.
                return Typ.S;
            }
        }

        public decimal Faktor
        {
            get { return _negativ ? -1 : 1; }
        }

        public override bool Equals(object obj)
        {
            var kto = obj as KontoTyp;
            if (null != kto)
            {
                return EqualsTyp(kto._kontoTyp);
            }

            if (obj is Typ)
            {
                return EqualsTyp((Typ)obj);
            }

            var s = obj as String;
            if (null != s)
            {
                try
                {
                    // Strings compare by their first letter only; an empty string or an unknown
                    // letter gives false instead of falling back to S.
                    return EqualsTyp((Typ)Enum.Parse(typeof(Typ), s.Substring(0, 1)));
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        private bool EqualsTyp(Typ typ)
        {
            // Two types match when equal, when either is D, or when one is S and the other V; so D
            // matches every type.
            return (typ == _kontoTyp)
                    || ((typ == Typ.D) || (_kontoTyp == Typ.D))
                    || (typ == Typ.V && _kontoTyp == Typ.S) || ((typ == Typ.S) && (_kontoTyp == Typ.V));
        }

        public override string ToString()
        {
            // Example: "V-SH" gives "VSH-", and "SA-" gives "SA-".
            return String.Concat(new[] { _kontoTyp.ToString(), _alternativ ? "A" : "",
                            (_kontoTyp == Typ.V) ? _buchung.ToString() : "",
                            _negativ ? "-" : "" });
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }
}
