/*
 * Models article quantities placed in rooms, in two variants that differ only in the table they
 * may be saved to, plus an abstract room base. Values live in DbItem attributes. IsReadOnly
 * decides whether Save writes the full row or only changed external attributes.
 */
using System;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.ORM;
using Infrastructure.ORM.Attribute;

namespace Torvoza.Galtenix.Classes.Item
{
    using Language;
    using ORM;
    using IL = Language.Language;

    public class StandardRoomArticleOccurrence : RoomArticleOccurrence
    {
        public override string SaveToTableName
        {
            get { return "article_std_room_quantity"; }
        }
    }

    public class UniqueRoomArticleOccurrence : RoomArticleOccurrence
    {
        public override string SaveToTableName
        {
            get { return "article_room_quantity"; }
        }

        public int PlannedExistingQuantity
        {
            get { return (int)GetAttribute("existing_quantity").Value; }
            set { GetAttribute("existing_quantity").Value = value; }
        }

        public int RealExistingQuantity
        {
            get { return (int)GetAttribute("real_existing_quantity").Value; }
        }

        public int SubArticlesCount
        {
            get { return (int)GetAttribute("planned_no_subarticle").Value; }
        }

        /// <summary>
        /// Parses the unique_quantity_id text, and an empty or non-numeric value yields 0.
        /// </summary>
        public int OccurrenceId
        {
            get
            {
                int occurrenceId;

                if (!int.TryParse(GetAttribute("unique_quantity_id").StrValue, out occurrenceId))
                    return 0;

                return occurrenceId;
            }
        }
    }

    public abstract class RoomArticleOccurrence : DbItem, IArticleOccurrence
    {
        public int QuantityId { get { return (int)GetAttribute("quantity_id").Value; } }

        public abstract string SaveToTableName { get; }

        public int GrossQuantity
        {
            get { return (int)GetAttribute("quantity").Value; }
            set
            {
                // Read-only occurrences reject quantity changes with an exception rather than
                // ignoring them.
                if (IsEditable == false)
                    throw new ApplicationException("Can not set quantity to read only occurrence!");

                GetAttribute("quantity").Value = value;
            }
        }

        /// <summary>
        /// A null room_id maps to -1.
        /// </summary>
        public int RoomId { get { return (int?)GetAttribute("room_id").Value ?? -1; } }
        public int? ArticleId { get { return (int?)GetAttribute("article_id").Value; } }
        public string Priority { get { return GetAttribute("priority").StrValue; } set { GetAttribute("priority").Value = value; } }
        public string Owner { get { return GetAttribute("owner").StrValue; } set { GetAttribute("owner").Value = value; } }
        public int? ListType { get { return (int?)GetAttribute("equipment_list_type_id").Value; } internal set { GetAttribute("equipment_list_type_id").Value = value; } }
        public string TableName { get { return GetAttribute("table_name").StrValue; } }

        public bool IsReadOnly { get; set; }
        public override bool IsEditable { get { return IsReadOnly == false; } }

        protected override string DbRelationName
        {
            get
            {
                // The loaded table_name must equal the subclass table. A standard occurrence
                // loaded from article_room_quantity therefore throws here instead of being written
                // to the wrong table.
                if (TableName == SaveToTableName)
                    return SaveToTableName;

                throw new ApplicationException("Can not save to table: {0} for item: {1}".FormatWith(TableName, GetType().Name));
            }
        }

        /// <summary>
        /// Marks the item deleted and relies on Save to remove it; read-only occurrences return
        /// false without being marked.
        /// </summary>
        public bool Delete()
        {
            if (IsEditable == false)
                return false;

            IsDeleted = true;

            return Save();
        }

        public override bool Save()
        {
            if (IsEditable == false)
            {
                bool success = true;

                // A missing permission, or one above 2, blocks even the external-attribute save.
                if (GetAttribute("article_permission").Value == null || (Int32)GetAttribute("article_permission").Value > 2)
                    return false;

                // When view/pre-edit only save the external attributes if they have changed.
                foreach (DbExternalAttribute externalAttribute in Attributes.OfType<DbExternalAttribute>())
                    if (externalAttribute != null && externalAttribute.HasChanged)
                        success &= externalAttribute.Save();

                return success;
            }

            // Editable occurrences take the normal full save.
            return base.Save();
        }
    }

    /// <summary>
    /// Base for rooms that expose a programmed area as a decimal.
    /// </summary>
    public abstract class AbstractRoom : SpatialDbItem
    {
        public abstract decimal ProgramArea { get; }
    }
}
