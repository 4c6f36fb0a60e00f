/*
 * Supplies command data from a Revit updater call, reading the document from the UpdaterData on
 * each access.
 */
using System;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitUpdateCommandData : IRevitCommandData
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
                // A null document raises an ApplicationException instead of being returned.
                return doc ?? throw new ApplicationException("The current document is NULL. The issue will be reported.");
            }
        }
    }
}
