/*
 * Provides the document from Revit updater data as IRevitCommandData. It calls GetDocument on
 * every access and throws an InvalidOperationException instead of returning null.
 */
using Autodesk.Revit.DB;
using System;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal sealed class RevitUpdateCommandData : IRevitCommandData
    {
        private readonly UpdaterData updaterData;

        public RevitUpdateCommandData(UpdaterData updaterData)
        {
            this.updaterData = updaterData;
        }

        public Document Document
        {
            get
            {
                var doc = updaterData.GetDocument();
                if (doc == null)
                    throw new InvalidOperationException("The current document is NULL. The issue will be reported.");

                return doc;
            }
        }
    }
}
