/*
 * Supplies the IFC GUID that IfcGuid.ToIfcGuid computes for a Revit element as an attribute keyed
 * "IfcGuid" under the identity group, computed afresh on each request.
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
	internal class ElementIfcGuidAttribute : AbstractCustomAttributeDefinition
	{
		public ElementIfcGuidAttribute()
			: base("IfcGuid", Language.GetLang("LANG_IFC_GLOBAL_ID"), Language.GetLang("LANG_IDENTITY"), true)
		{
		}

		public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
		{
			// Non-Element input throws InvalidCastException here, and the request type is ignored,
			// so no unit or precision applies.
			Element element = (Element)fromObject;
			return new ElementValue(IfcGuid.ToIfcGuid(element));
		}

		public override bool SetValueTo(object toObject, ElementValue value)
		{
			throw new System.NotImplementedException();
		}
	}
}
