/*
 * Abstract external reference holding a location, an item reference and a name as strings in the
 * Attributes dictionary, each converted to its typed wrapper on access.
 */
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// Implementing both select interfaces lets every subclass, including the externally defined
    /// styles and fonts, be used where either select type is expected.
    /// </summary>
    public abstract class IfcExternalReference : Instance, IfcLightDistributionDataSourceSelect, IfcObjectReferenceSelect
    {
        public IfcLabel Location
        {
            get
            {
                return ((IfcLabel)(((string)(this.Attributes["Location"]))));
            }
            set
            {
                this.SetAttribute("Location", ((string)(value)));
            }
        }

        public IfcIdentifier ItemReference
        {
            get
            {
                return ((IfcIdentifier)(((string)(this.Attributes["ItemReference"]))));
            }
            set
            {
                this.SetAttribute("ItemReference", ((string)(value)));
            }
        }

        public IfcLabel Name
        {
            get
            {
                return ((IfcLabel)(((string)(this.Attributes["Name"]))));
            }
            set
            {
                this.SetAttribute("Name", ((string)(value)));
            }
        }
    }
}
