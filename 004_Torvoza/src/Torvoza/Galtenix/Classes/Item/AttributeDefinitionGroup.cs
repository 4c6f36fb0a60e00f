/*
 * Named grouping of attribute definitions whose label is fixed at construction;
 * DbValueAttributeDefinition constructors can attach a group to a definition.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes.Item {
    public class AttributeDefinitionGroup {
        private string label;
        private List<AttributeDefinition> definitions;

        public AttributeDefinitionGroup(string label) {
            this.label = label;
            definitions = new List<AttributeDefinition>();
        }

        public string Label { get { return label; } }
    }
}
