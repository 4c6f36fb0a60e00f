/*
 * Base for structural connection conditions that fills Name from the row's Name column. Derived
 * conditions call it first and then read their own columns.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract class IfcStructuralConnectionCondition : EdmInstance
    {

        #region Attributes

        #endregion

        #region Properties

        /// <summary>
        /// Label describing the connection condition.
        /// </summary>
        public IfcLabel Name { get; private set; }

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            Name = row.Field<string>("Name");
        }
    }
}
