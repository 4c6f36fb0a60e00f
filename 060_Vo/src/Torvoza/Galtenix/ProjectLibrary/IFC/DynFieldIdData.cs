/*
 * Holds six strings that identify a dynamic field: a property set name, a property name, and flag,
 * group, group element and field numbers, all kept as text. The constructor fills every value
 * through the public virtual setters, and each getter returns its backing field unchanged.
 */
using System.Windows.Forms;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
    /// <summary>
    /// Auto layout lets the runtime choose field order, so no fixed memory layout can be relied on.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout( System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto )]
    internal class DynFieldIdData
    {
        string propertySetName;
        string propertyName;
        string flagNo;
        string groupNo;
        string groupElementNo;
        string fieldNo;

        public virtual string PropertySetName { get { string result = propertySetName; return result; } set { propertySetName = value; } }

        public virtual string FlagNo { get { string result = flagNo; return result; } set { flagNo = value; } }

        public virtual string PropertyName { get { string result = propertyName; return result; } set { propertyName = value; } }

        /// <summary>
        /// Assignments go through the virtual properties, so an override in a derived class runs
        /// here before that class's constructor body. Null or empty arguments are stored as given,
        /// with no checks.
        /// </summary>
        public DynFieldIdData( string cPropertySetName, string cPropertyName, string cFlagNo, string cGroupNo, string cGroupElementNo, string cFieldNo ) {
            PropertySetName = cPropertySetName;
            PropertyName = cPropertyName;
            FlagNo = cFlagNo;

            // The numbers stay strings, so values are never parsed or range-checked.
            GroupNo = cGroupNo;
            GroupElementNo = cGroupElementNo;
            FieldNo = cFieldNo;
        }

        public virtual string GroupNo { get { string result = groupNo; return result; } set { groupNo = value; } }

        public virtual string GroupElementNo { get { string result = groupElementNo; return result; } set { groupElementNo = value; } }

        public virtual string FieldNo { get { string result = fieldNo; return result; } set { fieldNo = value; } }
    }
}
