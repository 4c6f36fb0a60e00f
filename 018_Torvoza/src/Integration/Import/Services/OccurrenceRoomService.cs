/*
 * Attaches an occurrence to a room under a given equipment list type and persists it. List
 * selection and equipment creation are delegated to shared occurrence logic built on the same SQL
 * executer. The room's equipment entry is created on demand before the occurrence is linked and
 * saved.
 */
using System.Linq;
using Domain;
using Infrastructure;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Services.Domain;

namespace Integration.Import.Services
{
	public class OccurrenceRoomService : IOccurrenceRoomService
	{
		private readonly OccurrenceServiceCommonLogic commonLogic;
		private readonly ISqlExecuter sqlExecuter;

		public OccurrenceRoomService(ISqlExecuter sqlExecuter)
		{
			commonLogic = new OccurrenceServiceCommonLogic(sqlExecuter);
			this.sqlExecuter = sqlExecuter;
		}

		public EquipmentListType GetBestListToAddTo(Room room, string articleResp)
		{
			return commonLogic.GetBestListToAddTo(room, articleResp);
		}

		public void SetRoomRelationForOccurrence(Occurrence occurrence, Room room, int equipmentListTypeId)
		{
			// Single throws if the cached equipment list types hold no entry, or more than one,
			// with this id.
			var currentEquipType = Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache.Items<EquipmentListType>().Single(t => t.Id == equipmentListTypeId);

			//Prüfen ob bereits ein Eintrag für die gewünschte Raum-EquipmentListType-Kombination besteht
			if (room.GetEquipmentType(currentEquipType.Id) == Torvoza.Galtenix.Classes.Item.Room.Type.none 
				&& !commonLogic.CreateUniqueEquipment(room, currentEquipType.Id))
			{
				throw new GaltenixException(string.Format(Torvoza.Galtenix.Language.Language.GetLang("The equipment list type: \"{0}\" couldn't be created in the room \"{1}\" in galteNix."), currentEquipType.Name, room.FunctionNumberAndName));
			}

			// Reached only when the room already had this equipment type or it was just created.
			occurrence.RoomEquipmentType = new RoomEquipmentType(room, currentEquipType);
			new DbItemPersister<Occurrence>(sqlExecuter).Save(occurrence);
		}
	}
}
