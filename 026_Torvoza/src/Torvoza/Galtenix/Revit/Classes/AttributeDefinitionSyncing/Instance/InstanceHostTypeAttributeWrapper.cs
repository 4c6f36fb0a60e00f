/*
 * Reads the wrapped external attribute from the type of a family instance's host, using only
 * RevitUtils.GetElementValue. The host's type is found by checking the host's concrete class.
 * Hosts that are family instances, walls or floors are handled, and any other host yields an empty
 * value. Writing is not supported.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.RevitServices;
using Languages;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance
{
    public class InstanceHostTypeAttributeWrapper : AbstractCustomAttributeDefinition
    {
        private readonly IExternalAttributeDefinition attribute;

        public InstanceHostTypeAttributeWrapper(IExternalAttributeDefinition attribute)
            : base("host_type_" + attribute.StringId, attribute.GroupLabel + ": " + attribute.Label, Languages.Language.GetLang("LANG_HOST_TYPE"), true)
        {
            this.attribute = attribute;
        }

        public override ElementValue GetValueFrom(object fromObject, Infrastructure.Syntax.Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            var fi = fromObject as Autodesk.Revit.DB.FamilyInstance;
            if (fi == null || fi.Host == null)
                return new ElementValue(null);

            // Hosts that are themselves family instances give their Symbol, walls give WallType
            // and floors give FloorType. The order of the checks does not matter, because these
            // three kinds do not overlap.
            Autodesk.Revit.DB.ElementType hostType;

            // tiny roundabout way to get type
            if (fi.Host is Autodesk.Revit.DB.FamilyInstance)
            {
                // curtain panels are FamilyInstances
                hostType = ((Autodesk.Revit.DB.FamilyInstance) fi.Host).Symbol;
            } else if (fi.Host is Autodesk.Revit.DB.Wall)
            {
                hostType = ((Autodesk.Revit.DB.Wall) fi.Host).WallType;
            } else if (fi.Host is Autodesk.Revit.DB.Floor)
            {
                hostType = ((Autodesk.Revit.DB.Floor) fi.Host).FloorType;
            }
            else
            {
                // Any other host kind, for example a roof or ceiling, has no type lookup here and
                // reads as empty.
                return new ElementValue(null);
                    
            }

            // some hosts could not have a type, so just return empty
            if (hostType == null)
                return new ElementValue(null);

            // The instance's document is passed, not the host's.
            return RevitUtils.GetElementValue(fi.Document, hostType, attribute, getValueAsRequestType);
        }

        /// <summary>
        /// Read-only: the attribute is only read from the model instance.
        /// </summary>
        public override bool SetValueTo(object toObject, ElementValue value)
        {
            throw new System.NotSupportedException();
        }
    }
}
