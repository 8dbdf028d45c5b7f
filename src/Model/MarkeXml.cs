/*
 * Maps a Marke XML element, reading its von and nach attributes into two strings.
 */
using System.Xml.Serialization;
namespace SELDAVIO.Model
{
    [XmlRoot("Marke")]
    public class MarkeXml
    {
        [XmlAttribute("von")]
        public string Von;
        [XmlAttribute("nach")]
        public string Nach;
    }
}
