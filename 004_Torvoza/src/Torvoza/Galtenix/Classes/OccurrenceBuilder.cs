/*
 * Builds room article occurrences, which are articles placed in a room with a quantity, and
 * defines the database attributes they load and save. BuildAttributes declares columns from the
 * occurrence table, joined article columns and two values the database computes when the query
 * runs. After an item is loaded, AfterDbItemLoaded decides whether it may be edited.
 * AfterDbItemCreated seeds a new item with default values that meet those same conditions. The
 * static helpers choose which equipment list a new article should go into, based on the article's
 * responsibility.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using Room = Torvoza.Galtenix.Classes.Item.Room;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Builder class for room article occurrences.
	/// </summary>
	public abstract class OccurrenceBuilder : DbItemBuilderBase, IConfigurationAttributeDefinitionManager, IDbAttributeManager
	{
		public const string OCCURRENCE_ATTRIBUTE_COMMENT = "comment";
		public const string OCCURRENCE_ATTRIBUTE_QUANTITY = "quantity";

		protected OccurrenceBuilder(ProjectBase project, ISqlExecuter sqlExecuter) : base(project, sqlExecuter)
		{
		}

		public IConfigAttributeIdTranslator AttributeIdTranslator
		{
			// Always returns null, so this builder never supplies an id translator.
			get { return null; }
		}

		public IEnumerable<DbAttributeDefinition> MandatoryGaltenixAttributeDefinitions
		{
			// Filters the builder's attribute definitions to those whose data type is Id. The
			// Where is lazy, so the filter runs again on every enumeration.
			get { return AttributeDefinitions.Where(a => a.AttributeType.DataType == AttributeDataType.Id); }
		}

		public static bool TryGetBestListToAddTo(out EquipmentListType listType, AbstractRoom room,
			string articleResponsibility,
			bool allowTemplates = false)
		{
			var lists = ProjectBase.CurrentInstance.Cache.Items<EquipmentListType>();
			// A StandardRoom can use every list. Any other room must be a Room, or the cast throws
			// InvalidCastException. For such a room, a list is dropped when the room reports
			// STANDARD for it, unless allowTemplates is true.
			var queryLists = room is StandardRoom
				? lists
				: lists
					.Where(l => allowTemplates || ((Room) room).GetEquipmentType(l.Id) != Room.Type.STANDARD)
					.ToList();

			// Prefers the most specific list that covers the responsibility. For example, if A
			// covers {x,y} at position 1 and B covers {x} at position 5, responsibility x picks B.
			// If no list covers it, the first list with no responsibilities is used; if there is
			// none, the method returns false with a null list.
			listType =
				queryLists.Where(list => list.Responsibilities.Contains(articleResponsibility))
					.OrderBy(list => list.Responsibilities.Count())
					.ThenBy(list => list.Position)
					.FirstOrDefault() ??
				queryLists.FirstOrDefault(l => !l.Responsibilities.Any());
			return listType != null;
		}

		/// <summary>
		/// Uses the same ranking as TryGetBestListToAddTo, but always applies the STANDARD filter.
		/// Returns null when no list qualifies.
		/// </summary>
		public static EquipmentListType GetBestListToAddTo(Domain.Room room, string articleResp, bool allowTemplates = false)
		{
			var lists = ProjectBase.CurrentInstance.Cache.Items<EquipmentListType>()
				.Where(l => allowTemplates || room.GetEquipmentType(l.Id) != Room.Type.STANDARD).ToList();

			return lists.Where(list => list.Responsibilities.Contains(articleResp))
				.OrderBy(list => list.Responsibilities.Count())
				.ThenBy(list => list.Position)
				.FirstOrDefault() ?? lists.FirstOrDefault(l => !l.Responsibilities.Any());
		}

		/// <summary>
		/// Fills the supplied item rather than creating one. It links the item to its room and
		/// article, points table_name at its own save table, and takes priority and owner from the
		/// project defaults.
		/// </summary>
		protected RoomArticleOccurrence NewRoomArticleOccurrence(RoomArticleOccurrence item, AbstractRoom inRoom, int articleId,
			int quantity, int listId)
		{
			item.LoadValue("table_name", item.SaveToTableName);
			item.LoadValue("room_id", inRoom.Id);
			item.LoadValue("article_id", articleId);
			item.IsReadOnly = false;
			item.GrossQuantity = quantity;
			item.Priority = ProjectBase.CurrentInstance.GetDefaultPriority();
			item.Owner = ProjectBase.CurrentInstance.GetPreferenceValue("default-owner");
			item.ListType = listId;
			item.IsReadOnly = false;
			return item;
		}

		/// <summary>
		/// The first columns come from the occurrence table. The article columns are read-only
		/// joined data, and the last two values are computed by the database.
		/// </summary>
		protected override List<DbAttributeDefinition> BuildAttributes()
		{
			var attributes = new List<DbAttributeDefinition>();

			var identityData = Language.Language.GetLang("LANG_IDENTITY_DATA");
			var itemData = Language.Language.GetLang("LANG_ITEM_DATA");

			attributes.Add(
				new DbSerialAttributeDefinition(Language.Language.GetLang("LANG_QUANTITY_ID"),
					"occurrence", "quantity_id")
				{
					AttributeGroup = identityData
				});

			attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_ARTICLE_ID"),
				"occurrence", "article_id", true, false, new AttributeType(AttributeDataType.Integer)));

			attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_ROOM_ID"),
				"occurrence", "room_id", true, false, new AttributeType(AttributeDataType.Integer)));

			attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_OWNER"), "occurrence", "owner", false, true,
				new AttributeType())
			{
				AttributeGroup = identityData
			});

			attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_LIST_ID"), "occurrence",
				"equipment_list_type_id",
				false, false, new AttributeType(AttributeDataType.Integer)));

			// Marked for default loading, so table_name is present on every loaded item.
			attributes.Add(new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_TABLE_NAME"), "occurrence.table_name", "table_name",
				new AttributeType(AttributeStorageType.STORABLE_ON_ITEM, AttributeDataType.Integer))
			{
				IsDefaultIncludedInLoad = true
			});

			attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_ARTICLE_PERMISSION"), "article", "article_permission", true, false,
				new AttributeType(AttributeStorageType.OPTIONAL, AttributeDataType.BigInt)));

			attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_RESPONSIBILITY"), "article", "responsibility", true, false,
				new AttributeType(), itemData));

			attributes.Add(new DbValueAttributeDefinition("article_name", Language.Language.GetLang("LANG_NAME"), "article", "name", true, false,
				new AttributeType())
			{
				AttributeGroup = itemData
			});

			attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_NO"), "article", "article_func_no", true, false,
				new AttributeType(), itemData));

			attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_BIM_ID"), "article", "bim_id", true, true,
				new AttributeType(), itemData));

			attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_REFERENCE"), "article", "price_reference", true, false,
				new AttributeType(), itemData));

			attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_BIP"), "article", "bip", true, false,
				new AttributeType(AttributeDataType.Timestamp), itemData));

			// now() is evaluated by the database for each query, so the value records when the
			// synchronization ran rather than when the item was last stored.
			var currentDateAndTime = new DbSelectAttributeDefinition("current-datetime-fromdb", "now()", "current_datetime",
				new AttributeType())
			{
				Label = Language.Language.GetLang("LANG_LAST_SYNCRONIZED_DATE_AND_TIME"),
				LabelDescription = Language.Language.GetLang("LANG_GETS_CURRENT_DATE_AND_TIME_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"),
				AttributeGroup = Language.Language.GetLang("LANG_STATIC_VALUES")
			};
			attributes.Add(currentDateAndTime);

			// The ::date cast is PostgreSQL syntax that keeps only the date part of now().
			var currentDate = new DbSelectAttributeDefinition("current-date-fromdb", "now()::date", "current_date",
				new AttributeType(AttributeDataType.Date))
			{
				Label = Language.Language.GetLang("LANG_LAST_SYNCRONIZED_DATE"),
				LabelDescription = Language.Language.GetLang("LANG_GETS_CURRENT_DATE_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"),
				AttributeGroup = Language.Language.GetLang("LANG_STATIC_VALUES")
			};
			attributes.Add(currentDate);
			
			return attributes;
		}

		protected override void AfterDbItemLoaded(DbItem onItem)
		{
			var roomArticleOccurrence = (RoomArticleOccurrence) onItem;

			var isReadOnly = true;
			// The item becomes editable only when all four conditions hold. For example,
			// permission 2, same table, not in procurement and no existing occurrence gives an
			// editable item, while permission 3 or a null permission leaves it read-only. The null
			// check must come first, because && short-circuits before the int cast. The two
			// boolean casts require those values to be non-null.
			if (onItem.GetAttribute("article_permission").Value != null &&
			    (int) onItem.GetAttribute("article_permission").Value < 3 &&
			    roomArticleOccurrence.TableName == roomArticleOccurrence.SaveToTableName && // IN SAME TABLE
			    !(bool) onItem.GetAttribute("in_procurement").Value && // NOT IN PROCUREMENT
			    !(bool) onItem.GetAttribute("has_existing").Value)
			{
				// AND HAS NO EXISTING OCCURRENCE
				isReadOnly = false;
			}

			roomArticleOccurrence.IsReadOnly = isReadOnly;
		}

		protected override void AfterDbItemCreated(DbItem onItem)
		{
			var roomArticleOccurrence = (RoomArticleOccurrence) onItem;
			// These defaults (permission 1, same table, both flags false) match the editable
			// conditions in AfterDbItemLoaded. room_id stays 0 until a room is assigned, as
			// NewRoomArticleOccurrence does.
			roomArticleOccurrence.LoadValue("table_name", roomArticleOccurrence.SaveToTableName);
			roomArticleOccurrence.LoadValue("room_id", 0);
			roomArticleOccurrence.LoadValue("article_permission", 1);
			roomArticleOccurrence.LoadValue("in_procurement", false);
			roomArticleOccurrence.LoadValue("has_existing", false);
			roomArticleOccurrence.IsReadOnly = false;
		}
	}
}
