/*
 * Maps unit types to the units declared by the model's first IfcUnitAssignment, building the map
 * once on the first GetFor call rather than at construction. GetFor returns null for an undeclared
 * unit type, or for any type when the model has no assignment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ifc.Base.IfcClasses;

namespace Ifc.Base
{
    class DefaultUnitsManager : IDefaultUnitsManager
    {
        readonly Lazy<Dictionary<IfcUnitEnum, IfcUnit>> namedUnits;

        public DefaultUnitsManager(IIfcObjectStore store)
        {
            // A Lazy built from a factory defaults to thread-safe single execution, and it caches
            // an exception if the factory throws. The store is queried only at first use, after
            // the store's constructor has finished.
            namedUnits = new Lazy<Dictionary<IfcUnitEnum, IfcUnit>>(() =>
                GetNamedUnits(store)
            );
        }

        public IfcUnit GetFor(IfcUnitEnum unitType)
        {
            return namedUnits.Value.TryGetValue(unitType, out var unit)
                ? unit
                : null;
        }

        #region Private Methods

        Dictionary<IfcUnitEnum, IfcUnit> GetNamedUnits(IIfcObjectStore store)
        {
            var unitAssignment = store.GetAll<IfcUnitAssignment>().FirstOrDefault();

            if (unitAssignment?.Units == null)
            {
                return new Dictionary<IfcUnitEnum, IfcUnit>();
            }

            // Members of the Units aggregate are read as rows by its InstanceId, and each one is
            // fetched with load true before its UnitType is read.
            var unitTable = store.GetCommand().GetAggregate(unitAssignment.Units.InstanceId);

            var namedUnits = new Dictionary<IfcUnitEnum, IfcUnit>();

            foreach (DataRow row in unitTable.Rows)
            {
                var tempInstance = store.Get(
                    row.Field<long>("InstanceId"),
                    row.Field<string>("Type"),
                    true,
                    row
                );

                switch (tempInstance)
                {
                    case IfcConversionBasedUnit temp:
                        // Dictionary.Add throws if two units share a UnitType; rows that match
                        // neither case are skipped.
                        namedUnits.Add(temp.UnitType, temp);
                        break;
                    case IfcNamedUnit temp:
                        namedUnits.Add(temp.UnitType, temp);
                        break;
                }
            }

            return namedUnits;
        }
        #endregion
    }
}
