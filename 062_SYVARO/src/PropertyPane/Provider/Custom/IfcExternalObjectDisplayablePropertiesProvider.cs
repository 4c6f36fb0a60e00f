/*
 * Gives the property pane a read-only view of an external object's extended properties, grouping
 * each by the text before its first dot. Load must run before any other member that reads the
 * stored object, since Label, GetValue and the definition list all dereference it. Save,
 * SaveMultiple and SetValue all throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Property.Providers;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Property.Model;
using Integration.Concepts.Model;

namespace SYVARO.PropertyPane.Provider.Custom {
    public class IfcExternalObjectDisplayablePropertiesProvider : ICustomDisplayablePropertiesProvider {

        private IExternalItemWithExProperties ifcObject;

        public object Icon => IconManager.GetImage("ifc_32.png");

        public bool IsNew => false;

        public bool IsReadOnly => true;

        public string Label => ifcObject.Label;

        public string SubTitle => string.Empty;

        public Type SupportedTypes => typeof(IExternalItemWithExProperties);


        public IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection() {
            return DisplayablePropertiesGroupCollection.CreateFromDefinitions(GetDisplayablePropertyDefinitions());
        }

        public bool SaveMultiple(IEnumerable<IDisplayablePropertiesProvider> providers) {
            throw new NotSupportedException();
        }

        public IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions() {
            var list = new List<IDisplayablePropertyDefinition>();
            foreach (var kvp in ifcObject.AllExProperties) {
                // Splits at most once, so a key like "Pset.Part.Width" gives category "Pset" and
                // label "Part.Width", while a key with no dot falls into the "Attributes"
                // category; the full key is kept so GetValue can find it again.
                var keyParts = kvp.Key.Split(new[] { '.' }, 2);
                list.Add(keyParts.Length == 2 ? new IfcProperty(keyParts[0], keyParts[1], kvp.Key) : new IfcProperty("Attributes", kvp.Key, kvp.Key));
            }
            return list;
        }

        public object GetValue(IDisplayablePropertyDefinition property) {
            // Expects a definition whose DisplayMemberPath is a key of the loaded object's
            // properties, as built by GetDisplayablePropertyDefinitions.
            return ifcObject.AllExProperties[property.DisplayMemberPath].Value;
        }

        public bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition) {
            // Always true here, because IsReadOnly is fixed to true.
            return IsReadOnly || definition.IsReadOnly;
        }

        public void Load(object @object) {
            ifcObject = (IExternalItemWithExProperties)@object;
        }

        public bool Save() {
            throw new NotSupportedException();
        }

        public void SetValue(IDisplayablePropertyDefinition property, object value) {
            throw new NotSupportedException();
        }
    }
}
