/*
 * Carries one read-only name, set once when the node is created.
 */
namespace Desktop.Ifc
{
    public class IfcItemTypeGroupRootNode
    {
        public IfcItemTypeGroupRootNode(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
