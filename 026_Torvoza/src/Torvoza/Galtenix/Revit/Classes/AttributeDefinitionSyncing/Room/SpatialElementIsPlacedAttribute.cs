/*
 * Provides a read-only attribute that tells whether a spatial element, such as a room, has been
 * placed in the model. Placement is judged by whether the element has a location.
 */
using Autodesk.Revit.DB;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Languages;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
{
    using Language = Languages.Language;
    public class SpatialElementIsPlacedAttribute : AbstractCustomAttributeDefinition
    {
        public const string ID = "spatial_element_is_placed";

        public SpatialElementIsPlacedAttribute() : base(ID, Language.GetLang("LANG_IS_PLACED"), Language.GetLang("LANG_DIMENSIONS"), true)
        {
            this.LabelDescription = Language.GetLang( "LANG_IS_PLACED_DESCRIPTION" );
        }

        public override Integration.Concepts.ElementValue GetValueFrom(object fromObject, Infrastructure.Syntax.Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // The as-cast keeps other inputs from throwing; they fall through to a null value
            // below.
            var spatialElement = fromObject as SpatialElement;

            if(spatialElement != null)
            {
                // A spatial element whose Location is null counts as not placed and yields false.
                return new Integration.Concepts.ElementValue(spatialElement.Location != null);
            }

            // Input that is not a spatial element, including null, gives a null value, which is
            // distinct from false for an unplaced element.
            return new Integration.Concepts.ElementValue(null);
        }

        public override bool SetValueTo(object toObject, Integration.Concepts.ElementValue value)
        {
            throw new System.NotImplementedException();
        }
    }
}
