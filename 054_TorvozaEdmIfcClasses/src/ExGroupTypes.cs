/*
 * Pairs a group with one type object and collects the objects of that type. The display name reads
 * "Name (ClassName)" from the type, or "[No type]" when the type is null.
 */
using System;
using System.Collections.Generic;

namespace Torvoza.Edm.IfcClasses
{
    public class ExGroupTypes
    {
        public ExGroupTypes(IfcGroup group, IfcTypeObject type)
        {
            IfcGroup = group;
            IfcTypeObject = type;
            Objects = new List<IfcObject>();
            if (type != null)
            {
                Name = String.Format("{0} ({1})", type.Name, type.ClassName);
            }
            else
            {
                Name = "[No type]";
            }
        }

        public IfcGroup IfcGroup { get; private set; }
        public IfcTypeObject IfcTypeObject { get; private set; }
        public IList<IfcObject> Objects { get; set; }
        public string Name { get; set; }
    }
}
