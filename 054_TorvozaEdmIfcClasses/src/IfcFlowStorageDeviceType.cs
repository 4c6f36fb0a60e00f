/*
 * Abstract type that adds no columns, and LoadValues only passes the row on to
 * IfcDistributionFlowElementType.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    #warning class is abstract
    public abstract class IfcFlowStorageDeviceType : IfcDistributionFlowElementType
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
        
    }
}
