/*
 * Adds no columns, and LoadValues only passes the row on to IfcExternalReference.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcExternallyDefinedSymbol : IfcExternalReference, IfcDefinedSymbolSelect, ISelectClass
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
        
    }
}
