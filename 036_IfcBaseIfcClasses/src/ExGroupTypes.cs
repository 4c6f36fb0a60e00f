/*
 * Pairs a group with one type object, or with none, and collects the objects for that pair under a
 * display name built from the type.
 */
using System;
using System.Collections.Generic;

namespace Ifc.Base.IfcClasses
{
    public class ExGroupTypes
    {
        public ExGroupTypes(IfcGroup group, IfcTypeObject type)
        {
            IfcGroup = group;
            IfcTypeObject = type;
            Objects = new List<IfcObject>();
            // A type named Door of class IfcDoorType yields "Door (IfcDoorType)"; a null type
            // gives a fixed placeholder name.
            if (type != null) Name = String.Format("{0} ({1})", type.Name, type.ClassName);
            else Name = "[No type]";
        }

        public IfcGroup IfcGroup { get; private set; }
        public IfcTypeObject IfcTypeObject { get; private set; }
        public IList<IfcObject> Objects { get; set; }
        public string Name { get; set; }
    }
}
