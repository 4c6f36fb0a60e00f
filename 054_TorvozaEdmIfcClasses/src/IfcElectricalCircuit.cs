/*
 * Adds no columns, and LoadValues only passes the row on to IfcSystem for loading.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcElectricalCircuit : IfcSystem
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
        
    }
}
