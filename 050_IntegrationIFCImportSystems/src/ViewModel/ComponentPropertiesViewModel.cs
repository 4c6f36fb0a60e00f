/*
 * Shows the properties of the currently assigned component and rebuilds the list each time a
 * component is set.
 */
using System.Collections.Generic;

namespace Integration.IFCImport.Systems.ViewModel
{
    public class ComponentPropertiesViewModel :
        PropertiesViewModel
    {
        public ComponentViewModel Component
        {
            get => component;
            set
            {
                component = value;
                PropertiesInfo = component.Label;
                // The header label is updated before the rebuild, so both reflect the same
                // component.
                UpdateProperties();
            }
        }

        private ComponentViewModel component;

        protected override List<PropertyViewModel> BuildProperties()
        {
            if (Component == null) return new List<PropertyViewModel>();
            return Component.GetProperties(GetInstanceProperties, false);
        }
    }
}
