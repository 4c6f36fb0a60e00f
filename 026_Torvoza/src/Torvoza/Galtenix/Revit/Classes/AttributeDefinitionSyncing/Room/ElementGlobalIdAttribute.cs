/*
 * Supplies a Revit element's UniqueId string as an attribute value keyed "UniqueId" under the
 * identity group; the value is read from the element each time it is requested, with nothing
 * cached.
 */
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Languages;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
{
	using Language = Languages.Language;
	internal class ElementGlobalIdAttribute : AbstractCustomAttributeDefinition
	{
		public ElementGlobalIdAttribute()
			: base("UniqueId", Language.GetLang("LANG_REVIT_UNIQUE_ID"), Language.GetLang("LANG_IDENTITY"), true)
		{
		}

		public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
		{
			// Non-Element input throws InvalidCastException here; the request type is ignored, so
			// the id string is returned as is.
			Element element = (Element)fromObject;
			return new ElementValue(element.UniqueId);
		}

		public override bool SetValueTo(object toObject, ElementValue value)
		{
			throw new System.NotImplementedException();
		}
	}
}
