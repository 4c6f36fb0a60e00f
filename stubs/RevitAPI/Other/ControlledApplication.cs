// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): the host
// application as seen by an external application at start-up, with its document events.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices {
    public class ControlledApplication {
        public ControlledApplication(Application application) { Application = application; }

        internal Application Application { get; private set; }
        public LanguageType Language { get { return Application.Language; } }
        public string VersionName { get { return Application.VersionName; } }
        public string VersionBuild { get { return Application.VersionBuild; } }
        public ProductType Product { get { return Application.Product; } }

        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing;
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral;
        public event EventHandler<DocumentSynchronizedWithCentralEventArgs> DocumentSynchronizedWithCentral;

        // The host's side: the stand-in's user (a test or example playing Revit) raises these.
        public void RaiseDocumentOpened(Document document) { DocumentOpened?.Invoke(Application, new DocumentOpenedEventArgs(document)); }
        public void RaiseDocumentClosing(Document document) { DocumentClosing?.Invoke(Application, new DocumentClosingEventArgs(document)); }
        public void RaiseFailuresProcessing(FailuresAccessor failures) { FailuresProcessing?.Invoke(Application, new FailuresProcessingEventArgs(failures)); }
    }
}
