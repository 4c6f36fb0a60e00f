/*
 * Reads the wrapped external attribute from the family type (Symbol) of a family instance. Objects
 * that are not family instances read as empty, and writing is not supported.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Languages;
using Torvoza.Galtenix.Revit.RevitServices;
using Document = Autodesk.Revit.DB.Document;
using FamilyInstance = Autodesk.Revit.DB.FamilyInstance;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance
{
    public class InstanceToSymbolAttributeWrapper : AbstractCustomAttributeDefinition
    {
        private readonly IExternalAttributeDefinition attribute;

        /// <summary>
        /// The id is "symbol_" plus the StringId. This wrapper keeps the attribute's plain Label,
        /// and puts the GroupLabel after a localized prefix in the third argument, instead of
        /// joining them as the other wrappers do.
        /// </summary>
        public InstanceToSymbolAttributeWrapper(IExternalAttributeDefinition attribute)
            : base("symbol_" + attribute.StringId, attribute.Label, Languages.Language.GetLang("LANG_TYPE_COLON") + " " + attribute.GroupLabel, true)
        {
            this.attribute = attribute;
        }

        public override ElementValue GetValueFrom(object fromObject, Infrastructure.Syntax.Maybe<Integration.Concepts.Model.IGetElementValueRequestType> getValueAsRequestType)
        {
            var fi = fromObject as FamilyInstance;
            if (fi == null)
                return new ElementValue(null);

            // The Symbol is passed together with the instance's document.
            return RevitUtils.GetElementValue(fi.Document, fi.Symbol, attribute, getValueAsRequestType);
        }

        /// <summary>
        /// Read-only: the attribute is only read from the model instance.
        /// </summary>
        public override bool SetValueTo(object toObject, ElementValue value)
        {
            // Any attempt to write through this definition throws.
            throw new System.NotSupportedException();
        }
    }
}
