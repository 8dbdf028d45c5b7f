using System.Windows;
using SELDAVIO.Model;

namespace SELDAVIO {
    public partial class App {
        /// <summary>
        /// Reads the config before the main window opens; the first start writes it with its
        /// defaults.
        /// </summary>
        private void AppStartup(object sender, StartupEventArgs e) {
            Konfiguration.CreateInstance(Constants.ConfigDatei);
        }
    }
}
