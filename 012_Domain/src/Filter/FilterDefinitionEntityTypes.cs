/*
 * Maps a filter's entity type name to a CLR type. Only the exact, case-sensitive string "Article"
 * is supported. Any other name throws ArgumentException.
 */
using System;


namespace Domain.Filter
{
    public class FilterDefinitionEntityTypes
    {
        public static Type GetTypeForEntityType(string entityType)
        {
            if (entityType.Equals("Article"))
            {
                return typeof (Article);
            }

            throw new ArgumentException(entityType);
        }
    }
}
