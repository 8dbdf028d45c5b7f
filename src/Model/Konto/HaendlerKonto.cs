using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using SELDAVIO.Model.Mandant;

namespace SELDAVIO.Model.Konto
{
    /// <summary>
    /// Dealer account; it may gather sub-accounts and period balances, whose amounts add into its
    /// own.
    /// </summary>
    [XmlRoot("Konto")]
    public class HaendlerKonto : IKonto
    {
        #region Properties
        /// <summary>
        /// Older attribute name, read only; returning null keeps it out of saved XML.
        /// </summary>
        [XmlAttribute("kontonummer")]
        public string KontonummerAlt
        {
            get { return null; }
            set { Kontonummer = value; }
        }

        [XmlAttribute("Konto_Nr")]
        public string Kontonummer { get; set; }

        [XmlIgnore]
        public string KontonummerFormatiert
        {
            get { return Mandant.KontonummerFormatieren(this); }
        }

        [XmlAttribute("Konto_Bezeichnung")]
        public string Bezeichnung { get; set; }

        [XmlAttribute("Konto_Typ")]
        public KontoTypen KontoTyp { get; set; }

        /// <summary>
        /// Zuordnungsfaktor aus den Importdaten
        /// </summary>
        [XmlIgnore]
        public string DepartmentImport { get; set; }

        [XmlAttribute("Konto_Marke")]
        public string Marke { get; set; }

        [XmlAttribute("Konto_Betrieb")]
        public string Betrieb { get; set; }

        /// <summary>
        /// Zugeordnete Category
        /// Speicherung in einer Spalte
        /// </summary>
        [XmlAttribute("Ebene1")]
        public string Ebene1 { get; set; }

        [XmlAttribute("Konto_Case")]
        public string Case { get; set; }

        /// <summary>
        /// Faktor fuer Soll/Haben-Konten:
        /// 1 fuer positive Faktoren, -1 fuer negative Faktoren.
        /// </summary>
        [XmlIgnore]
        public decimal Faktor
        {
            // Any "-" anywhere in Case flips the sign of both Soll and Haben.
            get { return (null != Case && Case.Contains("-")) ? -1 : 1; }
        }

        /// <summary>
        /// Saldo im Lastschriftsaldo
        /// </summary>
        [XmlIgnore]
        public decimal Soll
        {
            get
            {
                // Manually entered statistics take the saved value for the current period and
                // ignore the factor and sub-accounts.
                if (KontoTyp == KontoTypen.ManStat)
                    return SaldoVon(AktuellePeriode.ToString());
                // Sub-account Soll already carries that account's own factor, so factors multiply
                // along the tree.
                return Math.Round(Faktor * (_soll + ZugeordneteKonten.Sum(kto => kto.Soll) + ZugeordneteSaldi.Sum(saldo => saldo.Soll)), 2);
            }
            set { _soll = value; }
        }

        private decimal _soll;

        /// <summary>
        /// The own amount, without factor, sub-accounts and balances, which the XML holds under
        /// Soll; sub-accounts and balances are saved beside it.
        /// </summary>
        [XmlAttribute("Soll")]
        public decimal SollEigen
        {
            get { return _soll; }
            set { _soll = value; }
        }

        /// <summary>
        /// Saldo im Gutschriftsaldo
        /// </summary>
        [XmlIgnore]
        public decimal Haben
        {
            get
            {
                // Manual statistics keep their value in Soll only.
                if (KontoTyp == KontoTypen.ManStat)
                    return 0;
                return Math.Round(Faktor * (_haben + ZugeordneteKonten.Sum(kto => kto.Haben) + ZugeordneteSaldi.Sum(saldo => saldo.Haben)), 2);
            }
            set { _haben = value; }
        }

        private decimal _haben;

        /// <summary>
        /// The own amount in Haben, saved as SollEigen is.
        /// </summary>
        [XmlAttribute("Haben")]
        public decimal HabenEigen
        {
            get { return _haben; }
            set { _haben = value; }
        }

        /// <summary>
        /// Bestimmung der Position eines Kontos. Position ist positiv, Negativ ist auf der anderen Bilanzseite. Saldo == 0 ist neutral
        /// </summary>
        [XmlIgnore]
        public decimal Summe
        {
            // Debug accounts always count as zero in sums.
            get { return (KontoTyp == KontoTypen.Debug) ? 0 : Soll + Haben; }
        }

        [XmlIgnore]
        public decimal SummeOhneFaktor
        {
            // Adds raw amounts without any factor, down the whole tree.
            get { return (KontoTyp == KontoTypen.ManStat) ? 0 : Math.Round(_soll + _haben + ZugeordneteKonten.Sum(kto => kto.SummeOhneFaktor) + ZugeordneteSaldi.Sum(saldo => saldo.Soll + saldo.Haben), 2); }
        }

        [XmlElement("periode")]
        public List<Saldo> Periode;

        [XmlElement("Konto")]
        public List<HaendlerKonto> ZugeordneteKonten = new List<HaendlerKonto>();

        [XmlElement("Saldo")]
        public List<Saldo> ZugeordneteSaldi = new List<Saldo>();
        #endregion

        private static int _markeLength = 1;
        private static int _betriebLength = 2;

        /// <summary>
        /// The parameterless constructor is used by the XML serializer, so read accounts start as
        /// ManStat until Konto_Typ is set.
        /// </summary>
        public HaendlerKonto()
            : this(KontoTypen.ManStat)
        { }

        public HaendlerKonto(KontoTypen typ)
        {
            KontoTyp = typ;
            // Debug accounts get all-zero brand and branch of the fixed lengths.
            if (typ == KontoTypen.Debug) {
                Marke = new string('0', _markeLength);
                Betrieb = new string('0', _betriebLength);
            }
        }

        public static HaendlerKonto ManStatNeu(string kontonummer)
        {
            var kto = new HaendlerKonto(KontoTypen.ManStat) { DepartmentImport = "000", Kontonummer = kontonummer };
            return kto;
        }

        public override string ToString()
        {
            return KontoTyp == KontoTypen.ManStat ? Marke + Betrieb + Kontonummer : Marke + "-" + Betrieb + "-" + Kontonummer;
        }

        /// <summary>
        /// Ordnet Konto einem anderen zu. Alle zugeordneten Konten werden im 
        /// Datenadapter so exportiert, als waeren sie Bestandteil des 
        /// jeweiligen zugeordneten.
        /// </summary>
        /// <param name="kto">zusaetzlich einzuordnendes Konto</param>
        public bool KontoZuordnen(HaendlerKonto kto)
        {
            // A Debug account takes sub-accounts of any type; all other accounts only of their own
            // type.
            if (KontoTyp != KontoTypen.Debug) {
                if (KontoTyp != kto.KontoTyp)
                    return false;
            }
            ZugeordneteKonten.Add(kto);
            // Kept sorted by number so the CSV rows come out in a stable order.
            ZugeordneteKonten.Sort((k1, k2) => string.Compare(k1.Kontonummer, k2.Kontonummer, StringComparison.Ordinal));

            return true;
        }

        /// <summary>
        /// Ordnet Saldo dem Konto zu.
        /// </summary>
        /// <param name="periode"></param>
        /// <param name="soll"></param>
        /// <param name="haben"></param>
        public void SaldoZuordnen(string periode, decimal soll, decimal haben)
        {
            ZugeordneteSaldi.Add(new Saldo { Periode = periode, Soll = soll, Haben = haben });
            // Sorted by period; the last entry is then the newest, which SaldoAusVormonat relies
            // on.
            ZugeordneteSaldi.Sort((s1, s2) => string.Compare(s1.Periode, s2.Periode, StringComparison.Ordinal));
        }


        [XmlIgnore]
        public List<string> KontoCsv
        {
            get
            {
                // A parent writes each row of its non-zero sub-accounts, prefixed with its own
                // number and name; with no non-zero sub-account it writes no row.
                if (ZugeordneteKonten.Count > 0)
                {
                    // The leading apostrophe keeps spreadsheets from reading the number as a
                    // figure.
                    var csv = "'" + KontonummerFormatiert + ";" + Bezeichnung + ";" ;
                        return ZugeordneteKonten.FindAll(kto => kto.Summe != 0).SelectMany(kto => kto.KontoCsv.Select(zeile => csv + zeile)).ToList();
                }
                // ManStat rows put the name in the second column and the formatted number first;
                // other rows use the raw number and the account kind.
                if (KontoTyp == KontoTypen.ManStat)
                    return new List<string> { String.Format("'{0};{8};;{1}{2};;'{3};'{4};{5:0.00};{6:0.00};{7:0.00}",
                                      KontonummerFormatiert, KontoTypKuerzel(KontoTyp), Minus, Marke, Betrieb, Soll, Haben, Summe, Bezeichnung) };
                else
                    return new List<string> { String.Format("'{0};{1}{2};{8};'{3};'{4};{5:0.00};{6:0.00};{7:0.00}",
                                      Kontonummer, KontoTypKuerzel(KontoTyp), Minus, Marke, Betrieb, Soll, Haben, Summe, Kontoart) };

            }
        }

        private string Minus
        {
            get { return (Faktor < 0) ? "-" : ""; }
        }

        private string KontoTypKuerzel(KontoTypen kontoTyp)
        {
            switch (kontoTyp)
            {
                case KontoTypen.SuSa:
                    return "A";
                case KontoTypen.Stat:
                    return "Q";
                case KontoTypen.ManStat:
                    return "M";
                case KontoTypen.Debug:
                    return "D";
                default:
                    return "?";
            }
        }
        /// <summary>
        /// Ermitteln der Position des Kontos als Text zum Debuggen
        /// </summary>
        /// <returns></returns>
        public string DebugInfo()
        {
            return String.Format("{0} (Typ: {1}, Summe: {2}, Anzahl Perioden: {3})", Kontonummer, KontoTyp.ToString(), Summe,  ZugeordneteSaldi.Count);
        }

        #region Eigenschaften the Saldenliste

        /// <summary>
        /// Abfrage eines Soll-Saldos zu einer bestimmten Periode
        /// </summary>
        /// <param name="periode">Zu suchende Periode als String</param>
        /// <returns>Gefundener Saldo im Soll, 0 falls nicht gefunden</returns>
        private decimal SaldoVon(string periode)
        {
            var saldo = SaldoSuchen(periode);
            return null != saldo ? saldo.Soll : 0;
        }

        /// <summary>
        /// Sucht nach einem Saldo in der ZugeordneteSaldi-Liste
        /// </summary>
        /// <param name="periode">Suchkriterium Periode</param>
        /// <returns>gefundener Saldo oder null</returns>
        private Saldo SaldoSuchen(string periode)
        {
            // Only the first match counts when a period occurs twice.
            var gefunden = ZugeordneteSaldi.Where(saldo => saldo.Periode.Equals(periode)).ToList();
            return (gefunden.Count > 0) ? gefunden.First() : null;
        }

        [XmlIgnore]
        public string Saldo
        {
            get
            {
                var saldo = SaldoSuchen(AktuellePeriode.ToString());
                return null == saldo ? decimal.Zero.ToString(Constants.Zahlenformat) : saldo.Soll.ToString(Constants.Zahlenformat);
            }
            // Changes the existing balance of the current period, or adds one with Haben zero.
            set
            {
                var saldo = SaldoSuchen(AktuellePeriode.ToString());
                if (null != saldo) saldo.Soll = Decimal.Parse(value, Constants.Zahlenformat);
                else SaldoZuordnen(AktuellePeriode.ToString(), Decimal.Parse(value, Constants.Zahlenformat), decimal.Zero);
            }
        }

        [XmlIgnore]
        public string Vormonat1
        {
            get
            {
                return SaldoVon(AktuellePeriode.Vormonat(1)).ToString(Constants.Zahlenformat);
            }
        }
        [XmlIgnore]
        public string Vormonat2
        {
            get
            {
                return SaldoVon(AktuellePeriode.Vormonat(2)).ToString(Constants.Zahlenformat);
            }
        }
        [XmlIgnore]
        public string Vormonat3
        {
            get
            {
                return SaldoVon(AktuellePeriode.Vormonat(3)).ToString(Constants.Zahlenformat);
            }
        }
        [XmlIgnore]
        public string Vormonat4
        {
            get
            {
                return SaldoVon(AktuellePeriode.Vormonat(4)).ToString(Constants.Zahlenformat);
            }
        }
        [XmlIgnore]
        public string Vormonat5
        {
            get
            {
                return SaldoVon(AktuellePeriode.Vormonat(5)).ToString(Constants.Zahlenformat);
            }
        }

        #region Saldenermittlung

        /// <summary>
        /// Gesamtbewegung im Monat wird aufgrund der suchenden Periode bestimmt
        /// </summary>
        /// <param name="monatAbJahresbeginn">Aufgrund des Aktuellen Monats wird die Periode im Format YYYYMM zusammengesetzt und zur weiteren Suche benutzt</param>
        /// <returns>Gesamtbewegung im Monat</returns>
        public decimal Monatssumme(int monatAbJahresbeginn)
        {
            // Counted from the fiscal start of the current period; 1 is the first month.
            var periode = AktuellePeriode.MonatDesJahres(monatAbJahresbeginn);
            return Monatssumme(periode);
        }

        /// <summary>
        /// Bestimmung des Summensaldo eines Kontos im jeweiligen Monat.
        /// </summary>
        /// <param name="periode">Zu bestimmende Periode</param>
        /// <returns>Tatsaechlicher Saldo aus den vorgelegten/uebergebenen Saldo-Tabellen</returns>
        private decimal Monatssumme(string periode)
        {
            // Own balances win; sub-accounts are summed only when the account has none.
            if (ZugeordneteSaldi.Count > 0)
            {
                return ZugeordneteSaldi.Sum(s => (s.Periode.Equals(periode)) ? s.Summe : 0);
            }

            return ZugeordneteKonten.Count > 0 ? ZugeordneteKonten.Sum(k => k.Monatssumme(periode)) : 0;
        }

        public decimal Eroeffnungsbilanz
        {
            get
            {
                if (ZugeordneteSaldi.Count > 0)
                {
                    // Opening balance is everything booked before the fiscal start, e.g. all
                    // periods before "202004".
                    return ZugeordneteSaldi.Sum(s => string.Compare(s.Periode, AktuellePeriode.Jahresbeginn.ToString(), StringComparison.Ordinal) < 0 ? s.Summe : 0);
                }

                return ZugeordneteKonten.Count > 0 ? ZugeordneteKonten.Sum(k => k.Eroeffnungsbilanz) : 0;
            }
        }

        public decimal SummeAktuellePeriode
        {
            get { return Monatssumme(AktuellePeriode.ToString()); }
        }

        #endregion Ermittlung des Summensaldo
        #endregion Eigenschaften the Saldenliste

        public string Kontoart { get; set; }

        internal static IMandant Mandant
        {
            get { return _mandant; }
            set { _mandant = value; }
        }

        private static IMandant _mandant = new Csv();

        /// <summary>
        /// Shared by all accounts; every period-based property reads it, so set it before using
        /// balances.
        /// </summary>
        public static Periode AktuellePeriode = new Periode("200001");

        /// <summary>
        /// Carries the newest earlier balance forward when the current period has none; "0" if
        /// there is no earlier balance.
        /// </summary>
        internal void SaldoAusVormonat()
        {
            if (null != SaldoSuchen(AktuellePeriode.ToString()))
                return;

            // Sorting puts the newest at the end; balances of later periods are passed over.
            var vormonat = ZugeordneteSaldi.LastOrDefault(saldo => string.Compare(saldo.Periode, AktuellePeriode.ToString(), StringComparison.Ordinal) < 0);
            Saldo = (vormonat == null) ? "0" : vormonat.Soll.ToString(Constants.Zahlenformat);
        }

        /// <summary>
        /// Manueller Eintrag eines Saldos nach automatischer Verwertung des letzten Wertes aus den Vormonaten.
        /// </summary>
        /// <param name="sender"></param>
        public void SaldoAusAuswahl(object sender)
        {
            // Sender must be a TextBox; the text is parsed with the app number format and throws
            // if it does not parse.
            Saldo = ((TextBox)sender).Text;
        }
    }
}
