/*
 * Pairs a linked Revit document with the name taken from its link info and the placed instances of
 * that link. Each instance carries its own placement transform. The instance list starts empty and
 * is filled one entry at a time through AddLinkedModelInstance.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit
{
    public class LinkedModelData
    {
        public LinkedModelData(Document doc, LinkedModelInfo linkedModelInfo)
        {
            Name = linkedModelInfo.Name;
            Document = doc;
            Instances = new List<LinkedModelInstanceData>();
        }

        public string Name { get; private set; }
        public Document Document { get; private set; }
        public IList<LinkedModelInstanceData> Instances { get; private set; }

        public void AddLinkedModelInstance(string name, Transform linkTransform)
        {
            Instances.Add(new LinkedModelInstanceData(name, linkTransform));
        }
    }
}
