using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Defines the vertex of texture space.
    /// </summary>
    /// <remarks>
    /// A classical three dimensional texture vertex is defined essentially as a reference to an individual pixel of the texture with
    /// values.
    /// </remarks>
    public class IfcTextureVertex : EdmInstance
    {
        /// <summary>
        /// Coordinate aggregate; null when the Coordinates column is null.
        /// </summary>
        private EdmAggregate<IfcParameterValue> aggCoordinates;

        /// <summary>
        /// NOTE: The tuples define a parameter list to identify a point uniquely within a texture map - parameter = maximum
        /// topological dimension of the class.
        /// </summary>
        public EdmAggregate<IfcParameterValue> Coordinates
        {
            get
            {
                return aggCoordinates == null ? null : ObjectStore.Get<EdmAggregate<IfcParameterValue>>(aggCoordinates);
            }
        }

        /// <summary>
        /// No base call; the coordinate list is the only value loaded.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            // The column holds the id of the stored parameter aggregate.
            int? Coordinates = row.Field<int?>("Coordinates");

            if (Coordinates != null)
                this.aggCoordinates = ObjectStore.Get<EdmAggregate<IfcParameterValue>>((int)Coordinates);
        }
    }
}
