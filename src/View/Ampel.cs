using System.ComponentModel;
using SELDAVIO.Model;

namespace SELDAVIO.View {
    /// <summary>
    /// Status light of one task; the main window binds to it and shows each change.
    /// </summary>
    public class Ampel : INotifyPropertyChanged {
        private Ampelstatus _status = Ampelstatus.Keine;
        private string _message = "";

        public event PropertyChangedEventHandler PropertyChanged;

        public Ampelstatus Status {
            get { return _status; }
            set { _status = value; Geaendert("Status"); }
        }

        public string Message {
            get { return _message; }
            set { _message = value; Geaendert("Message"); }
        }

        private void Geaendert(string eigenschaft) {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(eigenschaft));
        }
    }
}
