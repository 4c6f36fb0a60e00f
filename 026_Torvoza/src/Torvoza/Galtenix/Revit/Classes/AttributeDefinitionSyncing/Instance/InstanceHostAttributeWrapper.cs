/*
 * Reads and writes the wrapped external attribute on the element that hosts a family instance,
 * through RevitUtils. Instances without a host yield an empty value on read and are skipped on
 * write.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.RevitServices;
using FamilyInstance = Autodesk.Revit.DB.FamilyInstance;
using Languages;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance
{
    public class InstanceHostAttributeWrapper : AbstractCustomAttributeDefinition
    {
        private readonly IExternalAttributeDefinition attribute;

        /// <summary>
        /// Unlike the room and type wrappers, this one passes the attribute's own IsReadOnly flag
        /// as the last argument instead of a fixed true. This matches that writing is supported
        /// here.
        /// </summary>
        public InstanceHostAttributeWrapper(IExternalAttributeDefinition attribute)
            : base("host_" + attribute.StringId, attribute.GroupLabel + ": " + attribute.Label, Languages.Language.GetLang("LANG_HOST"), attribute.IsReadOnly)
        {
            this.attribute = attribute;
        }

        public override ElementValue GetValueFrom(object fromObject, Infrastructure.Syntax.Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            var fi = fromObject as FamilyInstance;
            if (fi == null || fi.Host == null)
                return new ElementValue(null);

            // The host's own Document is passed along with the host element.
            return RevitUtils.GetElementValue(fi.Host.Document, fi.Host, attribute, getValueAsRequestType);
        }

        public override bool SetValueTo(object toObject, ElementValue value)
        {
            var fi = toObject as FamilyInstance;
            if (fi != null && fi.Host != null)
            {
                return RevitUtils.SetElementValue(fi.Host, value, attribute);
            }

            // A non-instance or an instance without a host also returns true. A caller therefore
            // sees the same result as for a successful write.
            return true;
        }
    }
}
