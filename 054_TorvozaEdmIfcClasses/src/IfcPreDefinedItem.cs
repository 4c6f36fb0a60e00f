/*
 * Abstract base whose LoadValues reads only the Name column as a string and makes no base call, so
 * subclasses that forward to it load just that value.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    #warning class is abstract
    public abstract class IfcPreDefinedItem : EdmInstance
    {
        public IfcLabel Name { get; private set; }
        protected override void LoadValues(DataRow row)
        {
            // DBNull gives a null name.
            this.Name = row.Field<String>("Name");
        }
        
    }
}
