/*
 * Resolves the parent of a newly imported room level from several columns, each holding the number
 * of one level at a given depth. SetItemAttributeValue files each cell into an array slot chosen
 * by the numeric suffix of the attribute id. ProcessItemAttributeValues walks those slots from the
 * top level down through the shared RoomLevelCache, sets Parent to the deepest level reached and
 * then runs the cache's uniqueness check. The slots persist across all Set calls for one row and
 * are reset by ClearItemAttributeValues.
 */
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import.Errors;

namespace Integration.Concepts.Import.RoomLevelImporter
{
    internal class ParentLevelByLevelNumbersConverter : IParentLevelConverter
    {
        private readonly RoomLevelCache cache;
        /// <summary>
        /// Slot i holds the number for depth i + 1; the array length is fixed by maxDepth at
        /// construction.
        /// </summary>
        private readonly string[] parentLevelNumbers;

        public ParentLevelByLevelNumbersConverter(RoomLevelCache cache, int maxDepth)
        {
            this.cache = cache;
            this.parentLevelNumbers = new string[maxDepth];
        }

        public bool CanProcessAttributeValue(IImportAttribute forAttribute)
        {
            // Any attribute id with this prefix, in any letter case, is accepted here; the
            // position suffix is only parsed in SetItemAttributeValue.
            return forAttribute.StringId.StartsWith("parent_level_number_", System.StringComparison.OrdinalIgnoreCase);
        }

        public void SetItemAttributeValue(DbParametricItem onItem, ImportConfigurationElement configurationElement, object value, IImportDataContext context, ImportLogger logger)
        {
            string levelPositionString = null;
            int levelPosition;

            try
            {
                // Example: "parent_level_number_2" yields "2", then position 2, which is stored in
                // slot 1. A non-numeric suffix makes Convert.ToInt32 throw, so the error is logged
                // and the slot is left unchanged.
                levelPositionString = configurationElement.ImportAttribute.StringId.Substring("parent_level_number_".Length);
                levelPosition = System.Convert.ToInt32(levelPositionString);
            }
            catch (System.Exception)
            {
                logger.LogError(new ValueValidationError(levelPositionString, "could not be converted into a position"), context);
                return;
            }

            // The suffix is 1-based. A suffix of 0 or one above maxDepth is logged and the column
            // is ignored. A null cell is stored as empty text.
            if (levelPosition < 1 || levelPosition > parentLevelNumbers.Length)
            {
                logger.LogError(new ValueValidationError(levelPositionString, "is not a valid position"), context);
                return;
            }

            // A later cell for the same position overwrites the earlier one.
            parentLevelNumbers[levelPosition - 1] = value?.ToString() ?? string.Empty;
        }

        public bool ProcessItemAttributeValues(DbParametricItem onItem, IImportDataContext context, ImportLogger logger)
        {
            RoomLevel item = onItem as RoomLevel;
            if (item == null)
            {
                return false;
            }

            if (!item.IsNew)
            {
                return true;
            }

            // Only the first slot decides. If the top-level number is empty, any deeper slots are
            // ignored and only the uniqueness check runs.
            if (!ContainsParentLevelNumbers())
            {
                return cache.CheckIfRoomLevelHasUniqueNumber(item, context, logger);
            }

            RoomLevelConversionResult conversionResult = FindParentLevel();

            // A failed lookup at any depth rejects the row with that lookup's own error.
            if (!conversionResult.SuccessfulConversion)
            {
                logger.LogError(conversionResult.Error, context);
                return false;
            }

            // A successful result can still carry no level, for example when the top-level lookup
            // finds nothing without reporting an error; Parent is then left unset.
            if (conversionResult.RoomLevel != null)
            {
                item.Parent = conversionResult.RoomLevel;
            }

            return cache.CheckIfRoomLevelHasUniqueNumber(item, context, logger);
        }

        public void ClearItemAttributeValues()
        {
            // Every slot is nulled so that numbers from one row never leak into the next.
            for (int i = 0; i < parentLevelNumbers.Length; i++)
            {
                parentLevelNumbers[i] = null;
            }
        }

        private bool ContainsParentLevelNumbers()
        {
            return !parentLevelNumbers[0].IsNullOrEmpty();
        }

        /// <summary>
        /// Walks the slots in depth order. Each lookup is scoped to the level found one step
        /// higher, and the depth index is passed along. A successful lookup that returns no level
        /// stops the walk, and the level reached so far becomes the parent. Example with maxDepth 2
        /// and slots "1", "3": top level "1" is found, then its child "3", and the result is that
        /// child.
        /// </summary>
        private RoomLevelConversionResult FindParentLevel()
        {
            RoomLevel currentParent = null;

            for (int i = 0; i < parentLevelNumbers.Length; i++)
            {
                if (i == 0)
                {
                    RoomLevelConversionResult topLevelResult = cache.FindTopLevelByNumber(parentLevelNumbers[0]);
                    if (topLevelResult.SuccessfulConversion)
                    {
                        if (topLevelResult.RoomLevel == null)
                        {
                            // Returned as is, so the caller sees success with a null level and
                            // sets no parent.
                            return topLevelResult;
                        }

                        currentParent = topLevelResult.RoomLevel;
                    }
                    else
                    {
                        return topLevelResult;
                    }
                }
                else
                {
                    RoomLevelConversionResult foundLevelResult = cache.FindChildLevelByNumber(currentParent, parentLevelNumbers[i], i);

                    if (foundLevelResult.SuccessfulConversion)
                    {
                        if (foundLevelResult.RoomLevel == null)
                        {
                            // An empty or unmatched deeper number is not an error: the walk stops
                            // at the last level found.
                            return new RoomLevelConversionResult(currentParent, null);
                        }

                        currentParent = foundLevelResult.RoomLevel;
                    }
                    else
                    {
                        return foundLevelResult;
                    }
                }
            }

            // All slots resolved, so the deepest level found is the parent.
            if (currentParent != null)
            {
                return new RoomLevelConversionResult(currentParent, null);
            }

            return new RoomLevelConversionResult(null, new InvalidStateError("Parent level not found. Invalid state."));
        }
    }
}
