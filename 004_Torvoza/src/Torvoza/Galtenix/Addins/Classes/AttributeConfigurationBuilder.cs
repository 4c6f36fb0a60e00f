/*
 * Supplies attribute configurations of one type. It reads stored configurations and their elements
 * from the item cache and puts a subclass-built configuration in front of them. It then filters
 * the list down to valid configurations that the current user may see. The name of the last-used
 * configuration is kept in a registry key, and that name, or else the default-flagged
 * configurations, selects the base configurations. Several configurations can be merged into one
 * runtime configuration that holds all their elements. Subclasses only supply the prebuilt
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Infrastructure;
using Torvoza.Galtenix.Classes.Registry;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Domain.Services;

namespace Torvoza.Galtenix.Addins.Classes
{
	public abstract class AttributeConfigurationBuilder : IAttributeConfigurationBuilderWrite, IAttributeConfigurationBuilderRead
	{
		private readonly string type;
		private readonly Torvoza.Galtenix.Classes.Registry.Registry.IKey lastUsedUserAvailableConfigRegKey;
		private readonly IUserPermission currentUser;
		private readonly IItemCache cache;

		protected AttributeConfigurationBuilder(string type, IConfigurationAttributeDefinitionManager galtenixAttributeManager, Torvoza.Galtenix.Classes.Registry.Registry.IKey lastUsedUserAvailableConfigRegKey,
			IUserPermission currentUser, IItemCache cache)
		{
			GaltenixAttributeManager = galtenixAttributeManager;
			this.type = type;
			this.lastUsedUserAvailableConfigRegKey = lastUsedUserAvailableConfigRegKey;
			this.currentUser = currentUser;
			this.cache = cache;
		}

		public IConfigurationAttributeDefinitionManager GaltenixAttributeManager { get; private set; }

		/// <summary>
		/// Only configurations without an applicable-to limitation are considered, and the one
		/// named in the registry is preferred. An unknown stored name falls back to the
		/// default-flagged configurations, and then to all candidates.
		/// </summary>
		IEnumerable<IAttributeConfigurationPersisted> IAttributeConfigurationBuilderWrite.GetLastUsedOrDefaultBaseConfigurations(IEnumerable<IAttributeConfigurationPersisted> configurations)
		{
			var lastUsedName = Torvoza.Galtenix.Classes.Registry.Registry.ReadString(lastUsedUserAvailableConfigRegKey);
			return GetNamedOrDefaultConfiguration(configurations.Where((config) => !config.HasApplicableToLimitation),
				new List<string> {lastUsedName});

		}

		/// <summary>
		/// Both managers are ignored; the result carries only the given name and elements.
		/// </summary>
		public IAttributeConfigurationExtended CreateNewValidItem(IExternalAttributeManager externalAttributeManager,
			IConfigurationAttributeDefinitionManager dbAttributeManager, List<IAttributeConfigurationElement> elements = null, string name = "")
		{
			return new RuntimeAttributeConfiguration(name, elements);
		}

		/// <summary>
		/// Returns the configurations whose names are listed. If none match or no names are given,
		/// it returns the default-flagged ones. If there are still none, it returns the whole input
		/// unchanged. Example: names {"A"} with A and default B gives A; names {"C"} gives B; with
		/// no default, it gives A and B.
		/// </summary>
		public IEnumerable<IAttributeConfigurationPersisted> GetNamedOrDefaultConfiguration(IEnumerable<IAttributeConfigurationPersisted> configurations,
			IEnumerable<string> configurationNames)
		{
			IList<IAttributeConfigurationPersisted> result = new List<IAttributeConfigurationPersisted>();
			if (configurationNames != null && configurationNames.Any())
			{
				foreach (var config in configurations)
				{
					if (configurationNames.Contains(config.Name))
					{
						result.Add(config);
					}
				}
			}
			if (!result.Any())
			{
				foreach (var config in configurations)
				{
					if (config.IsDefault)
					{
						result.Add(config);
					}
				}
			}
			return result.Any() ? result : configurations;
		}

		/// <summary>
		/// Stores the name in the registry key that GetLastUsedOrDefaultBaseConfigurations reads. A
		/// null configuration writes nothing and returns false.
		/// </summary>
		public bool SetLastUsedConfiguration(IAttributeConfigurationPersisted configuration)
		{
			if (configuration != null)
			{
				Torvoza.Galtenix.Classes.Registry.Registry.WriteString(lastUsedUserAvailableConfigRegKey, configuration.Name);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The builder's type is stamped on the new configuration, so GetAllItems can find it once
		/// it is cached. It starts as available to users and not default.
		/// </summary>
		public AttributeConfiguration NewAttributeConfiguration()
		{
			return new AttributeConfiguration
			{
				Type = type,
				AvailableToUsers = true,
				IsDefault = false
			};
		}

		/// <summary>
		/// The read interface delegates to the write implementation, so both interfaces return the
		/// same selection.
		/// </summary>
		IEnumerable<IAttributeConfigurationExtended> IAttributeConfigurationBuilderRead.GetLastUsedOrDefaultBaseConfigurations(IEnumerable<IAttributeConfigurationPersisted> configurations)
		{
			return ((IAttributeConfigurationBuilderWrite) this).GetLastUsedOrDefaultBaseConfigurations(configurations);
		}

		/// <summary>
		/// The prebuilt instance always comes first. Each cached item then gets the attribute
		/// manager and is made read-only unless the user is an add-on admin. Its elements are built
		/// and validated against the external manager before it is added.
		/// </summary>
		public List<IAttributeConfigurationPersisted> AllConfigurations(IExternalAttributeManager externalAttributeManager)
		{
			var result = new List<IAttributeConfigurationPersisted> {GetPreBuiltConfigurationInstance(externalAttributeManager)};
			var configIsReadOnly = !currentUser.IsAddonAdmin;
			var items = GetAllItems();
			items.ForEach(c =>
			{
				c.GaltenixConfigAttributeManager = GaltenixAttributeManager;
				c.IsReadOnly = configIsReadOnly;
				c.BuildAndValidateElements(externalAttributeManager);
			});

			result.AddRange(items);
			return result;
		}
		/// <summary>
		/// An empty result becomes a GaltenixException instead of an empty list.
		/// </summary>
		public List<IAttributeConfigurationPersisted> AllValidConfigurations(IExternalAttributeManager externalAttributeManager)
		{
			List<IAttributeConfigurationPersisted> result;
			if (TryGetAllValidConfigurations(externalAttributeManager, out result))
			{
				return result;
			}
			throw new GaltenixException("No valid attribute configuration found! Please make sure that at least one valid configuration exists.");
		}

		public bool TryGetAllValidConfigurations(IExternalAttributeManager externalAttributeManager, out List<IAttributeConfigurationPersisted> result)
		{
			var allConfigs = AllConfigurations(externalAttributeManager);
			return TryGetAllValidConfigurations(externalAttributeManager, out result, allConfigs);
		}

		public bool TryGetAllValidConfigurations(IExternalAttributeManager externalAttributeManager,
			out List<IAttributeConfigurationPersisted> result, IEnumerable<IAttributeConfigurationPersisted> allConfigs)
		{
			result = new List<IAttributeConfigurationPersisted>();

			// DefaultAttributeConfiguration instances are held back. Only the first of them is
			// added, and only when no other kept configuration is flagged default.
			var defaultConfigs = allConfigs.Where(config => config is DefaultAttributeConfiguration);
			foreach (var config in allConfigs.Except(defaultConfigs))
			{
				// Add-on admins also see configurations that are not available to users.
				var applicableToUser = (config.AvailableToUsers || currentUser.IsAddonAdmin);
				if (config.IsValid & applicableToUser)
				{
					result.Add(config);
				}
			}

			if (!result.Any(config => config.IsDefault) && defaultConfigs.Any())
			{
				result.Add(defaultConfigs.First());
			}

			if (result.Count == 0)
			{
				return false;
			}

			return true;

		}

		/// <summary>
		/// Elements are appended in input order, skipping null configurations and null elements.
		/// The name joins all input names with " + ", for example "A + B". The attribute manager
		/// comes from the first configuration, so an empty input throws.
		/// </summary>
		public IAttributeConfigurationExtended MergeConfigs(IEnumerable<IAttributeConfigurationExtended> configs, IExternalAttributeManager externalAttributeManager)
		{
			var elements = new List<IAttributeConfigurationElement>();
			var configurationsToMerge = LoadConfigurations(configs).AsList();

			configurationsToMerge.IgnoreNulls().ForEach(config =>
			{
				config.Elements.IgnoreNulls().ForEach(elements.Add);
			});

			return CreateNewValidItem(externalAttributeManager, configurationsToMerge.First().GaltenixConfigAttributeManager,
				elements, string.Join(" + ", configs.Select(x => x.Name)));
		}

		/// <summary>
		/// Cast throws when an input does not implement IAttributeConfigurationPersisted; AsList in
		/// MergeConfigs forces this check.
		/// </summary>
		private IEnumerable<IAttributeConfigurationPersisted> LoadConfigurations(IEnumerable<IAttributeConfigurationExtended> configurations)
		{
			return configurations.Cast<IAttributeConfigurationPersisted>();
		}

		/// <summary>
		/// Keeps the cached configurations of this builder's type and attaches to each one the
		/// cached elements whose Configuration equals its Id. The element cache is scanned once per
		/// configuration.
		/// </summary>
		private IEnumerable<IAttributeConfigurationPersisted> GetAllItems()
		{
			var allConfigs = cache.Items<AttributeConfiguration>().Where(x => x.Type == type).AsList();
			foreach (var configuration in allConfigs)
			{
				configuration.Elements = cache.Items<AttributeConfigurationElement>().Where(x => x.Configuration == configuration.Id).Cast<IAttributeConfigurationElement>().AsList();
			}
			return allConfigs;
		}
		/// <summary>
		/// Subclasses supply the built-in configuration that AllConfigurations places first.
		/// </summary>
		protected abstract IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager);
	}
}
