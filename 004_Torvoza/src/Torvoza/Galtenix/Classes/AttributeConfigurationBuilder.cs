/*
 * Builds and selects attribute configurations of one type: rows of the external_app_configuration
 * table whose config_type matches the constructor's type, plus one pre-built configuration
 * supplied by the subclass. AllConfigurations puts the pre-built instance first and the stored
 * ones after it. Each stored one is given the attribute manager, marked read-only for users whose
 * AdmRights is not 1, and has its elements built and validated. TryGetAllValidConfigurations and
 * AllValidConfigurations filter that list to valid, usable entries. The name-or-default lookups
 * pick one entry from such a list, with the last choice kept under a registry key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;
using RegistryKey = Torvoza.Galtenix.Classes.Registry.Key;


namespace Torvoza.Galtenix.Classes
{
    public abstract class AttributeConfigurationBuilder: DbItemBuilder<AttributeConfiguration>
    {
        /// <summary>
        /// Written to config_type on new items and bound to the :config_type query parameter, so
        /// this builder only sees configurations of its own type.
        /// </summary>
        private readonly string type;
        /// <summary>
        /// Registry key where SetLasedUsedConfiguration stores the chosen configuration's name and
        /// GetLastedUsedOrDefaultConfiguration reads it back.
        /// </summary>
        private readonly RegistryKey lasedUsedUserAvailableConfigRegKey;
        protected AttributeConfigurationBuilder(
            string type, IProject project,
            IDbAttributeManager galtenixAttributeManager,
            RegistryKey lasedUsedUserAvailableConfigRegKey
            )
            : base(project)
        {
            this.type = type;
            GaltenixAttributeManager = galtenixAttributeManager;
            this.lasedUsedUserAvailableConfigRegKey = lasedUsedUserAvailableConfigRegKey;
        }

        protected IDbAttributeManager GaltenixAttributeManager { get; set; }

        /// <summary>
        /// Supplies the configuration that AllConfigurations places at index 0, ahead of the stored
        /// ones.
        /// </summary>
        protected abstract AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager);

        /// <summary>
        /// gets the lasedused Configuration or if no config name is saved or the config doesn't accit anymore
        /// gets the default one or if none exist the first any
        /// </summary>
        public AttributeConfiguration GetLastedUsedOrDefaultConfiguration(IList<AttributeConfiguration> configurations)
        {
            string lastUsedConfigurationName = Registry.ReadString(lasedUsedUserAvailableConfigRegKey);
            return GetNamedOrDefaultConfiguration(configurations, lastUsedConfigurationName);
        }
        /// <summary>
        /// gets the configuration with name configurationName or if no valid config is found
        /// gets the default one or if none exist the first any
        /// </summary>
        public AttributeConfiguration GetNamedOrDefaultConfiguration(IList<AttributeConfiguration> configurations, string configurationName)
        {
            AttributeConfiguration config = null;
            // A null name skips straight to the default search; matching uses case-sensitive
            // string equality and stops at the first hit, so with duplicate names the earlier
            // entry wins.
            if(configurationName != null)
                foreach (AttributeConfiguration cfg in configurations)
                {
                    if (configurationName == cfg.Name)
                    {
                        config = cfg;
                        break;
                    }
                }
            // Only reached when no name matched; the first configuration flagged IsDefault is
            // taken.
            if(config == null)
                foreach (AttributeConfiguration cfg in configurations)
                    if (cfg.IsDefault)
                    {
                        config = cfg;
                        break;
                    }
            // Last fallback is the first entry, e.g. names [A, B], neither default, asked for C
            // gives A; an empty list makes First throw InvalidOperationException.
            return config ?? configurations.First();
        }
        public bool SetLasedUsedConfiguration(AttributeConfiguration configuration)
        {
            // A null configuration leaves the registry untouched and reports false.
            if(configuration != null)
            {
                Registry.WriteString(lasedUsedUserAvailableConfigRegKey, configuration.Name);
                return true;
            }
            return false;
        }
        public List<AttributeConfiguration> AllConfigurations(IExternalAttributeManager externalAttributeManager)
        {
            List<AttributeConfiguration> result = new List<AttributeConfiguration>
                                                      {
                                                          GetPreBuiltConfigurationInstance(externalAttributeManager)
                                                };
            // Stored configurations are editable only for users whose AdmRights equals 1; the
            // pre-built instance is not changed here.
            bool configIsReadOnly = CSProject.CurrentInstance.CurrentUser.AdmRights != 1;
            IList<AttributeConfiguration> userDefinedConfigurations = GetAllItems();

            userDefinedConfigurations.ForEach(c =>
                                                  {
                                                      c.GaltenixAttributeManager = GaltenixAttributeManager;
                                                      c.IsReadOnly = configIsReadOnly;
                                                      c.BuildAndValidateElements(externalAttributeManager);

                                                  });
            result.AddRange(userDefinedConfigurations);
            return result;
        }
        public List<AttributeConfiguration> AllValidConfigurations(IExternalAttributeManager externalAttributeManager)
        {
            List<AttributeConfiguration> validConfigurations;
            if (TryGetAllValidConfigurations(externalAttributeManager, out validConfigurations))
            {
                return validConfigurations;
            }
            else
            {
                // Callers that cannot go on without a configuration get this exception instead of
                // the false result of TryGetAllValidConfigurations.
                throw new GaltenixException("No valid attribute configuration found! Please make sure that at least one valid configuration exists.");
            }
        }
        public bool TryGetAllValidConfigurations(IExternalAttributeManager externalAttributeManager, out List<AttributeConfiguration> result)
        {
            result = new List<AttributeConfiguration>();

            // AllConfigurations runs anew on each call, so the items are fetched, built and
            // validated again every time.
            foreach(AttributeConfiguration config in AllConfigurations(externalAttributeManager))
            {
                // A configuration is usable when it is available to users or the user has
                // AdmRights 1; a DefaultAttributeConfiguration is instead usable only when its
                // IsDefault flag is set, whatever the rights.
                bool configIsReadOnly = !((config.IsAvailableToUsers) || (CSProject.CurrentInstance.CurrentUser.AdmRights == 1));
                if(config is DefaultAttributeConfiguration)
                    configIsReadOnly = !config.IsDefault;

                if (config.IsValid && !configIsReadOnly)
                {
                    result.Add(config);
                }
            }

            // If no configuration passes, e.g. all are invalid, the method returns false and
            // result is still an empty list, not null.
            if (result.Count == 0)
                return false;
            return true;
        }
        protected override void AfterNewCreated(AttributeConfiguration onItem)
        {
            base.AfterNewCreated(onItem);
            // Tags the new item with this builder's type so the config_type filter in DoGetItems
            // finds it; new items start available to users and not default.
            onItem.LoadValue("config_type", type);
            onItem.LoadValue("available_to_users", true);
            onItem.LoadValue("is_default", false);
        }

        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            // Columns of external_app_configuration under alias conf; Type is the only one passed
            // true as isReadOnly, and ID uses a serial definition.
            List<DbAttributeDefinition> result = new List<DbAttributeDefinition>
                                                     {
                                                         new DbSerialAttributeDefinition("ID", "conf", "id"),
                                                         new DbValueAttributeDefinition("Type", "conf", "config_type", true, false, new AttributeType(AttributeStorageType.Text, AttributeUnitType.ID)),
                                                         new DbValueAttributeDefinition("Name", "conf", "name", false, false, new AttributeType(AttributeUnitType.Text)),
                                                         new DbValueAttributeDefinition("IsAvailableToUsers", "conf", "available_to_users", false, false, new AttributeType(AttributeUnitType.Logic)),
                                                         new DbValueAttributeDefinition("IsDefault", "conf", "is_default", false, false, new AttributeType(AttributeUnitType.Logic))
                                                     };
            return result;
        }

        protected override void DoGetItems(IList<AttributeConfiguration> listToPopulate, ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter)
        {
            // Restricts the query to rows whose config_type equals this builder's type, bound as
            // an Npgsql parameter, and hands the name attribute definition and the caller's filter
            // to GetItemsHelper.
            GetItemsHelper(listToPopulate, attributesToLoad,
                           " FROM external_app_configuration conf ", " WHERE config_type = :config_type", 
                           filter, GetAttributeDefinition("name"),
                           new Npgsql.NpgsqlParameter("config_type", type)
                );
        }
    }
}
