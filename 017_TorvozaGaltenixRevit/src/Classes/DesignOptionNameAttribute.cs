/*
 * Reads the name of a Revit element's design option and exposes it as a "Name" attribute under the
 * "Design Option" group.
 */
using System;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Name of the design option
    /// </summary>
    public class DesignOptionNameAttribute : AbstractCustomAttributeDefinition
    {
        public const string ID = "design_option_name";
        public const string LABEL = "Name";

        public DesignOptionNameAttribute() : base(ID, LABEL, "Design Option", true)
        {
        }

        public override object GetValueFrom(object fromObject)
        {
            var element = (Element) fromObject;
            // The null-conditional access makes an element with no design option yield null
            // instead of throwing.
            return element.DesignOption?.Name;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new NotImplementedException();
        }
    }
}
