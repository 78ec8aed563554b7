// Stand-in for the ESPRIT API: the application that loads the add-in, with its document, configuration, event window, ribbon and document events.
using System;

namespace Esprit
{
    public class Application
    {
        public Document Document { get; private set; }
        public Configuration Configuration { get; } = new Configuration();
        public EventWindow EventWindow { get; } = new EventWindow();
        public ESPRIT.NetApi.Ribbon.IRibbon Ribbon { get; } = new ESPRIT.NetApi.Ribbon.Ribbon("Tab.Tooling", "ContextTab.CreateTechPage");
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
        public int Lcid { get; set; } = 1033;

        public event Action<string> AfterDocumentOpen;
        public event Action AfterNewDocumentOpen;
        public event Action<string> AfterTemplateOpen;
        public event Action BeforeDocumentClose;

        public void OpenDocument(Document document, string fileName)
        {
            Document = document;
            AfterDocumentOpen?.Invoke(fileName);
        }

        public void NewDocument(Document document)
        {
            Document = document;
            AfterNewDocumentOpen?.Invoke();
        }

        public void OpenTemplate(Document document, string fileName)
        {
            Document = document;
            AfterTemplateOpen?.Invoke(fileName);
        }

        public void CloseDocument()
        {
            BeforeDocumentClose?.Invoke();
            Document = null;
        }
    }
}
