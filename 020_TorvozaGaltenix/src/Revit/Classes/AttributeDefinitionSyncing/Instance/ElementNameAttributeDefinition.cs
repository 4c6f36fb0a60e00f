/*
 * Exposes an element's Name as an attribute: reading returns the name of any Revit Element and an
 * empty value for any other object, and writing assigns the value's string to the element's Name.
 * Revit's ArgumentException on write becomes a FormatException with a localized message. Its
 * InvalidOperationException becomes a GaltenixException whose text separates clearing the name
 * from renaming.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Frontend.Infrastructure;
using Torvoza.Galtenix.Language;
using System;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance
{
    public class ElementNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
        public ElementNameAttributeDefinition() : base("element_name", Language.Language.GetLang("LANG_NAME"), LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_DATA))
        {
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            if (!(fromObject is Element element))
            {
                return new ElementValue(null);
            }

            return new ElementValue(element.Name);
        }

        public override bool SetValueTo(object toObject, ElementValue value)
        {
            if (!(toObject is Element element))
            {
                // Objects that are not elements report success without anything being changed.
                return true;
            }

            // Captured before the write so the error branch can tell a clear (null or empty) from
            // a rename and can quote the attempted name.
            var stringVal = value.StringValue;
            try
            {
                element.Name = value.StringValue;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException e)
            {
                throw new FormatException(Language.Language.GetLang("LANG_ELEMENT_NAME_FORMAT"), e);
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
            {
                if (string.IsNullOrEmpty(stringVal))
                {
                    throw new GaltenixException("Clearing Name on elements of type '{0}' is not supported by Revit",
                        e,
                        element.GetType().Name);
                }
                throw new GaltenixException("Setting Name on elements of type '{0}' is not supported by Revit. Attempted new name was '{1}",
                    e,
                    element.GetType().Name,
                    stringVal);
            }

            return true;
        }
    }
}
