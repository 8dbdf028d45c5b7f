/*
 * Parses an indent rule of the form "markeRegel:markeDefault,betriebRegel:betriebDefault" and
 * writes it back in that full form.
 */
using System;
using System.Linq;

namespace SELDAVIO.Model.Uebersetzung
{
    /// <summary>
    /// Behandlung des Kontoeinrueckfelds in Bilanzen.
    /// </summary>
    internal class Regel
    {
        internal static String Hauptmarke = "1";
        internal static String Hauptbetrieb = "01";
        
        private readonly String _markeDefault;
        private readonly String _betriebDefault = Hauptbetrieb;
        private readonly String _markeRegel = "0";
        private readonly String _betriebRegel = "0";

        public Regel(String regel)
        {
            // An empty rule keeps both rule parts at "0" and takes the current static Hauptmarke
            // and Hauptbetrieb as defaults.
            if (regel == "")
            {
                _markeDefault = Hauptmarke;
                _betriebDefault = Hauptbetrieb;
                return;
            }

            var regeln = regel.Split(',');
            var defaultMarke = regeln[0].Split(':');
            _markeRegel = defaultMarke[0]!="" ? defaultMarke[0] : "0";
            // Missing parts fall back: "2:3" gives marke rule 2 and default 3, while the betrieb
            // parts stay "0" and Hauptbetrieb; "0,0" gives "0:1,0:01" with the initial statics.
            _markeDefault = (defaultMarke.Count() > 1) ? defaultMarke[1] : Hauptmarke;

            if (regeln.Count() <= 1) return;

            var defaultBetrieb = regeln[1].Split(':');
            _betriebRegel = defaultBetrieb[0]!="" ? defaultBetrieb[0] : "0";
            _betriebDefault = (defaultBetrieb.Count() > 1) ? defaultBetrieb[1] : Hauptbetrieb;
        }

        public override string ToString()
        {
            return String.Format("{0}:{1},{2}:{3}", _markeRegel, _markeDefault, _betriebRegel, _betriebDefault);
        }
    }
}
