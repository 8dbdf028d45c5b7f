/*
 * Holds the account list that XmlSerializer writes and reads, each HaendlerKonto as a Konto
 * element, plus an xsi:noNamespaceSchemaLocation attribute naming the schema.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SELDAVIO.Model.Konto
{
    public class Konten
    {
        [XmlAttribute(AttributeName = "noNamespaceSchemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string NoNamespaceSchemaLocation = "http://schemas.example/SELDAVIO.Konten.xsd";

        [XmlElement("Konto")]
        public List<HaendlerKonto> Kontenliste = new List<HaendlerKonto>();
    }
}
