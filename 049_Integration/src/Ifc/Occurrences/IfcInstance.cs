/*
 * Wraps an IFC object definition as an external occurrence, taking all behaviour from
 * IfcExternalObject.
 */
using Ifc.Base.IfcClasses;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Ifc.Model;
using Integration.Concepts.ExternalDataSources.Occurrences;

namespace Integration.Ifc.Occurrences
{
	public class IfcInstance : IfcExternalObject, IExternalOccurrence
	{
		public IfcInstance(IfcObjectDefinition ifcObject) : base(ifcObject)
		{
		}
	}
}
