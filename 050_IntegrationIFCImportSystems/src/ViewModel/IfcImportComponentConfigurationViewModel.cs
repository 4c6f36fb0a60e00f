/*
 * Edits one component configuration: its semicolon-separated list of IFC classes and its instance
 * and type attribute mappings. The class string is split into IfcImportClassViewModel items, and
 * any add, remove or rename of an item joins the list back into the entity and saves it. Attribute
 * configurations are split by their Type text into two child collections. Each child saves or
 * deletes its own row, while this class saves only the component entity.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Domain;
using Domain.Ifc;
using Domain.Services.Filter;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Desktop.Common.Filter;

namespace Integration.IFCImport.Systems.ViewModel
{
	public class IfcImportComponentConfigurationViewModel : ViewModelBase
	{
		private readonly DbItemPersisterBase<TdbIfcImportComponentConfiguration> persister;
		private string ifcClassesJoined;
		private ObservableCollection<IfcImportClassViewModel> ifcClassesList;
		private ObservableCollection<IfcImportComponentAttributeConfigurationViewModel> instanceAttributeViewModels;
		private ObservableCollection<IfcImportComponentAttributeConfigurationViewModel> typeAttributeViewModels;

		public IfcImportComponentConfigurationViewModel(TdbIfcImportComponentConfiguration ifcImportConfiguration, IUser user, IItemPropertyMapperFactory itemPropertyMapperFactory, ISearchColumnDefinitionBuilder searchColumnDefinitionBuilder, ISearchFactory searchFactory, ISqlExecuter sqlExecuter)
		{
			IfcImportConfiguration = ifcImportConfiguration;
			persister = new DbItemPersisterBase<TdbIfcImportComponentConfiguration>(DbItemMapperManager.GetInstance<TdbIfcImportComponentConfiguration>(), sqlExecuter);
			// A null or empty string gives an empty list instead of one blank class;
			// "IfcWall;IfcSlab" gives two items.
			IfcClassesList = ifcImportConfiguration.IfcClasses.IsNullOrEmpty() ? new ObservableCollection<IfcImportClassViewModel>() : new ObservableCollection<IfcImportClassViewModel>(ifcImportConfiguration.IfcClasses.Split(';').Select(x => CreateIfcClassViewModel(x)));
			// Joins and saves at once, so constructing the view model writes the entity back.
			OnIfcClassesListChanged(IfcClassesList);
			// Subscribed after the initial call; adding or removing an item joins the list again
			// and saves.
			IfcClassesList.CollectionChanged += delegate (object sender, NotifyCollectionChangedEventArgs args) { OnIfcClassesListChanged((ObservableCollection<IfcImportClassViewModel>)sender); };
			// Only entries whose Type is exactly "instance" or "type" get a child view model;
			// others are left out of both collections.
			InstanceAttributeViewModels = new ObservableCollection<IfcImportComponentAttributeConfigurationViewModel>(
				ifcImportConfiguration.ComponentAttributeConfigurations.Where(x => x.Type == "instance").Select(x => new IfcImportComponentAttributeConfigurationViewModel(x, user, itemPropertyMapperFactory, searchColumnDefinitionBuilder, searchFactory, sqlExecuter)));
			TypeAttributeViewModels = new ObservableCollection<IfcImportComponentAttributeConfigurationViewModel>(
				ifcImportConfiguration.ComponentAttributeConfigurations.Where(x => x.Type == "type").Select(x => new IfcImportComponentAttributeConfigurationViewModel(x, user, itemPropertyMapperFactory, searchColumnDefinitionBuilder, searchFactory, sqlExecuter)));
		}

		public TdbIfcImportComponentConfiguration IfcImportConfiguration { get; set; }

		public string IfcClassesJoined
		{
			get => ifcClassesJoined;
			private set
			{
				if (Equals(ifcClassesJoined, value)) return;
				ifcClassesJoined = value;
				Notify(nameof(IfcClassesJoined));
			}
		}

		public ObservableCollection<IfcImportClassViewModel> IfcClassesList
		{
			get => ifcClassesList;
			private set
			{
				if (Equals(ifcClassesList, value)) return;
				ifcClassesList = value;
				Notify(nameof(IfcClassesList));
			}
		}

		public ObservableCollection<IfcImportComponentAttributeConfigurationViewModel> InstanceAttributeViewModels
		{
			get => instanceAttributeViewModels;
			private set
			{
				if (Equals(instanceAttributeViewModels, value)) return;
				instanceAttributeViewModels = value;
				Notify(nameof(InstanceAttributeViewModels));
				// Replaces the entity's instance entries with those of the new collection; this
				// sync runs only when a collection is assigned, not on later Add or Remove.
				this.IfcImportConfiguration.ComponentAttributeConfigurations.RemoveWhere(x => x.Type == "instance");
				this.IfcImportConfiguration.ComponentAttributeConfigurations.AddRangeUnique(value.Select(x => x.IfcComponentAttributeConfiguration));
			}
		}

		public ObservableCollection<IfcImportComponentAttributeConfigurationViewModel> TypeAttributeViewModels
		{
			get => typeAttributeViewModels;
			private set
			{
				if (Equals(typeAttributeViewModels, value)) return;
				typeAttributeViewModels = value;
				Notify(nameof(TypeAttributeViewModels));
				// Same sync as above, for "type" entries.
				this.IfcImportConfiguration.ComponentAttributeConfigurations.RemoveWhere(x => x.Type == "type");
				this.IfcImportConfiguration.ComponentAttributeConfigurations.AddRangeUnique(value.Select(x => x.IfcComponentAttributeConfiguration));
			}
		}

		public IfcImportClassViewModel CreateIfcClassViewModel(string ifcClassName)
		{
			var ifcClassViewModel = new IfcImportClassViewModel(ifcClassName);
			// Renaming a class raises PropertyChanged, which joins the whole list again and saves.
			ifcClassViewModel.PropertyChanged += delegate (object sender, PropertyChangedEventArgs args) { OnIfcClassesListChanged(IfcClassesList); };
			return ifcClassViewModel;
		}

		public void AddIfcClasseToList(string ifcClassName)
		{
			var ifcClassViewModel = CreateIfcClassViewModel(ifcClassName);
			IfcClassesList.Add(ifcClassViewModel);
		}

		public void RemoveIfcClasseFromList(IfcImportClassViewModel ifcClassName)
		{
			IfcClassesList.Remove(ifcClassName);
		}

		public void AddInstanceAttributeViewModel(IfcImportComponentAttributeConfigurationViewModel instanceAttributeViewModel)
		{
			// The child is saved right after being added; the entity's attribute list is not
			// changed here.
			this.InstanceAttributeViewModels.Add(instanceAttributeViewModel);
			instanceAttributeViewModel.Save();
		}

		public void AddTypeAttributeViewModel(IfcImportComponentAttributeConfigurationViewModel typeAttributeViewModel)
		{
			this.TypeAttributeViewModels.Add(typeAttributeViewModel);
			typeAttributeViewModel.Save();
		}

		public void RemoveInstanceAttributeViewModel(IfcImportComponentAttributeConfigurationViewModel instanceAttributeViewModel)
		{
			// Removes the child from the collection, then deletes its row from the database.
			InstanceAttributeViewModels.Remove(instanceAttributeViewModel);
			instanceAttributeViewModel.Delete();
		}

		public void RemoveTypeAttributeViewModel(IfcImportComponentAttributeConfigurationViewModel typeAttributeViewModel)
		{
			TypeAttributeViewModels.Remove(typeAttributeViewModel);
			typeAttributeViewModel.Delete();
		}

		public void Save()
		{
			// Saves only the component entity; attribute rows are saved by their own view models.
			persister.Save(IfcImportConfiguration);
		}

		public void Delete()
		{
			persister.Delete(IfcImportConfiguration);
		}

		private void OnIfcClassesListChanged(System.Collections.Generic.IList<IfcImportClassViewModel> sender)
		{
			// string.Join uses each item's ToString, the bare class name, so items IfcWall and
			// IfcSlab give "IfcWall;IfcSlab" in both the property and the entity.
			IfcClassesJoined = IfcImportConfiguration.IfcClasses = string.Join(";", sender);
			Save();
		}
	}
}
