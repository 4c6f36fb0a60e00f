/*
 * Lists three values for an attribute configuration element: Key, ToExternalApplication,
 * ToGaltenix.
 */
namespace Torvoza.Galtenix.Classes {
    public enum AttributeConfigurationElementDirection {
        Key,
        ToExternalApplication,
        ToGaltenix
    }
}
