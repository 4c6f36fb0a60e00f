/*
 * Base for property panels. A subclass builds the PropertyViewModel rows, and the base stores
 * them, sets up the WPF default collection view to group by GroupLabel and sort by GroupOrder then
 * Label, and notifies bindings. Changes of configuration, of the GetInstanceProperties flag or of
 * a subclass's subject all go through UpdateProperties, so every rebuild is grouped the same way.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Frontend.WPF.ViewModel;
using Integration.IFCImport.Systems.ImportConfiguration;

namespace Integration.IFCImport.Systems.ViewModel
{
    public abstract class PropertiesViewModel : ViewModelBase
    {
        List<PropertyViewModel> properties;
        TdbImportConfiguration importConfiguration;
        string propertiesInfo;
        bool showInstanceProperties;

        protected abstract List<PropertyViewModel> BuildProperties();

        public string PropertiesInfo
        {
            get { return propertiesInfo; }
            protected set
            {
                propertiesInfo = value;
                OnPropertyChanged("PropertiesInfo");
            }
        }

        public List<PropertyViewModel> Properties
        {
            get
            {
                return properties;
            }
        }

        public bool GetInstanceProperties
        {
            get { return showInstanceProperties; }
            set
            {
                showInstanceProperties = value;
                UpdateProperties();
            }
        }

        protected TdbImportConfiguration ImportConfiguration
        {
            get { return importConfiguration; }
        }

        public void SetCurrentConfiguration(TdbImportConfiguration configuration)
        {
            // The configuration is stored before rebuilding because BuildProperties overrides read
            // ImportConfiguration to decide attribute mappings.
            importConfiguration = configuration;
            {
                UpdateProperties();
                OnPropertyChanged("Properties");
            }
        }

        public void ClearProperties()
        {
            PropertiesInfo = string.Empty;
            properties = null;
            OnPropertyChanged("Properties");
        }

        protected void UpdateProperties()
        {
            properties = BuildProperties();

            // GetDefaultView returns the view WPF binds for this particular list object. The shown
            // overrides return a new list on each build, so grouping and sorting have to be set up
            // again on every rebuild.
            var view = CollectionViewSource.GetDefaultView(properties);

            // DeferRefresh holds back refreshing until disposal, so the clears and adds below
            // cause one refresh instead of one per change.
            using (view.DeferRefresh())
            {
                view.GroupDescriptions.Clear();
                view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(PropertyViewModel.GroupLabel)));
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new SortDescription(nameof(PropertyViewModel.GroupOrder), ListSortDirection.Ascending));
                view.SortDescriptions.Add(new SortDescription(nameof(PropertyViewModel.Label), ListSortDirection.Ascending));
            }

            OnPropertyChanged("Properties");
        }
    }
}
