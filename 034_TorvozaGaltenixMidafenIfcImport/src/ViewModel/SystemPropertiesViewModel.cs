/*
 * Supplies the property list for a selected preview system, built from the extended properties of
 * its IFC system. Setting System sets the caption to the label plus the IFC class name, or clears
 * it when there is no IFC system. It then rebuilds the list through the base class.
 */
using Torvoza.Galtenix.Midafen.IfcImport.Model;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;

using System.Collections.Generic;

namespace Torvoza.Galtenix.Midafen.IfcImport.ViewModel
{
    public class SystemPropertiesViewModel : PropertiesViewModel
    {
        SystemViewModel system;

        public SystemViewModel System
        {
            get
            {
                return system;
            }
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
            // A system without an IFC system gives an empty list, not null.
            if (System == null || System.IfcSystem == null)
            {
                return new List<PropertyViewModel>();
            }

            var properties = new List<PropertyViewModel>();
            foreach (var p in System.IfcSystem.AllExProperties)
            {
                var value = p.Value.ToString();
                // Properties whose text form is empty or "-" are skipped. The rest are built from
                // the IFC system, the key and the inner value, with no component passed.
                if (!string.IsNullOrEmpty(value) && value != "-")
                {
                    properties.Add(new PropertyViewModel(null, System.IfcSystem, p.Key, p.Value.Value));
                }
            }
            return properties;
        }
    }
}
