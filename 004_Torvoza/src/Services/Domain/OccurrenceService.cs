/*
 * Creates, edits, splits and deletes occurrences of an article in a room, each loaded by id and
 * written back through a DbItemPersister. AddOccurrence loads the room with only selected
 * attributes and asks EquipmentListTypeService for the list that matches the article's
 * responsibility code. If the room has no status for that list yet, the list is created in the
 * room first. Occurrences and systems load through mapper builders built from the injected
 * executer and project, while rooms, articles, priorities and owners come from static builders and
 * ProjectBase.CurrentInstance.
 */
namespace Services.Domain {
	using IProject = global::Domain.IProject;

	using Torvoza.Galtenix;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Torvoza.Galtenix.Classes;
	using Torvoza.Galtenix.ORM;
	using Torvoza.Galtenix.Library;
	using Infrastructure.Data;
	using Infrastructure.Extensions;
	using Infrastructure.ORM;
	using global::Domain.Services.EquipmentLists;
	using global::Domain;
	using Occurrence = global::Domain.Occurrence;
	using Room = global::Domain.Room;
	using Article = global::Domain.Article;


	public class OccurrenceService : IOccurrenceService {

		private readonly ISqlExecuter executer;
		private readonly IProject project;
		private readonly EquipmentListTypeService commonLogic;

		public OccurrenceService(EquipmentListTypeService commonLogic, ISqlExecuter executer, IProject project) {
			this.executer = executer;
			this.project = project;
			this.commonLogic = commonLogic;
		}

		/// <summary>
		/// Lazily yields the room's Id attribute, then every attribute whose StringId contains
		/// "equipment_status_code_". A new mapper is made on each enumeration. GetRoom passes this
		/// sequence as the set of attributes to load.
		/// </summary>
		protected IEnumerable<Infrastructure.ORM.Attribute.DbAttributeDefinition> RoomAttbsToLoad {
			get {
				var roomMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Room>();

				yield return roomMapper.GetDbProperty(x => x.Id);
				foreach (var equipmentStatusAttb in roomMapper.GetAllDbProperties().Where(x => x.StringId.Contains("equipment_status_code_"))) {
					yield return equipmentStatusAttb;
				}
			}
		}

		/// <summary>
		/// Returns the id of the saved occurrence. When GetRoom returns null, no list is chosen,
		/// and the occurrence gets a RoomEquipmentType with a null room and a null list.
		/// </summary>
		public int AddOccurrence(int roomId, int articleId, int systemId, int quantity) {
			var room = this.GetRoom(roomId);
			var system = this.GetSystem(systemId);
			var article = DbItemMapperBuilder.Create<Article>().Including(x => x.Responsibility).GetItem(articleId);

			EquipmentListType targetList = null;
			if (room != null) {
				//Find the best list to add the occurrence to, or create one
				targetList = this.commonLogic.GetBestListToAddTo(room, article.Responsibility != null ? article.Responsibility.Code : string.Empty);
				if (targetList == null) {
					throw new Frontend.Infrastructure.GaltenixException("Not able to find an equipment list to add occurrence to");
				}
				// NotSet means the room holds no equipment for this list yet, so the list is
				// created before the occurrence refers to it. A false result aborts with an
				// exception before anything is saved.
				if (room.GetRoomEquipmentStatus(targetList) == EquipmentStatus.NotSet) {
					// The equipment list could not be found in the room so let's create it
					if (!this.commonLogic.CreateUniqueEquipment(room, targetList.Id)) {
						throw new Frontend.Infrastructure.GaltenixException(string.Format("The equipment list \"{0}\" couldn't be created in the room \"{1}\" in galteNix.", targetList.Name, room.FunctionNumberAndName));
					}
				}
			}

			OccurrencePriority occurrencePriority = null;
			var defaultPriority = ProjectBase.CurrentInstance.GetDefaultPriority();
			// A blank or whitespace default leaves the priority null, and the owner below follows
			// the same rule.
			if (!string.IsNullOrWhiteSpace(defaultPriority)) {
				occurrencePriority = DbItemMapperBuilder.Create<OccurrencePriority>().GetItem(defaultPriority);
			}

			OccurrenceOwner occurrenceOwner = null;
			var defaultOwner = ProjectBase.CurrentInstance.GetDefaultOwner();
			if (!string.IsNullOrWhiteSpace(defaultOwner)) {
				occurrenceOwner = DbItemMapperBuilder.Create<OccurrenceOwner>().GetItem(defaultOwner);
			}

			// A missing system gives a null MemberOfSystems rather than an empty array.
			System[] systemsArray = system != null ? new System[] { system } : null;

			var occurrence = new Occurrence {
				Article = article,
				Quantity = quantity,
				RoomEquipmentType = new RoomEquipmentType(room, targetList),
				Priority = occurrencePriority,
				Owner = occurrenceOwner,
				MemberOfSystems = systemsArray,
				ProjectId = ProjectBase.CurrentInstance.Number
			};

			var currentOccurrencePersister = new DbItemPersister<Occurrence>(null);
			// The Id is read only after Save, so the caller gets the value the occurrence holds
			// once persisted.
			currentOccurrencePersister.Save(occurrence);

			return occurrence.Id;
		}

		public void UpdateOccurrenceQuantity(int occurrenceId, int quantity) {
			var occurrence = this.GetOccurrence(occurrenceId);
			occurrence.Quantity = quantity;

			var currentOccurrencePersister = new DbItemPersister<Occurrence>(null);
			currentOccurrencePersister.Save(occurrence);
		}

		public void DeleteOccurrence(int occurrenceId) {
			var occurrence = this.GetOccurrence(occurrenceId);
			var currentOccurrencePersister = new DbItemPersister<Occurrence>(null);
			currentOccurrencePersister.Delete(occurrence);
		}

		public void AssignToSystem(int occurrenceId, int systemId) {
			var occurrence = this.GetOccurrence(occurrenceId);
			var system = this.GetSystem(systemId);

			occurrence.MemberOfSystems.AddUnique(system);
			var currentOccurrencePersister = new DbItemPersister<Occurrence>(null);
			currentOccurrencePersister.Save(occurrence);
		}

		public void SplitOutOccurrence(int occurrenceId, int quantityToSplitOut) {
			var occurrence = this.GetOccurrence(occurrenceId);

			// The database function copy_article_occurrence receives the occurrence's QuantityId,
			// the amount to split out and 0. Afterwards the original's quantity drops by that
			// amount: for example, 10 with 3 split out is saved as 7.
			var parameters = new object[] { occurrence.QuantityId, quantityToSplitOut, 0 };
			var query = "SELECT copy_article_occurrence(?, ?, ?)";
			CSQLQuery.ExecuteNoneQuery(query, parameters);

			occurrence.Quantity = occurrence.Quantity - quantityToSplitOut;
			var currentOccurrencePersister = new DbItemPersister<Occurrence>(null);
			currentOccurrencePersister.Save(occurrence);
		}

		#region Loaders

		private Occurrence GetOccurrence(int occurrenceId) {
			return new OccurrenceMapperBuilder(Infrastructure.ORM.DbItemMapperManager.GetInstance<Occurrence>(), executer, project).GetItem(occurrenceId);
		}

		private Room GetRoom(int roomId) {
			return DbItemMapperBuilder.Create<Room>().GetItem(roomId, this.RoomAttbsToLoad);
		}

		private System GetSystem(int systemId) {
			return new SystemMapperBuilder(Infrastructure.ORM.DbItemMapperManager.GetInstance<System>(), executer, project).GetItem(systemId);
		}

		#endregion

	}


}
