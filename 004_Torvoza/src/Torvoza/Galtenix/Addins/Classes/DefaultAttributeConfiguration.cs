/*
 * Built-in, read-only "Default" configuration for one config type, filled in memory. The
 * constructor seeds the name, type, id 0 and an empty applicable_to list, then builds and
 * validates the elements. The default and available flags are derived from the database on first
 * read. If any stored configuration of the same type is flagged as default, the built-in one is
 * neither default nor available to users.
 */
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Infrastructure.ORM.Attribute;

namespace Torvoza.Galtenix.Addins.Classes
{
    public abstract class DefaultAttributeConfiguration : AttributeConfiguration, IDefaultAttributeConfiguration
    {
        private readonly string configType;
        private bool isAvailableToUsers;
        private bool isDefault;
        private bool statusLoaded;

        protected DefaultAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IConfigurationAttributeDefinitionManager galtenixAttributeManager, string configType)
        {
            this.configType = configType;
            builder.GetAttributeDefinition("name").CreateAttribute(this).Value = "Default";
            builder.GetAttributeDefinition("config_type").CreateAttribute(this).LoadValue(this.configType);
            builder.GetAttributeDefinition("id").CreateAttribute(this).LoadValue(0);
            builder.GetAttributeDefinition("applicable_to").CreateAttribute(this).LoadValue(new string[0]);
            GaltenixAttributeManager = galtenixAttributeManager;
            IsReadOnly = true;
            BuildAndValidateElements(externalAttributeManager);
        }

        public override bool IsAvailableToUsers
        {
            get
            {
                // The first read of either flag runs the query; a value set before that read is
                // overwritten by the loaded one.
                LoadStatuses();
                return isAvailableToUsers;
            }
            set
            {
                isAvailableToUsers = value;
                OnPropertyChanged("IsAvailableToUsers");
            }
        }

        public override bool IsDefault
        {
            get
            {
                LoadStatuses();
                return isDefault;
            }
            set
            {
                isDefault = value;
                OnPropertyChanged("IsDefault");
            }
        }

        /// <summary>
        /// The ids double as labels until real definitions are attached, and the element is
        /// read-only like its configuration.
        /// </summary>
        public AttributeConfigurationElement AddElement(string galtenixId, string externalId, AttributeConfigurationElementDirection direction)
        {
            var defElement = CreateNewElement();
            defElement.IsReadOnly = true;
            defElement.LoadValue("galtenix_attribute_id", galtenixId);
            defElement.LoadValue("galtenix_attribute_label", galtenixId);
            defElement.LoadValue("external_attribute_id", externalId);
            defElement.LoadValue("external_attribute_label", externalId);
            defElement.LoadValue("direction", direction);
            return defElement;
        }
        
        public void UpdateDefaultAndAvailableStatus()
        {
            var q = CSQLQuery.ExecuteQuery("SELECT count(*) FROM external_app_configuration WHERE is_default = true and config_type = ?", new object[]{configType});

            // On a failed query or an empty result, both flags keep their current values, which
            // are false unless set.
            if (!q.Success || q.EOF)
            {
                return;
            }

            var defaultsCount = q.FieldGetObject(1);
            // Example: a count of 2 makes IsDefault and IsAvailableToUsers false; a count of 0
            // makes both true.
            var availble = defaultsCount != null && (long)defaultsCount > 0;
            IsDefault = !availble;
            IsAvailableToUsers = !availble;
        }

        private void LoadStatuses()
        {
            if (statusLoaded)
            { 
                return;
            }
            // The flag is set before querying, so a failed query is not retried on later reads.
            statusLoaded = true;
            UpdateDefaultAndAvailableStatus();
        }
    }
}
