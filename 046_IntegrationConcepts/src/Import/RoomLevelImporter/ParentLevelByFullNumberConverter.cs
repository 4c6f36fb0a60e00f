/*
 * Resolves the parent of a newly imported room level from a single cell that holds the parent's
 * full number. SetItemAttributeValue stores the cell text and the column label in fields.
 * ProcessItemAttributeValues then looks that number up in the shared RoomLevelCache, assigns the
 * result as Parent and runs the cache's uniqueness check. ClearItemAttributeValues resets the
 * stored number, so the calls run per row in the order set, process, clear.
 */
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import.Errors;
using Languages;

namespace Integration.Concepts.Import.RoomLevelImporter
{
    using ValidationError = Integration.Concepts.Import.Errors.ValidationError;

    internal class ParentLevelByFullNumberConverter : IParentLevelConverter
    {
        private readonly RoomLevelCache cache;

        /// <summary>
        /// Kept only to name the column in the error message when the lookup fails.
        /// </summary>
        private string propertyLabel;
        private string parentLevelFullNumber;

        public ParentLevelByFullNumberConverter(RoomLevelCache cache)
        {
            this.cache = cache;
        }

        public bool CanProcessAttributeValue(IImportAttribute forAttribute)
        {
            return forAttribute.AttributeDefinition.StringId == "parent_level_full_number";
        }

        public void SetItemAttributeValue(DbParametricItem onItem, ImportConfigurationElement configurationElement, object value, IImportDataContext context, ImportLogger logger)
        {
            propertyLabel = configurationElement.ImportAttribute.LabelShort;
            // A null cell becomes null here, which ProcessItemAttributeValues treats the same as
            // an empty string.
            parentLevelFullNumber = value?.ToString();
        }

        public bool ProcessItemAttributeValues(DbParametricItem onItem, IImportDataContext context, ImportLogger logger)
        {
            RoomLevel item = onItem as RoomLevel;
            if (item == null)
            {
                return false;
            }

            // Existing items keep their parent and skip the uniqueness check; only new levels are
            // placed in the hierarchy.
            if (!item.IsNew)
            {
                return true;
            }

            // With no number given, Parent is left as it is, but the uniqueness check below still
            // runs.
            if (!parentLevelFullNumber.IsNullOrEmpty())
            {
                RoomLevel parentLevel = cache.FindRoomLevelByFullNumber(parentLevelFullNumber);
                if (parentLevel == null)
                {
                    string errorMessage = Language.GetLang("LANG_ROOM_LEVEL_FULL_NUMBER_IS_INVALID", propertyLabel, parentLevelFullNumber);
                    logger.LogError(new ValidationError(errorMessage), context);
                    // Returning false marks the row as failed after the error is logged; the
                    // item's Parent is not touched.
                    return false;
                }

                item.Parent = parentLevel;
            }

            // Runs after Parent is assigned, so the check sees the level in its final position.
            return cache.CheckIfRoomLevelHasUniqueNumber(item, context, logger);
        }

        public void ClearItemAttributeValues()
        {
            parentLevelFullNumber = null;
        }
    }
}
