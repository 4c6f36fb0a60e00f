/*
 * Wraps one attribute configuration element so a row can show its definitions and sync direction
 * as text. Missing definitions are not filtered out but shown as localized error text. The
 * exception is a missing external attribute on a system that supports attribute creation, which is
 * marked as to be created instead. Element is fixed at construction and every display property is
 * computed again on each read. IsSelected is a plain auto-property whose setter raises no change
 * notification.
 */
using System;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Integration.Concepts.Configurations;

namespace Desktop.Common.AttributeConfiguration
{
    public class AttributeConfigurationElementViewModel : ViewModelBase
    {
        public AttributeConfigurationElementViewModel(IAttributeConfigurationElement e)
        {
            Element = e;
        }

        public IAttributeConfigurationElement Element { get; }

        public bool IsSelected { get; set; }

        public String ExampleValue
        {
            get
            {
                // Only an ExternalAttributeDefinitionCommon carries an example value. Any other
                // definition type, a null definition or a null example gives an empty string.
                if(Element.ExternalAttributeDefinition as ExternalAttributeDefinitionCommon != null && ((ExternalAttributeDefinitionCommon)Element.ExternalAttributeDefinition).ExampleValue != null)
                {
                    return ((ExternalAttributeDefinitionCommon)Element.ExternalAttributeDefinition).ExampleValue;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string  GaltenixAttributeLabel
        {
	        get 
	        { 
                // The label text always comes from the element. A null definition only wraps that
                // text in the localized error prefix and does-not-exist suffix.
                if(Element.GaltenixAttributeDefinition != null)
                {
                    return Element.GaltenixAttributeLabel;
                }
                else
                {
                    return Languages.Language.GetLang("LANG_ERROR") + ": " + Element.GaltenixAttributeLabel + " " + Languages.Language.GetLang("LANG_DOES_NOT_EXIST");
                }
	        }
        }

        public string ExternalAttributeLabel
        {
	        get 
	        {
                IExternalAttributeDefinition externalAttributeDefinition = Element.ExternalAttributeDefinition;

                if (externalAttributeDefinition != null)
                { 
                    // For a group label "Geometry" and a label "Length", this shows "Geometry:
                    // Length".
                    return externalAttributeDefinition.GroupLabel + ": " + externalAttributeDefinition.Label;
                }
                else
                {
                    // Any value other than true gives the error text instead of the to-be-created
                    // note.
                    if (Element.ExternalSystemSupportsAttributeCreation == true)
                    {
                        return Element.ExternalAttributeLabel + "  (" + Languages.Language.GetLang("LANG_DOES_NOT_EXIST_BUT_WILL_BE_CREATED") + ")";
                    }
                    else
                    {
                        return Languages.Language.GetLang("LANG_ERROR") + ": " + Element.ExternalAttributeLabel + " " + Languages.Language.GetLang("LANG_DOES_NOT_EXIST");
                    }
                }
	        }
        }

        public string SyncDirection
        {
            get
            {
                // Arrow symbols give a compact form of the direction for a narrow column. Any
                // value outside the three known directions falls back to the not-available text.
                switch (Element.Direction)
                {
                    case AttributeConfigurationElementDirection.Key:
                        return "==";
                    case AttributeConfigurationElementDirection.ToExternalApplication:
                        return "-->";
                    case AttributeConfigurationElementDirection.ToGaltenix:
                        return "<--";
                    default:
                        return Languages.Language.GetLang("LANG_NOT_AVAILABLE");
                }
            }
        }

        public AttributeConfigurationElementDirection Direction
        {
            get
            {
                return Element.Direction;
            }
        }

        /// <summary>
        /// A longer localized explanation of the same three directions that SyncDirection shows.
        /// The two switches need the same cases so their texts stay in step.
        /// </summary>
        public string SyncDirectionLabel
        {
            get
            {
                switch (Element.Direction)
                {
                    case AttributeConfigurationElementDirection.Key:
                        return Languages.Language.GetLang("LANG_KEY_ATTRIBUTE_USED_FOR_COMPARING");
                    case AttributeConfigurationElementDirection.ToExternalApplication:
                        return Languages.Language.GetLang("LANG_WRITE_DATA_TO_MODEL");
                    case AttributeConfigurationElementDirection.ToGaltenix:
                        return Languages.Language.GetLang("LANG_WRITE_DATA_TO_GALTENIX");
                    default:
                        return Languages.Language.GetLang("LANG_NOT_AVAILABLE");
                }
            }
        }
    }
}
