/*
 * Reads and writes an element's own name as the type-name identity attribute.
 */
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Classes;
using Language = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article
{
    class FamilySymbolNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
        #region Properties

        #endregion

        #region Constructor

        public FamilySymbolNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_NAME", Language.GetLang("LANG_TYPE_NAME"), Language.GetLang("LANG_IDENTITY"), false)
        {
            LabelDescription = Language.GetLang("LANG_NAME_OF_THE_TYPE");
        }

        #endregion

        #region Public members

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            return new ElementValue(((Element)fromObject).Name, Infrastructure.Units.UnitTypes.NoUnit);
        }

        public override bool SetValueTo(object toObject, ElementValue value)
        {
            var element = (Element)toObject;
            // A null value is written as an empty string, not as the text "null".
            var nameAsString = value.Value == null ? string.Empty : value.Value.ToString();
            try
            {
                element.Name = nameAsString;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException e)
            {
                // Revit rejects names containing certain characters. That rejection is rethrown as
                // a FormatException, with the Revit exception kept as the inner exception.
                throw new System.FormatException("Type name may not contain non-prinable and special characters like ? :", e);
            }
            // Success is judged by reading the name back. The method returns false if Revit stored
            // a different name than the one requested.
            return element.Name == nameAsString;
        }

        #endregion
    }
}
