/*
 * Orders attribute definitions so that each one comes after all the definitions it depends on,
 * pulling in missing dependencies as it goes. The input list is consumed and is empty on return.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM
{
    internal static class DbItemBuilderHelper
    {
        public static List<DbAttributeDefinition> GetAttributeDefinitionsIncludingDependentAttributes(this IList<DbAttributeDefinition> attributesToLoad)
        {
            var result = new List<DbAttributeDefinition>();
            var deadlockCheck = 100;
            // Each pass walks the list backward, so RemoveAt never shifts an entry not yet
            // visited, and dependencies appended at the end wait for the next pass. If the list is
            // still not empty after 99 passes, an OrmException is thrown at the start of the
            // hundredth.
            while (attributesToLoad.Count > 0)
            {
                deadlockCheck--;
                if (deadlockCheck == 0)
                {
                    throw new OrmException("Unable to find all related attribute definitions");
                }

                for (var i = attributesToLoad.Count - 1; i >= 0; i--)
                {
                    var attributeToLoad = attributesToLoad[i];
                    var hasDependentItems = attributeToLoad as IHasDependentDbAttributeDefinitions;

                    if (hasDependentItems == null)
                    {
                        result.AddUnique(attributeToLoad);
                        attributesToLoad.RemoveAt(i);
                        continue;
                    }

                    if (hasDependentItems.DependentDefinitions.All(result.Contains))
                    {
                        result.AddUnique(attributeToLoad);
                        attributesToLoad.RemoveAt(i);
                        continue;
                    }

                    // Example: for [A] where A needs B, pass one appends B; pass two emits B and
                    // then A, because B is now in the result.
                    attributesToLoad.AddRangeUnique(hasDependentItems.DependentDefinitions);
                }
            }

            return result;
        }
    }
}
