/*
 * An IFC object wrapped as an external occurrence, with no behaviour beyond the base wrapper.
 */
using Integration.Concepts.ExternalDataSources.Occurrences;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Model
{
    public class IfcInstance : IfcExternalObject, IExternalOccurrence
    {
        public IfcInstance(IfcObjectDefinition ifcObject)
            : base(ifcObject)
        {
        }
    }
}
