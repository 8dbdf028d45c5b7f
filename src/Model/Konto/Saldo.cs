/*
 * Holds one period's Soll and Haben amounts for XML and CSV use; besides the Periode, Soll and
 * Haben attributes it also reads the name and wert attributes, which feed Periode and Soll.
 */
using System;
using System.Xml.Serialization;

namespace SELDAVIO.Model.Konto
{
    public class Saldo
    {
        [XmlAttribute("Periode")]
        public string Periode;

        [XmlAttribute("Soll")]
        public decimal Soll;
        
        // Haben-Saldo...
        [XmlAttribute("Haben")]
        public decimal Haben;

        // ReSharper disable once UnusedMember.Global
        // fuer das XML-Format verwendet
        [XmlAttribute("name")]
        public string Name
        {
            // Returns null so that XmlSerializer never writes this attribute; it is only read.
            get { return null; }
            set { Periode = value; }
        }

        // ReSharper disable once UnusedMember.Global
        // fuer das XML-Format verwendet
        [XmlAttribute("wert")]
        public string Wert
        {
            get { return null; }
            set
            {
                // Parsed with the import number format, while Haben is left untouched.
                Soll = decimal.Parse(value, Constants.ZahlenformatImport);
            }
        }

        [XmlIgnore]
        public string SaldoCsv
        {
            get { return Periode + ";" + Soll + ";" + Haben + Environment.NewLine; }
        }

        [XmlIgnore]
        public decimal Summe
        {
            get { return Soll + Haben; }
        }
    }


}
