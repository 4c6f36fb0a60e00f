/*
 * Wraps an IFC zone as an external room level, taking all behaviour from IfcExternalObject.
 */
using System;
using Ifc.Base.IfcClasses;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Ifc.Model;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Integration.Ifc.Room
{
	[CLSCompliant(false)]
	public class IfcRoomLevel : IfcExternalObject, IExternalRoomLevel
	{
		public IfcRoomLevel(IfcZone zone) : base(zone)
		{
		}
	}
}
