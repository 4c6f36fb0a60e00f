/*
 * Abstract text font base that adds no columns, and LoadValues only passes the row on to
 * IfcPreDefinedItem.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    #warning class is abstract
    public abstract class IfcPreDefinedTextFont : IfcPreDefinedItem, IfcTextFontSelect, ISelectClass
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
        
    }
}
