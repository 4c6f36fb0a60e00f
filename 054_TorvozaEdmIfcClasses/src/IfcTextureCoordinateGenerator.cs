using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// The texture coordinate generator defines a mechanism to procedurally generate texture coordinates, given a list of Cartesian
    /// coordinates and an optional list of normals.
    /// </summary>
    /// <remarks>
    /// This is accomplished by providing a string that identifies the mapping mode, and a list of defining parameters that are used
    /// by the mapping mode.The values of the parameters are dependent on the actual mapping mode used.
    /// NOTE: For example, a mapping mode enforcing a linear relationship between a Cartesian point and its respective
    /// coordinate may use six floating point numbers, defining the relationship between the Cartesian data and the coordinate data
    /// space.
    /// </remarks>
    public class IfcTextureCoordinateGenerator : IfcTextureCoordinate
    {
        /// <summary>
        /// Parameter aggregate; null when the Parameter column is null.
        /// </summary>
        private EdmAggregate<IfcSimpleValue> aggParameter;

        /// <summary>
        /// NOTE:Allowable mode names must be standardized.
        /// </summary>
        public IfcLabel Mode { get; private set; }

        /// <summary>
        /// Set of parameters used by the procedural generation of the coordinates. The values depend on the actual mode.
        /// </summary>
        public EdmAggregate<IfcSimpleValue> Parameter
        {
            get
            {
                return aggParameter == null ? null : ObjectStore.Get<EdmAggregate<IfcSimpleValue>>(aggParameter);
            }
        }

        /// <summary>
        /// Calls the base so AnnotatedSurface is loaded too.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // Mode is a plain label; its text is not checked here.
            this.Mode = (IfcLabel)row.Field<string>("Mode");

            // The parameter list is read only as an aggregate id; the values are resolved on
            // access.
            int? Parameter = row.Field<int?>("Parameter");
            if (Parameter != null)
                this.aggParameter = ObjectStore.Get<EdmAggregate<IfcSimpleValue>>((int)Parameter);
        }
    }
}
