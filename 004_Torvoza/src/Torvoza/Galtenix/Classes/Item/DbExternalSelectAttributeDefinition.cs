/*
 * Defines a read-only selected column that needs its own FROM fragment and join parameters; it
 * stays out of default loads but is offered in the default configuration.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes.Item
{
    public class DbExternalSelectAttributeDefinition : DbSelectAttributeDefinition, IDbExternalFromAttributeDefinition
    {
        public DbExternalSelectAttributeDefinition(string name, string selectPart, string selectAsName, AttributeType attributeType)
            : base(name, selectPart, selectAsName, attributeType)
        {
            this.IsDefaultIncludedInLoad = false;
            IncludeInDefaultConfiguration = true;
        }

        public string FromPart { get; set; }

        public bool IncludeInDefaultConfiguration { get; set; }

        public Dictionary<string,object> JoinParameters { get; set; }
    }
}
