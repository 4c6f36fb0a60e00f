/*
 * Shows the properties of one selected component instance. Assigning Instance builds a caption
 * from the instance name and class, then rebuilds the list, which the base class groups and sorts
 * for display.
 */
using System.Collections.Generic;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Ifc.Base.IfcClasses;
using Ifc.Base;
using Integration.Ifc;

namespace Integration.IFCImport.Systems.ViewModel
{
    public class InstancePropertiesViewModel : PropertiesViewModel
    {
        ComponentInstanceViewModel instance;
        public ComponentInstanceViewModel Instance
        {
            get { return instance; }
            set
            {
                instance = value;
                PropertiesInfo = instance.InstanceName + " " + instance.InstanceClass;
                UpdateProperties();
            }
        }

        protected override List<PropertyViewModel> BuildProperties()
        {
            if (Instance != null && ImportConfiguration != null)
            {
                // The instance's type and instance object pick the component configuration, which
                // decides whether each property row maps to an import attribute. Without an
                // instance or a configuration, an empty list is returned.
                TdbImportComponentConfiguration componentCfg = ImportConfiguration.GetComponentConfiguration(instance.Type, instance.Instance);
                return Instance.GetProperties(componentCfg, true);
            }
            return new List<PropertyViewModel>();
        }
    }
}
