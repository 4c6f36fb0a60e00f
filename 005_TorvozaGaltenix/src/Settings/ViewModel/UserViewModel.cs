/*
 * Flattens one users row into string properties for display. It also attaches that user's
 * equipment responsibilities, taken from a map keyed by username. Every value is read once, when
 * the object is built. Only EquipmentRights is computed: it joins the stored rights text with the
 * responsibilities list.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Infrastructure.Data;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class UserViewModel
    {
        /// <summary>
        /// Null when the map has no entry for this user. The getter then appends nothing.
        /// </summary>
        private readonly IList<System.Tuple<string, int>> equipmentResponsibilities;

        private string equipmentRights;

        public UserViewModel(IEnumerable<KeyValuePair<string, IList<System.Tuple<string, int>>>> responsibilities, ISqlQueryResult reader)
        {
            // Picks the entry whose key equals this row's username, or null if none exists. A
            // linear scan, even when a dictionary is passed in.
            equipmentResponsibilities = responsibilities.Where(x => x.Key == reader.FieldGetStringByName("username")).Select(x => x.Value).FirstOrDefault();
            equipmentRights = reader.FieldGetStringByName("equipment_rights");
            Username = reader.FieldGetStringByName("username");
            FirstName = reader.FieldGetStringByName("first_name");
            LastName = reader.FieldGetStringByName("last_name");
            Email = reader.FieldGetStringByName("email");
            AdministratorRights = reader.FieldGetStringByName("administrator_rights");
            RoomRights = reader.FieldGetStringByName("room_rights");
            TenderRights = reader.FieldGetStringByName("tender_rights");
            RoomSurfaceTreatmentRights = reader.FieldGetStringByName("room_surface_treatment_rights");
            TdbRights = reader.FieldGetStringByName("tdb_rights");
            SystemRights = reader.FieldGetStringByName("system_rights");
            ConsignationRights = reader.FieldGetStringByName("consignation_rights");
            ItsRights = reader.FieldGetStringByName("its_rights");
            ConditionRights = reader.FieldGetStringByName("condition_rights");
            ModelstoreRights = reader.FieldGetStringByName("modelstore_rights");
        }

        public string Username { get; private set; }

        public string FirstName { get; private set; }

        public string LastName { get; private set; }
        
        public string Email { get; private set; }

        public string AdministratorRights { get; private set; }

        public string RoomRights { get; private set; }

        public string TenderRights { get; private set; }

        public string RoomSurfaceTreatmentRights { get; private set; }

        public string TdbRights { get; private set; }

        public string SystemRights { get; private set; }
        
        public string ConsignationRights { get; private set; }

        public string ItsRights { get; private set; }

        public string ConditionRights { get; private set; }

        public string ModelstoreRights { get; private set; }

        public string EquipmentRights
        {
            // Example: rights "rw" with responsibilities ("A",1) and ("B",2) gives "rw -
            // A(1),B(2)".
            get { return string.Format("{0}{1}", equipmentRights, GetEquipmentResponsibilities()); }
            // Replaces only the base rights text. The responsibilities suffix is added again on
            // every read.
            set { equipmentRights = value; }
        }

        private string GetEquipmentResponsibilities()
        {
            if (equipmentResponsibilities == null)
            {
                return string.Empty;
            }

            // Aggregate has no seed, so it needs a non-empty list. The lists built by
            // UsersListViewModel always hold at least one tuple. Invariant culture keeps the
            // permission number free of locale formatting.
            return " - " + equipmentResponsibilities.Select(x => string.Format("{0}({1})", x.Item1, x.Item2.ToString(CultureInfo.InvariantCulture))).Aggregate((s, x) => s + "," + x);
        }
    }
}
