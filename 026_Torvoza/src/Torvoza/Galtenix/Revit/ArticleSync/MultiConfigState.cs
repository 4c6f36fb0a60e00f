/*
 * Holds the attribute configurations loaded for a sync together with the user's optional
 * single-sync selection, and answers questions about them. The properties read the selection when
 * one is present and fall back to defaults otherwise. GetMergedConfig and
 * GetConfigAttributesToLoad pass the stored configurations, selection and collaborators on to the
 * provider and loader supplied at construction. Config groups are rebuilt from all configurations
 * on each call that needs them.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
	public class MultiConfigState
	{
		private readonly IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations;
		private readonly Maybe<SingleSyncAttributeConfigurationSelection> userSelectedAttributeConfigurations;
		private readonly IItemCategoryAttributeConfigurationProvider syncAttributeconfigurationProvider;
		private readonly IAttributeConfigurationBuilderRead configBuilder;
		private readonly ICategoryConfigurationGroupFactory groupConfigsImpl;
		private readonly IExternalAttributeManager externalManager;
		private readonly IGetConfigAttributesToLoad getAttributesImpl;

		public MultiConfigState(
			IItemCategoryAttributeConfigurationProvider syncAttributeconfigurationProvider,
			IExternalAttributeManager externalManager,
			IAttributeConfigurationBuilderRead configBuilder,
			ICategoryConfigurationGroupFactory groupConfigsImpl,
			IGetConfigAttributesToLoad getAttributesImpl,
			IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations,
			Maybe<SingleSyncAttributeConfigurationSelection> userSelectedAttributeConfigurations)
		{
			this.attributeConfigurations = attributeConfigurations;
			this.syncAttributeconfigurationProvider = syncAttributeconfigurationProvider;
			this.externalManager = externalManager;
			this.configBuilder = configBuilder;
			this.groupConfigsImpl = groupConfigsImpl;
			this.userSelectedAttributeConfigurations = userSelectedAttributeConfigurations;
			this.getAttributesImpl = getAttributesImpl;
		}

		public IEnumerable<IAttributeConfigurationPersisted> AttributeConfigurations
		{
			get { return attributeConfigurations; }
		}

		/// <summary>
		/// Yields the configurations chosen in the selection, or an empty sequence when there is no
		/// selection.
		/// </summary>
		public IEnumerable<IAttributeConfigurationPersisted> AllSelectedAttributeConfigurations
		{
			get
			{
				return userSelectedAttributeConfigurations
					.Take(x => x.SelectedAttributeConfigurations)
					.Else(Enumerable.Empty<IAttributeConfigurationPersisted>);
			}
		}

		public IEnumerable<DbAttributeDefinition> GetConfigAttributesToLoad()
		{
			return getAttributesImpl.GetConfigAttributes(AttributeConfigurations, userSelectedAttributeConfigurations);
		}

		/// <summary>
		/// Reports whether the selection carries a category configuration override; without a
		/// selection the answer is false.
		/// </summary>
		public bool UserHasAlreadyMadeASingleSyncOverride
		{
			get
			{
				return userSelectedAttributeConfigurations
					.Take(x => x.HasCategoryConfigOverride)
					.Else(() => false);
			}
		}

		/// <summary>
		/// With a selection that has an override, this is true when any non-null selected
		/// configuration has an applies-to limitation. With no selection or no override, it is true
		/// when any group built from all configurations is currently a sub-configuration.
		/// </summary>
		public bool CalculateNumbersOfConfigsInUse
		{
			get
			{
				return userSelectedAttributeConfigurations
					.If(x => x.HasCategoryConfigOverride)
					.Take(x => x.SelectedAttributeConfigurations.Any(
						config => config != null && config.HasApplicableToLimitation))
					.Else(() => AnyConfigGroupHasSubConfiguration());
			}
		}

		public IAttributeConfigurationExtended GetMergedConfig(IHaveCategory item)
		{
			return syncAttributeconfigurationProvider.GetAttributeConfigurationForSyncing(
				item,
				userSelectedAttributeConfigurations,
				AttributeConfigurations,
				configBuilder,
				externalManager);
		}

		/// <summary>
		/// Groups are not cached; each call builds them again through the factory.
		/// </summary>
		private IEnumerable<ICategoryConfigurationGroup> GetConfigGroups()
		{
			return groupConfigsImpl.Build(AttributeConfigurations);
		}

		private bool AnyConfigGroupHasSubConfiguration()
		{
			return GetConfigGroups().Any(g => g.GetCurrentConfigurationIfSubConfig() != null);
		}
	}
}
