/*
 * Loads the equipment list types of the current project from the database and caches them in a
 * static list. GetAll reads the rows once and returns the same list object until the current
 * project instance changes or Clear drops the cache. Each type carries the responsibility names
 * mapped to it, which a subquery gathers in the same read.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public class EquipmentListType
    {
        private static List<EquipmentListType> equipmentLists;
        private static CSProject project;

        public EquipmentListType(int id, string name, int position)
        {
            Id = id;
            Name = name;
            Position = position;
            Responsibilities = new List<string>();
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public int Position { get; private set; }
        public IList<string> Responsibilities { get; private set; }

        public static IList<EquipmentListType> GetAll()
        {
            // Reloads when nothing is cached or the current project instance differs. The check
            // compares references, so any new project instance triggers a reload.
            if (equipmentLists == null || CSProject.CurrentInstance != project)
            {
                project = CSProject.CurrentInstance;
                var readCommand = project.RawConnection.CreateCommand();
                // Rows are ordered by position, then name. The array subquery yields one array of
                // responsibilities per row, read as the resps column.
                readCommand.CommandText = "SELECT *, array(select responsibility FROM equipment_list_type_responsibility_map WHERE equipment_list_type_id=id) as resps FROM equipment_list_type ORDER BY position, name";

                using (var reader = readCommand.ExecuteReader())
                {
                    equipmentLists = new List<EquipmentListType>();
                    while (reader.Read())
                    {
                        equipmentLists.Add(new EquipmentListType(
                            id: DBUtil.ToInt(reader["id"]),
                            name: DBUtil.ToString(reader["name"]),
                            position: DBUtil.ToInt(reader["position"]))
                        { Responsibilities = DBUtil.ToArray(reader["resps"]).ToList() });
                    }
                }
            }

            return equipmentLists;
        }

        public static void Clear()
        {
            // Only the list is reset; the next GetAll reloads even if the project hasn't changed.
            equipmentLists = null;
        }
    }
}
