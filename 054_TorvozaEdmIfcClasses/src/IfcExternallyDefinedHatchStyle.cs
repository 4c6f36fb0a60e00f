/*
 * Adds no columns, and LoadValues only passes the row on to IfcExternalReference.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcExternallyDefinedHatchStyle : IfcExternalReference, IfcFillStyleSelect, ISelectClass
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
        
    }
}
