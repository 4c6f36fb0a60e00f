/*
 * Provides the type-name attribute. Reading returns the element's Name. Writing renames the
 * element and reports whether the new name took effect.
 */
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Frontend.Infrastructure;
using Languages;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article
{
    using Language = Languages.Language;
    class FamilySymbolNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
        internal static string RevitFamilysymbolName { get => "REVIT_FAMILYSYMBOL_NAME"; }

        public FamilySymbolNameAttributeDefinition( Document doc ) : base(
            RevitFamilysymbolName, Language.GetLang( "LANG_TYPE_NAME" ), Language.GetLang( "LANG_IDENTITY" ), false )
        {
            this.LabelDescription = Language.GetLang( "LANG_NAME_OF_THE_TYPE" );
        }

        public override Integration.Concepts.ElementValue GetValueFrom(object fromObject, Infrastructure.Syntax.Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            return new Integration.Concepts.ElementValue(((Element)fromObject).Name);
        }

        public override bool SetValueTo(object toObject, Integration.Concepts.ElementValue value)
        {
            var element = (Element)toObject;
            // A null value is written as an empty string rather than passed through, so
            // Element.Name never receives null from here.
            var valueAsString = value.Value == null ? string.Empty : value.Value.ToString();
            // ArgumentException resolves to Revit's exception type through the
            // Autodesk.Revit.Exceptions import, since System is not imported. When Revit rejects
            // the name, it is rewrapped with a localized name-format message, and the original is
            // kept as the inner exception.
            try
            {
                element.Name = valueAsString;
            }
            catch (ArgumentException ex)
            {
                throw new GaltenixException( Language.GetLang( "LANG_ELEMENT_NAME_FORMAT" ), ex );
            }

            // Compares the name stored after assignment with the requested text. The result is
            // false if the element ends up with a different name without an exception.
            return element.Name == valueAsString;
        }
    }
}
