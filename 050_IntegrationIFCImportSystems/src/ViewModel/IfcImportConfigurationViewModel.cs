/*
 * Edits a top-level import configuration's name and domain, saving the entity after each change,
 * and wraps each of its component configurations in an IfcImportComponentConfigurationViewModel.
 */
using System.Collections.ObjectModel;
using Domain;
using Domain.Ifc;
using Domain.Services.Filter;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Desktop.Common.Filter;

namespace Integration.IFCImport.Systems.ViewModel
{
	public class IfcImportConfigurationViewModel : ViewModelBase
	{
		private readonly DbItemPersisterBase<TdbIfcImportConfiguration> persister;
		private string name;
		private string domain;
		private ObservableCollection<IfcImportComponentConfigurationViewModel> componentConfigurationViewModels;

		public IfcImportConfigurationViewModel(TdbIfcImportConfiguration tdbIfcImportConfiguration, IUser user, IItemPropertyMapperFactory itemPropertyMapperFactory, ISearchColumnDefinitionBuilder searchColumnDefinitionBuilder, ISearchFactory searchFactory, ISqlExecuter sqlExecuter)
		{
			persister = new DbItemPersisterBase<TdbIfcImportConfiguration>(DbItemMapperManager.GetInstance<TdbIfcImportConfiguration>(), sqlExecuter);
			// Assigned before Name and Domain because their setters write into this entity and
			// save it; a non-null name or domain therefore saves during construction.
			TdbIfcImportConfiguration = tdbIfcImportConfiguration;
			Name = tdbIfcImportConfiguration.Name;
			Domain = tdbIfcImportConfiguration.Domain;
			ComponentConfigurationViewModels = new ObservableCollection<IfcImportComponentConfigurationViewModel>();
			// One component view model per stored component configuration; each saves its own
			// entity while being built.
			foreach (var componentConfig in tdbIfcImportConfiguration.TdbIfcImportComponentConfigurations)
			{
				ComponentConfigurationViewModels.Add(new IfcImportComponentConfigurationViewModel(componentConfig, user, itemPropertyMapperFactory, searchColumnDefinitionBuilder, searchFactory, sqlExecuter));
			}
		}

		public TdbIfcImportConfiguration TdbIfcImportConfiguration { get; set; }

		public string Name
		{
			get => name;
			set
			{
				if (Equals(name, value)) return;
				name = value;
				Notify(nameof(Name));
				TdbIfcImportConfiguration.Name = value;
				Save();
				// Notified after Save, since the combined label depends on the name.
				Notify(nameof(DomainAndName));
			}
		}

		public string Domain
		{
			get => domain;
			set
			{
				if (Equals(domain, value)) return;
				domain = value;
				Notify(nameof(Domain));
				Notify(nameof(DomainAndName));
				TdbIfcImportConfiguration.Domain = value;
				Save();
			}
		}

		/// <summary>
		/// Domain "A" and name "B" give "A: B"; a null part becomes empty, so a name alone gives ":
		/// B".
		/// </summary>
		public string DomainAndName => domain + ": " + name;

		public ObservableCollection<IfcImportComponentConfigurationViewModel> ComponentConfigurationViewModels
		{
			get => componentConfigurationViewModels;
			// Assigning a new collection only notifies; it does not change the entity's component
			// list.
			set
			{
				if (Equals(componentConfigurationViewModels, value)) return;
				componentConfigurationViewModels = value;
				Notify(nameof(ComponentConfigurationViewModels));
			}
		}

		public void Save()
		{
			persister.Save(TdbIfcImportConfiguration);
		}

		public void Delete()
		{
			persister.Delete(TdbIfcImportConfiguration);
		}
	}
}
