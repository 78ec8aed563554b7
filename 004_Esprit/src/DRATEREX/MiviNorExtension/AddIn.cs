using DRATEREX.MiviNorExtension.UI;

namespace DRATEREX.MiviNorExtension
{
    /// <summary>
    /// The entry class that ESPRIT calls when it loads and unloads the add-in.
    /// </summary>
    public class AddIn
    {
        private MainApplication _mainApplication;

        public void OnConnection(Esprit.Application application)
        {
            _mainApplication = new MainApplication(application);
        }

        public void OnDisconnection()
        {
            _mainApplication?.Dispose();
            _mainApplication = null;
        }
    }
}
