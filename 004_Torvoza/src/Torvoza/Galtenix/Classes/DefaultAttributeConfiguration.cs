/*
 * Represents a read-only attribute configuration named "Default" for one config type, with
 * elements built by BuildAndValidateElements from the external attribute manager. IsDefault and
 * IsAvailableToUsers load lazily: the first read of either counts the stored default rows for that
 * config type in external_app_configuration, and both flags become true only when there are none.
 */
using System;
using Torvoza.Galtenix.Classes.Item;
using Npgsql;

namespace Torvoza.Galtenix.Classes
{
    public abstract class DefaultAttributeConfiguration : AttributeConfiguration
    {
        private readonly string configType;
        private bool isAvailableToUsers;
        private bool isDefault;
        private bool statusLoaded;
        
        public DefaultAttributeConfiguration(AttributeConfigurationBuilder builder,
                                             IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager, 
                                             string configType)
        {
            this.configType = configType;

            // Name is assigned through Value, while config_type and id go through LoadValue; all
            // three are created before IsReadOnly is set to true.
            var attrDef = builder.GetAttributeDefinition("name");
            var attr = attrDef.CreateAttribute(this);
            attr.Value = "Default";

            attrDef = builder.GetAttributeDefinition("config_type");
            attr = attrDef.CreateAttribute(this);
            attr.LoadValue(this.configType);

            attrDef = builder.GetAttributeDefinition("id");
            attr = attrDef.CreateAttribute(this);            
            attr.LoadValue(0);

            GaltenixAttributeManager = galtenixAttributeManager;

            IsReadOnly = true;

            BuildAndValidateElements(externalAttributeManager);
        }

        public override bool IsAvailableToUsers
        {
            get
            {
                // The first read of either getter triggers the database lookup; the setters only
                // store the value and raise PropertyChanged.
                LoadStatuses();
                return isAvailableToUsers;
            }
            set
            {
                isAvailableToUsers = value; OnPropertyChanged("IsAvailableToUsers");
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
                isDefault = value; OnPropertyChanged("IsDefault");
            }
        }

        public AttributeConfigurationElement AddElement(string galtenixId, string externalId, AttributeConfigurationElementDirection direction)
        {
            // The labels repeat the ids, so the galtenix and external labels each equal their
            // attribute id.
            var element = CreateNewElement();
            element.IsReadOnly = true;
            element.LoadValue("galtenix_attribute_id", galtenixId);
            element.LoadValue("galtenix_attribute_label", galtenixId);
            element.LoadValue("external_attribute_id", externalId);
            element.LoadValue("external_attribute_label", externalId);
            element.LoadValue("direction", direction);

            return element;
        }

        public void UpdateDefaultAndAvailableStatus()
        {
            var command =
                new NpgsqlCommand(
                    "SELECT count(*) FROM external_app_configuration WHERE is_default = true and config_type = @configType",
                    CSProject.CurrentInstance.RawConnection);
            // A null configType is sent as DBNull, and in SQL config_type = NULL matches no row,
            // so the count is 0 and both flags become true.
            command.Parameters.AddWithValue("configType", (object)this.configType ?? DBNull.Value);

            var result = command.ExecuteScalar();
            // count(*) comes back as a 64-bit integer; for example, a count of 1 sets both flags
            // false, and a count of 0 sets both true.
            var defaultConfigExists = result != null && ((Int64)result) > 0;

            IsDefault = !defaultConfigExists;
            IsAvailableToUsers = !defaultConfigExists;
        }

        private void LoadStatuses()
        {
            if (statusLoaded)
            {
                return;
            }

            // The flag is set before the query, so the lookup runs at most once even if it throws.
            statusLoaded = true;

            UpdateDefaultAndAvailableStatus();
        }
    }
}
