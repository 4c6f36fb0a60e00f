/*
 * Supplies room levels from IFC zones: only zones whose ObjectType is exactly Functional Zone
 * become IfcRoomLevel objects. Nothing is cached, so each GetExternalItems call reads the object
 * store again. The handler exposes no external attribute manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Ifc.Base.IfcClasses;
using Integration.Concepts;
using Integration.Desktop;
using Integration.Ifc.Configuration;
using Integration.Ifc.Model;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Rooms;
using Ifc.Base;

namespace Integration.Ifc.Room
{
	public class IfcRoomLevelHandler : IfcObjectHandler<RoomLevel, IExternalRoomLevel>
	{
		readonly Func<IIfcObjectStore> objectProvider;

		[CLSCompliant(false)]
		public IfcRoomLevelHandler(IExternalDataSourceExceptionHandler exceptionHandler, IAttributeConfiguration configuration, Func<IIfcObjectStore> objectProvider, Desktop.SyncManager<IExternalRoomLevel, RoomLevel> manager)
			: base(exceptionHandler, configuration, manager, false)
		{
			this.objectProvider = objectProvider;
		}

		public override IExternalAttributeManager ExternalAttributeManager
		{
			// Always null for room levels, so code that reads this property must handle null.
			get { return null; }
		}

		public override void OnDataSourceChanged()
		{

		}

		public override IEnumerable<IExternalRoomLevel> GetExternalItems()
		{
			return objectProvider().GetAll<IfcZone>()
				.Where(x => (string)x.ObjectType == "Functional Zone")
				.Select(x => new IfcRoomLevel(x)).ToList();
		}
	}
}
