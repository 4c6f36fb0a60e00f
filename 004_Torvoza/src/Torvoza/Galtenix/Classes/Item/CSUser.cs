/*
 * Represents a logged-in user with fixed rights levels and equipment rights that can differ per
 * article responsibility. The responsibility list is loaded once, lazily, through the current
 * project's connection, and both EquipmentRights and GetResponsibilities work from that cached
 * list. EquipmentRights takes the smallest number among the default and the responsibilities, and
 * GetResponsibilities keeps entries whose number is at most the requested permission.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Npgsql;
using Registry = Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Classes.Item
{
    public class CSUser : IUser
    {
        private readonly string email;
        private readonly string fullName;
        private readonly string username;
        /// <summary>
        /// Cached (responsibility code, name, permission) rows; null until the first query and
        /// never reloaded for the life of this object.
        /// </summary>
        private List<Tuple<string, string, int>> usersResponsibilities;
        private int equipmentRights;
        public CSUser(string username, int admRights, int roomRights, int equipmentRights, int tenderRights, int roomSurfaceTreatmentRights, int tdbRights, int consignationRights, int itsRights, int conditionRights, string email, string firstName, string lastName, string password)
        {
            RoomRights = roomRights;
            AdmRights = admRights;
            this.equipmentRights = equipmentRights;
            this.email = email;
            fullName = firstName + " " + lastName;
            this.username = username;
            FinishesRights = roomSurfaceTreatmentRights;
            Password = password;
        }

        public int RoomRights { get; private set; }
        public int FinishesRights { get; private set; }
        public int AdmRights { get; private set; }

        public int DefaultEquipmentRights
        {
            get { return equipmentRights; }
        }
        /// <summary>
        /// Minimum of the default rights and every responsibility's permission, e.g. default 2 with
        /// responsibilities at 1 and 3 gives 1.
        /// </summary>
        public int EquipmentRights {
            get
            {
                GetUsersResponsibilities();
                
                var min = equipmentRights;
                usersResponsibilities.ForEach(r => min = Math.Min(r.Item3, min));
                return min;
            }
        }

        public string UserName { get { return username; } }
        public string Email { get { return email; } }
        public string FullName { get { return fullName; } }
        public string Password { get; private set; }

        public Tuple<string, string>[] GetResponsibilities(UserPermissions permission)
        {
            GetUsersResponsibilities();
            var result = new List<Tuple<string, string>>();
            // An empty code and label stand for the user's default rights and come first in the
            // result when those rights pass the threshold.
            if (equipmentRights <= (int)permission)
            {
                result.Add(new Tuple<string, string>(string.Empty, string.Empty));
            }

            foreach (var item in usersResponsibilities)
            {
                if (item.Item3 <= (int)permission)
                {
                    // The second element joins code and name, e.g. code A with name Chairs gives
                    // "A-Chairs".
                    result.Add(new Tuple<string, string>(item.Item1, string.Format("{0}-{1}", item.Item1, item.Item2)));
                }
            }
            return result.ToArray();
        }

        private void GetUsersResponsibilities()
        {
            if (usersResponsibilities != null)
            {
                return;
            }
            usersResponsibilities = new List<Tuple<string, string, int>>();
            var cmd = CSProject.CurrentInstance.RawConnection.CreateCommand();
            // The left join keeps every responsibility; where the user has no mapping row,
            // coalesce falls back to the user's equipment_rights column, so each row carries a
            // permission. Rows are ordered by responsibility code.
            cmd.CommandText = @"SELECT r.*, coalesce(m.permission, (SELECT equipment_rights FROM users WHERE username = :username)) AS permission FROM article_responsibility r LEFT JOIN user_article_responsibility_map m ON m.responsibility = r.responsibility AND m.username=:username  ORDER BY r.responsibility";
            cmd.Parameters.AddWithValue("username", username);
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // DBUtil turns DBNull columns into an empty string or 0, so a missing
                    // permission reads as 0.
                    usersResponsibilities.Add(new Tuple<string, string, int>(
                        DBUtil.ToString(reader["responsibility"]),
                        DBUtil.ToString(reader["name"]),
                        DBUtil.ToInt(reader["permission"])));
                }
            }
        }
    }
}
