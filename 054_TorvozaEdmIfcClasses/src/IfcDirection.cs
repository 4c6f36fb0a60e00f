/*
 * Direction item whose ratios live in a separate aggregate of nullable decimals, looked up by id
 * when the row loads and read back through ObjectStore.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDirection : IfcGeometricRepresentationItem, IfcOrientationSelect, ISelectBoth, IfcVectorOrDirection
    {
        private EdmAggregate<decimal?> aggDirectionRatios;

        public EdmAggregate<decimal?> DirectionRatios { get { return aggDirectionRatios == null ? null : ObjectStore.Get<EdmAggregate<decimal?>>(aggDirectionRatios); } }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var aggDirectionRatios_Id = row.Field<int?>("DirectionRatios");

            // No id means DirectionRatios stays null rather than becoming an empty aggregate.
            if (aggDirectionRatios_Id.HasValue)
                aggDirectionRatios = ObjectStore.Get<EdmAggregate<decimal?>>(aggDirectionRatios_Id.Value, false);
        }
    }
}
