/*
 * Supplies a list of PropertyViewModel items for display, grouped and sorted through the WPF
 * default collection view. The abstract base holds the list, an info caption and the current
 * import configuration, and subclasses decide what BuildProperties returns. Changing the
 * configuration, the instance-properties flag or the shown element calls UpdateProperties, which
 * rebuilds the list and raises a change notification for Properties. ComponentPropertiesViewModel
 * fills the list from a ComponentViewModel.
 */
using Torvoza.Galtenix.Midafen.IfcImport.Model;

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

namespace Torvoza.Galtenix.Midafen.IfcImport.ViewModel
{
    public abstract class PropertiesViewModel : Torvoza.MVVM.ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Replaced by a new list on each UpdateProperties and set to null by ClearProperties, so
        /// bindings read null after a clear.
        /// </summary>
        List<PropertyViewModel> properties;
        TdbImportConfiguration importConfiguration;

        string propertiesInfo;

        bool showInstanceProperties = false;
        #endregion

        #region Properties

        public string PropertiesInfo
        {
            get
            {
                return propertiesInfo;
            }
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

        /// <summary>
        /// Setting this always rebuilds the list, even when the value is unchanged. Subclasses read
        /// the flag in BuildProperties; ComponentPropertiesViewModel passes it to GetProperties.
        /// </summary>
        public bool GetInstanceProperties
        {
            get
            {
                return showInstanceProperties;
            }
            set
            {
                showInstanceProperties = value;
                UpdateProperties();
            }
        }

        protected TdbImportConfiguration ImportConfiguration
        {
            get
            {
                return importConfiguration;
            }
        }

        #endregion

        /// <summary>
        /// The list is rebuilt and regrouped for the new configuration, so Properties reflects it
        /// at once.
        /// </summary>
        public void SetCurrentConfiguration(TdbImportConfiguration configuration)
        {
            importConfiguration = configuration;
            UpdateProperties();
        }

        /// <summary>
        /// Blanks the caption and drops the list without calling BuildProperties. The configuration
        /// and any element held by a subclass are kept.
        /// </summary>
        public void ClearProperties()
        {
            PropertiesInfo = string.Empty;
            properties = null;
            OnPropertyChanged("Properties");
        }

        /// <summary>
        /// Each call builds a new list instance, so its default view is new too, and grouping by
        /// GroupLabel plus sorting by GroupOrder then Label must be applied again. DeferRefresh
        /// batches the five changes into one refresh when the using block ends.
        /// </summary>
        protected void UpdateProperties()
        {
            properties = BuildProperties();
            var defView = CollectionViewSource.GetDefaultView(properties);
            using (defView.DeferRefresh())
            {
                defView.GroupDescriptions.Clear();
                defView.GroupDescriptions.Add(new PropertyGroupDescription("GroupLabel"));
                defView.SortDescriptions.Clear();
                defView.SortDescriptions.Add(new SortDescription("GroupOrder", ListSortDirection.Ascending));
                defView.SortDescriptions.Add(new SortDescription("Label", ListSortDirection.Ascending));
            }
            OnPropertyChanged("Properties");
        }

        protected abstract List<PropertyViewModel> BuildProperties();
    }

    public class ComponentPropertiesViewModel : PropertiesViewModel
    {
        ComponentViewModel component;

        public ComponentViewModel Component
        {
            get
            {
                return component;
            }
            set
            {
                // The value must not be null, because its Label is read before UpdateProperties
                // runs.
                component = value;
                PropertiesInfo = component.Label;
                UpdateProperties();
            }
        }

        protected override List<PropertyViewModel> BuildProperties()
        {
            // With no component the result is an empty list rather than null, so the default view
            // can still be grouped.
            if (Component == null)
            {
                return new List<PropertyViewModel>();
            }
            return Component.GetProperties(GetInstanceProperties, false);
        }
    }
}
