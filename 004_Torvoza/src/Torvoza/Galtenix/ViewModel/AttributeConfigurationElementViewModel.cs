/*
 * Wraps one attribute configuration element for display and turns its definitions and sync
 * direction into text for a WPF view. Each property reads the wrapped element again on every get.
 * No value is cached here, so the text follows whatever the element holds at that moment. When a
 * mapped attribute is missing, its label is built from the stored label with localized error or
 * notice text around it.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Frontend.WPF.ViewModel;
using L = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.ViewModel
{
    public class AttributeConfigurationElementViewModel : ViewModelBase
    {
        public AttributeConfigurationElementViewModel(IAttributeConfigurationElement e)
        {
            this.Element = e;
        }

        public IAttributeConfigurationElement Element { get; }

        public bool IsSelected { get; set; }

        public string ExampleValue
        {
            get {
                // Only an ExternalAttributeDefinitionCommon carries an example. A definition of
                // any other type, a null definition and a null example all give an empty string,
                // so this property never returns null.
                var defn = Element.ExternalAttributeDefinition as ExternalAttributeDefinitionCommon;
                if (defn != null && defn.ExampleValue != null) {
                    return defn.ExampleValue;
                }
                return string.Empty;
            }
        }

        public string GaltenixAttributeLabel
        {
            get {
                if (this.Element.GaltenixAttributeDefinition != null) {
                    return this.Element.GaltenixAttributeLabel;
                } 
                // A null Galtenix definition means the mapped attribute was not found, so the
                // stored label is shown inside an error message instead.
                return L.GetLang("LANG_ERROR") + ": " + this.Element.GaltenixAttributeLabel + " " + L.GetLang("LANG_DOES_NOT_EXIST");
            }
        }

        public string ExternalAttributeLabel
        {
            get {
                var defn = this.Element.ExternalAttributeDefinition;
                if (defn != null) {
                    // A found definition is shown as group and label. For example, group "Process"
                    // and label "Owner" give "Process: Owner".
                    return $"{defn.GroupLabel}: {defn.Label}";
                }
                else if (this.Element.ExternalSystemSupportsAttributeCreation) {
                    return this.Element.ExternalAttributeLabel
                        + "  (" + L.GetLang("LANG_DOES_NOT_EXIST_BUT_WILL_BE_CREATED") + ")";
                }
                return L.GetLang("LANG_ERROR") + ": " + this.Element.ExternalAttributeLabel + " " + L.GetLang("LANG_DOES_NOT_EXIST");
            }
        }

        public string SyncDirection
        {
            get
            {
                // This gives a short symbol for the direction, and SyncDirectionLabel gives the
                // localized text for the same three cases. Both switches must be kept in step when
                // a direction value is added. Any value not listed falls back to the not-available
                // text.
                switch(Element.Direction)
                {
                    case AttributeConfigurationElementDirection.UsedForComparing:
                        return "==";
                    case AttributeConfigurationElementDirection.WriteToModelingTool:
                        return "-->";
                    case AttributeConfigurationElementDirection.WriteToGaltenix:
                        return "<--";
                    default:
                        return L.GetLang("LANG_NOT_AVAILABLE");
                }
            }
        }

        /// <summary>
        /// Exposes the raw enum beside the two string forms, so bindings or code can compare the
        /// direction without parsing display text.
        /// </summary>
        public AttributeConfigurationElementDirection Direction
        {
            get { return Element.Direction; }
        }

        public string SyncDirectionLabel
        {
            get {
                switch (Element.Direction) {
                    case AttributeConfigurationElementDirection.UsedForComparing:
                        return L.GetLang("LANG_KEY_ATTRIBUTE_USED_FOR_COMPARING");
                    case AttributeConfigurationElementDirection.WriteToModelingTool:
                        return L.GetLang("LANG_WRITE_DATA_TO_MODEL");
                    case AttributeConfigurationElementDirection.WriteToGaltenix:
                        return L.GetLang("LANG_WRITE_DATA_TO_GALTENIX");
                    default:
                        return L.GetLang("LANG_NOT_AVAILABLE");
                }
            }
        }
    }
}
