/*
 * Adds to IfcControl one RequestID value, stored as a string in the inherited Attributes map and
 * read back as IfcIdentifier.
 */
using System.Runtime.Serialization;

namespace Ifc.Base.IfcClasses
{
	[DataContract()] // Interface: IfcControl
	public partial class IfcActionRequest : IfcControl // Entity
	{ // Attributes
		public IfcIdentifier RequestID { get { return (IfcIdentifier)(string)Attributes["RequestID"]; } set { SetAttribute<string>("RequestID",(string)value); } } 
	} // ENTITY
} // NAMESPACE
