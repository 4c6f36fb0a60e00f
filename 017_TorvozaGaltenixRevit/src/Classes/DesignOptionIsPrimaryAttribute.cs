/*
 * Reads whether a Revit element belongs to the primary design option and exposes it as an "Is
 * Primary" attribute under the "Design Option" group.
 */
using System;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Idenifies if the element is part of the primary design option set
    /// </summary>
    public class DesignOptionIsPrimaryAttribute : AbstractCustomAttributeDefinition
    {
        public const string ID = "design_option_name_primary";
        public const string LABEL = "Is Primary";

        public DesignOptionIsPrimaryAttribute() : base(ID, LABEL, "Design Option", true)
        {
        }

        public override object GetValueFrom(object fromObject)
        {
            var element = (Element) fromObject;
            // An element with no design option gives false, not null, because the null check
            // short-circuits before IsPrimary is read.
            return element.DesignOption != null && element.DesignOption.IsPrimary;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new NotImplementedException();
        }
    }
}
