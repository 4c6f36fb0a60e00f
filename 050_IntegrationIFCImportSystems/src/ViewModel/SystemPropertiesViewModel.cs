/*
 * Shows the properties of a selected system. Assigning System sets a "label (class name)" caption,
 * or clears it when there is no IFC system, and rebuilds the list through the base class.
 */
using System.Collections.Generic;
using System.Linq;
using Ifc.Base;
using Frontend.WPF.ViewModel;
using Integration.Ifc;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Ifc.Base.IfcClasses;
using Infrastructure.Extensions;

namespace Integration.IFCImport.Systems.ViewModel
{
    public class SystemPropertiesViewModel : PropertiesViewModel
    {
        SystemViewModel system;
        public SystemViewModel System
        {
            get { return system; }
            set
            {
                system = value;
                if (system != null && system.IfcSystem != null)
                {
                    PropertiesInfo = "{0} ({1})".FormatWith(system.Label, system.IfcSystem.ClassName);
                }
                else
                {
                    PropertiesInfo = string.Empty;
                }
                UpdateProperties();
            }
        }

        protected override List<PropertyViewModel> BuildProperties()
        {
            if (this.System?.IfcSystem == null) return new List<PropertyViewModel>();

            var list = new List<PropertyViewModel>();
            // Only properties whose names count as type keys are kept; among those, properties
            // whose value text is empty or a single dash are skipped.
            var properties = from prop in this.System.IfcSystem.GetAllProperties()
                             where IfcConfigKey.IsTypeKey(prop.Name)
                             select prop;

            foreach (var property in properties)
            {
                var value = property.Value.ToString();
                if (!string.IsNullOrEmpty(value) && value != "-")
                {
                    // No component configuration is passed, so these rows are never grouped and
                    // have no ImportDataTo; each one falls into the remaining section with
                    // GroupOrder 10 + 0 + 5 = 15.
                    list.Add(new PropertyViewModel(null, this.System.IfcSystem, property.Name, property.Value));
                }
            }
            return list;
        }
    }
}
