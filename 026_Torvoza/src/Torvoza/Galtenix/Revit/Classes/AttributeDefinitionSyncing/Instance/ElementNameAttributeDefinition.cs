/*
 * Exposes an element's Name as a writable synced attribute. Reading wraps element.Name in an
 * ElementValue, and writing assigns the value's string to Name. Revit's rejections are rethrown as
 * GaltenixException, so callers see one exception type.
 */
using Autodesk.Revit.DB;
using Frontend.Infrastructure;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using static Languages.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance
{
    using GaltenixException = global::Frontend.Infrastructure.GaltenixException;

    public class ElementNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
            /// <summary>
            /// Registered under the id element_name and grouped under the label of Revit's data
            /// parameter group; the last argument, false, sits where other definitions pass
            /// IsReadOnly, so this one is editable.
            /// </summary>
            public ElementNameAttributeDefinition()
            : base("element_name", GetLang("LANG_NAME"), LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_DATA), false) { }

            public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
            {
                var element = fromObject as Element;
                if (element == null) 
                    return new ElementValue(null);

                return new ElementValue(element.Name);
            }

            public override bool SetValueTo(object toObject, ElementValue value)
            {
                var element = toObject as Element;
                // Anything that is not an Element is skipped but still reported as success.
                if (element == null) 
                    return true;

                // Kept so the InvalidOperationException handler can tell a clearing attempt (null
                // or empty) from a rename and can quote the attempted value.
                var newInstanceName = value.StringValue;

                try
                {
                    element.Name = value.StringValue;
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException ae)
                {
                    throw new GaltenixException(GetLang("LANG_ELEMENT_NAME_FORMAT"), ae);
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException ioe)
                {
                    if (string.IsNullOrEmpty(newInstanceName))
                        throw new GaltenixException("Clearing Name on elements of type '{0}' is not supported by Revit", ioe, element.GetType().Name);

                    throw new GaltenixException("Setting Name on elements of type '{0}' is not supported by Revit. Attempted new name was '{1}", ioe, element.GetType().Name, newInstanceName);
                }

                return true;
            }
        }

}
