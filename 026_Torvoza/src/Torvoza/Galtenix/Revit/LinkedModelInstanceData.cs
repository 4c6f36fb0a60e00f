/*
 * Holds the name and placement transform of one placed instance of a linked model, both fixed at
 * construction.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit
{
    public class LinkedModelInstanceData
    {
        public LinkedModelInstanceData(string name, Transform linkTransform)
        {
            Name = name;
            LinkTransform = linkTransform;
        }

        public string Name { get; private set; }
        public Transform LinkTransform { get; private set; }
    }
}
