/*
 * Declares the attribute kinds and the three ways a query definition can be given: by property
 * name, by property set, or custom.
 */
using Torvoza.Galtenix.DynGui;

using Integration.Concepts;
using Integration.IFC;


using Torvoza.Galtenix.Classes;



namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    public enum GaltenixAttributeType
    {
        CORE,
        Measurment
    }

    public enum QueryDefinitionType
    {
        PropertyName,
        PropertySet,
        Custom
    }
}
