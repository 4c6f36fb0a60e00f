/*
 * Edits one stored mapping between an IFC attribute and an application attribute, and writes each
 * change straight to the database through its own persister. The configuration's TypeEnum picks
 * both the property mapper and the entity type (Occurrence for instance, Article for type) behind
 * a lazily built FilterAttributeViewModel. The selection setters write into the wrapped entity and
 * call Save, and the filter view model's Changed event feeds its selection back into
 * SelectedGaltenixAttribute. Saving is suspended while the constructor loads the initial values.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Desktop.Common.Filter;
using Desktop.Common.Filter.ViewModels;
using Domain;
using Domain.Ifc;
using Domain.Services.Filter;
using Domain.Services.Filter.Serialization;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.AvailabilityRules;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Integration.IFCImport.Systems.ViewModel
{
	public class IfcImportComponentAttributeConfigurationViewModel : ViewModelBase
	{
		private readonly IItemPropertyMapper itemPropertyMapper;
		private readonly IUser user;
		private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
		private readonly ISearchColumnDefinitionBuilder searchColumnDefinitionBuilder;
		private readonly ISearchFactory searchFactory;
		private readonly DbItemPersisterBase<TdbIfcImportComponentAttributeConfiguration> persister;

		private FilterAttributeViewModel filterAttributeViewModel;
		/// <summary>
		/// Occurrence or Article, fixed in the constructor; used for the search and for
		/// SetSelectedAttribute.
		/// </summary>
		private readonly System.Type galtenixAttributeType;
		/// <summary>
		/// True only while the constructor runs, so the setters it calls update state without
		/// writing to the database.
		/// </summary>
		private readonly bool suspendSaving;
		private ObservableCollection<string> ifcAttributes;
		private string selectedIfcAttribute;
		private AttributeDefinition selectedGaltenixAttribute;

		public IfcImportComponentAttributeConfigurationViewModel(TdbIfcImportComponentAttributeConfiguration tdbIfcImportComponentConfiguration, IUser user, IItemPropertyMapperFactory itemPropertyMapperFactory, ISearchColumnDefinitionBuilder searchColumnDefinitionBuilder, ISearchFactory searchFactory, ISqlExecuter sqlExecuter)
		{
			this.user = user;
			this.itemPropertyMapperFactory = itemPropertyMapperFactory;
			itemPropertyMapper = tdbIfcImportComponentConfiguration.TypeEnum == ConfigurationAttributeType.Instance
				? itemPropertyMapperFactory.Get<Occurrence>()
				: itemPropertyMapperFactory.Get<Article>();
			this.searchColumnDefinitionBuilder = searchColumnDefinitionBuilder;
			this.searchFactory = searchFactory;
			persister = new DbItemPersisterBase<TdbIfcImportComponentAttributeConfiguration>(DbItemMapperManager.GetInstance<TdbIfcImportComponentAttributeConfiguration>(), sqlExecuter);

			// Any TypeEnum other than Instance or Type throws here, after the mapper above has
			// already fallen back to Article.
			switch (tdbIfcImportComponentConfiguration.TypeEnum)
			{
				case ConfigurationAttributeType.Instance: galtenixAttributeType = typeof(Occurrence); break;
				case ConfigurationAttributeType.Type: galtenixAttributeType = typeof(Article); break;
				default: throw new System.ComponentModel.InvalidEnumArgumentException();
			}

			suspendSaving = true;
			IfcComponentAttributeConfiguration = tdbIfcImportComponentConfiguration;
			IfcAttributes = GetIfcAttributes();
			SelectedIfcAttribute = tdbIfcImportComponentConfiguration.IfcAttribute;
			// Only a null stored attribute falls back to the first entry of the filter list, and
			// First throws if that list is empty; this first access also builds the filter view
			// model.
			var galtenixAttribute = tdbIfcImportComponentConfiguration.GaltenixAttribute ?? FilterAttributeViewModel.AttributeList.First().StringId;
			// The lookup result is ignored; if it leaves attribute null, the setter below returns
			// early because the field is still null, so the entity keeps its stored value.
			itemPropertyMapper.TryGetPropertyRecursiveById(galtenixAttribute, out AttributeDefinition attribute);
			SelectedGaltenixAttribute = attribute;
			// Subscribed only after the initial selection is set, so that set does not come back
			// through the handler.
			FilterAttributeViewModel.Changed += OnFilterAttributeViewModelChanged;
			suspendSaving = false;
		}

		public TdbIfcImportComponentAttributeConfiguration IfcComponentAttributeConfiguration { get; set; }

		public ObservableCollection<string> IfcAttributes
		{
			get => ifcAttributes;
			private set
			{
				if (Equals(ifcAttributes, value)) return;
				ifcAttributes = value;
				Notify(nameof(IfcAttributes));
			}
		}

		public string SelectedIfcAttribute
		{
			get => selectedIfcAttribute;
			set
			{
				if (Equals(selectedIfcAttribute, value)) return;
				// Writes the field and the entity in one step, so Save persists the new name.
				selectedIfcAttribute = IfcComponentAttributeConfiguration.IfcAttribute = value;
				Notify(nameof(SelectedIfcAttribute));
				Save();
			}
		}

		public AttributeDefinition SelectedGaltenixAttribute
		{
			get => selectedGaltenixAttribute;
			set
			{
				if (Equals(selectedGaltenixAttribute, value)) return;
				selectedGaltenixAttribute = value;
				Notify(nameof(SelectedGaltenixAttribute));
				// If this raises Changed, the handler sets this property to the same value and the
				// Equals guard ends the round trip.
				FilterAttributeViewModel.SetSelectedAttribute(galtenixAttributeType, value);
				// A cleared selection is stored as an empty string, not null, so the constructor's
				// null fallback does not apply to it on reload.
				IfcComponentAttributeConfiguration.GaltenixAttribute = value == null ? string.Empty : value.StringId;
				Save();
			}
		}

		public FilterAttributeViewModel FilterAttributeViewModel
		{
			get
			{
				// Built on first use; when the search or mapper is null nothing is cached and the
				// next access tries again.
				if (filterAttributeViewModel == null && filterAttributeViewModel == null)
				{
					var search = CreateSearch(Language.GetLang("LANG_SEARCH"), galtenixAttributeType, null);

					if (search == null || itemPropertyMapper == null) return null;

					var optionalEntityTypes = search.OptionalEntityTypes.ToList();
					var columnDefinitions = searchColumnDefinitionBuilder.GetDefaultSearchColumnDefinitions(itemPropertyMapper.TargetType, Enumerable.Empty<AttributeDefinition>());
					// Read-only attributes are dropped so only writable ones can be chosen.
					columnDefinitions = columnDefinitions.Where(x => !x.Attribute.IsReadOnly).ToList();

					filterAttributeViewModel = new FilterAttributeViewModel(columnDefinitions, search.ApplicableToEntity, optionalEntityTypes, new NoReadOnlyHierarchyAvailabilityRulesProvider(), itemPropertyMapperFactory, true);
				}
				return filterAttributeViewModel;
			}
		}

		public void Save()
		{
			if (suspendSaving) return;
			persister.Save(IfcComponentAttributeConfiguration);
		}

		public void Delete()
		{
			persister.Delete(IfcComponentAttributeConfiguration);
		}

		private static ObservableCollection<string> GetIfcAttributes()
		{
			return new ObservableCollection<string>
			{
				"IfcAttributeName",
				"ApplicableOccurrence",
				"Name",
				"PredefinedType"
			};
		}

		/// <summary>
		/// Create a temporary search, which is not saved into the database.
		/// </summary>
		private ISearch CreateSearch(string name, System.Type entityType, IFilterFactory filterFactory)
		{
			var filterDefinition = CreateFilterDefinition(name, entityType);
			// With no filter factory, as in the call from the FilterAttributeViewModel getter, the
			// definition text stays unset.
			if (filterFactory != null) filterDefinition.Definition = new SerializedFilter(entityType, filterFactory).ToString();
			return searchFactory.CreateSearch(entityType, filterDefinition, filterFactory, false);
		}

		private FilterDefinition CreateFilterDefinition(string name, System.Type entityType)
		{
			// Marked shared and stamped with the current user's name and email.
			return new FilterDefinition
			{
				Name = name,
				EntityType = entityType,
				EntityTypeName = entityType.Name,
				Shared = true,
				User = new GaltenixUser
				{
					Username = user.UserName,
					FirstName = user.FirstName,
					LastName = user.LastName,
					Email = user.Email
				}
			};
		}

		private void OnFilterAttributeViewModelChanged()
		{
			// Maps the filter's selection to its attribute, or to null when nothing is selected.
			SelectedGaltenixAttribute = filterAttributeViewModel.SelectedAttribute == null ? null : filterAttributeViewModel.SelectedAttribute.Attribute;
		}
	}
}
