/*
 * Adds no columns of its own, and LoadValues only passes the row on to IfcPreDefinedColour.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDraughtingPreDefinedColour : IfcPreDefinedColour
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
        
    }
}
