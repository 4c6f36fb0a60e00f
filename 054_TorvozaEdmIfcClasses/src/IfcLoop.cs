/*
 * Adds no columns, and LoadValues only passes the row on to IfcTopologicalRepresentationItem.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcLoop : IfcTopologicalRepresentationItem
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
        
    }
}
