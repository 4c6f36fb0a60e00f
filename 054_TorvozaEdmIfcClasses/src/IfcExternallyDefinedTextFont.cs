/*
 * Adds no columns, and LoadValues only passes the row on to IfcExternalReference.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcExternallyDefinedTextFont : IfcExternalReference, IfcTextFontSelect, ISelectClass
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
        
    }
}
