/*
 * Dialog view model holding the property set name and property name the user edits. OK builds an
 * IFC external attribute definition from them and closes with a true result. Cancel closes with
 * false and leaves NewExternalAttribute null.
 */
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Ifc;

namespace Desktop.Ifc.AttributeConfigurations
{
    public class CreateIfcPropertyViewModel : ViewModelBase
    {
        public CreateIfcPropertyViewModel()
        {
            CancelCommand = new DelegateCommand(OnCancel);
            OkCommand = new DelegateCommand(OnOk);
        }

        public string PropertyName { get; set; }
        public string PropertySetName { get; set; }

        public DelegateCommand CancelCommand { get; }

        public DelegateCommand OkCommand { get; }

        public IExternalAttributeDefinition NewExternalAttribute { get; private set; }

        private void OnCancel(object param)
        {
            DialogResult = false;
            Close();
        }

        private void OnOk(object param)
        {
            // The two names are joined into one key and split back with KeyToLabel, so the
            // definition's group and label come from the key, not straight from the text fields.
            var propertyNameKey = IfcConfigKey.ToKey(PropertySetName, PropertyName);

            IfcConfigKey.KeyToLabel(propertyNameKey, out var group, out var itemLabel);
            NewExternalAttribute = new IfcExternalAttributeDefinition(propertyNameKey, itemLabel, group);

            DialogResult = true;
            Close();
        }
    }
}
