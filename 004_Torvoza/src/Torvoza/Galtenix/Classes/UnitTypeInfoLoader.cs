/*
 * Reads every row of the data_type table in id order into UnitTypeInfo objects holding id, symbol,
 * base type id and conversion factor.
 */
using Infrastructure.Units;
using Library;
using Torvoza.Galtenix.Library;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Loads the unit types of the data_type table.
    /// </summary>
    public class UnitTypeInfoLoader : IUnitTypeInfoLoader
    {
        public IEnumerable<UnitTypeInfo> Load()
        {
            var list = new List<UnitTypeInfo>();
            var query = CSQLQuery.ExecuteQuery("SELECT * FROM data_type ORDER BY id");
            // A failed query ends the loop at once, so the caller gets an empty list.
            while (query.Success && !query.EOF)
            {
                var unit = new UnitTypeInfo(
                    query.FieldGetIntByName("id"),
                    query.FieldGetStringByName("symbol"),
                    query.FieldGetIntByName("base_type_id"),
                    query.FieldGetDecimalByName("conversion_factor"));

                list.Add(unit);
                // Advances to the next row.
                query.Skip(1);
            }

            query.Close();
            return list;
        }
    }
}
