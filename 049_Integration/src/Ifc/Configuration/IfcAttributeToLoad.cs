/*
 * Pairs an attribute's alias key with the select that loads it.
 */
namespace Integration.IFC.Configuration
{
    public class IfcAttributeToLoad
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
