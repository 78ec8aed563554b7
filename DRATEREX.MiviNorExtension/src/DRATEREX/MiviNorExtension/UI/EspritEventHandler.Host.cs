/*
 * Builds the handler's converters and settings store, subscribes to the host application's
 * document and ribbon events, and tracks the active document's technology. EspritDocInitialize and
 * EspritDocUnInitialize pair up around a document, hooking and unhooking the technology provider's
 * OnModify. Dispose removes every subscription the constructor made, and does so only once.
 */
using System;
using System.IO;
using DRATEREX.LordeVel.Converter;
using DRATEREX.LordeVel.Converter.Gdml;
using DRATEREX.LordeVel.Converter.Settings;
using DRATEREX.MiviNorExtension.EspritAPI;
using DRATEREX.MiviNorExtension.FeedsAndSpeeds;

namespace DRATEREX.MiviNorExtension.UI
{
    // The half of the EspritEventHandler that joins it to the host: its classes, the host's events and their release.
    public partial class EspritEventHandler
    {
        public EspritEventHandler(Esprit.Application app)
        {
            EspritApplication = app;

            _etlBuilder = new EtlBuilder();
            _gdmlConverterFactory = new GdmlConverterFactory(new FaceMeshConverter());
            // Assembly settings are kept per user under the application data folder.
            _settingsRepository = new SettingsRepository(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DRATEREX", "MiviNor", "ToolAssemblySettings.xml"));
            _espritToolTypes = new EspritToolTypes();
            // The handler itself serves as the importer's callback for the document, its unit and
            // modify notifications.
            _feedsAndSpeedsImporter = new FeedsAndSpeedsImporter(this);

            app.AfterDocumentOpen += AfterDocumentOpen;
            app.AfterNewDocumentOpen += AfterNewDocumentOpen;
            app.AfterTemplateOpen += AfterTemplateOpen;
            app.BeforeDocumentClose += BeforeDocumentClose;
            app.Ribbon.ButtonClick += OnRibbonButtonClick;

            // A document already open when the handler is built is initialized at once, not
            // through the open events.
            if (app.Document != null)
            {
                EspritDocInitialize();
            }
        }

        Esprit.Document IFeedsAndSpeedsCallback.EspritDocument => EspritDocument;

        private void EspritDocInitialize()
        {
            _mainApplication = MainApplication.GetInstance();
            _currentTechnology = EspritDocument.ActiveTechnology;
            _techEditType = EspritDocument.ActiveTechnologyEditType;
            // The cached provider is reset before OnModify is hooked through UTechnoProvider; with
            // no active technology nothing is hooked.
            _uTechnoProvider = null;
            if (_currentTechnology != null)
            {
                UTechnoProvider.OnModify += OnModify;
            }
        }

        private void EspritDocUnInitialize()
        {
            // Only a provider that was created is unhooked, and the state is then cleared so the
            // next document starts empty.
            if (_uTechnoProvider != null)
            {
                _uTechnoProvider.OnModify -= OnModify;
            }

            _uTechnoProvider = null;
            _currentTechnology = null;
            _techEditType = default;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return at once, so events are never unsubscribed twice.
            if (_disposedValue)
            {
                return;
            }

            if (disposing)
            {
                EspritDocUnInitialize();
                EspritApplication.AfterDocumentOpen -= AfterDocumentOpen;
                EspritApplication.AfterNewDocumentOpen -= AfterNewDocumentOpen;
                EspritApplication.AfterTemplateOpen -= AfterTemplateOpen;
                EspritApplication.BeforeDocumentClose -= BeforeDocumentClose;
                EspritApplication.Ribbon.ButtonClick -= OnRibbonButtonClick;
                DisposeMainWindow();
            }

            _disposedValue = true;
        }
    }
}
