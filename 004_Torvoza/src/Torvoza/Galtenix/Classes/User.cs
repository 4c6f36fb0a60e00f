/*
 * Models a logged-in user's permission profile. Fixed per-module levels come from the constructor,
 * while article responsibilities, article specification flags, RDS flags and the tender-group
 * limit are read from the database on first use and cached in nullable fields. Every public member
 * that needs one of those caches calls its Load method first, so callers need no set-up, and
 * PreloadUserData fills all three list caches at once. Effective equipment rights combine the
 * default level, every per-responsibility level and the article flag restriction.
 * ClearUserResponsibilities is the only way to force a reload; the flag sets stay cached once
 * created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using Torvoza.Galtenix.DynGui;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.SQL;
using Domain;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Helpers;

namespace Torvoza.Galtenix.Classes
{
    using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;
    public class User : Domain.IUser, IUserPermission
    {
        #region Private Members

        #region data available in remote users only

        private readonly string username;
        private readonly cSQLConnection connection;
        /// <summary>
        /// These flag sets are lazily filled caches: null means not loaded yet, and an empty set
        /// after loading means the user has no flag restriction.
        /// </summary>
        private HashSet<string> articleSpecificationFlags;
        private HashSet<string> rdsFlags;
        /// <summary>
        /// Stays null until a count query succeeds, so a failed query is retried on the next read.
        /// </summary>
        private bool? isLimitedToTenderGroups;
        /// <summary>
        /// Each tuple holds the responsibility code, the display name and the numeric permission
        /// level. The field stays null until a load succeeds, so a failed load is retried on the
        /// next access.
        /// </summary>
        private Tuple<string, string, int>[] usersResponsibilities;

        #endregion

        #endregion Private Members

        /// <summary>
        /// Keeps the password as given and also as a hash of the username plus the password. Every
        /// rights argument of 0 counts as unset and is replaced by a default: for example,
        /// admRights 0 becomes LimitedWrite while roomRights 0 becomes NoAccess. IfcRights is not a
        /// parameter and always starts at NoAccess.
        /// </summary>
        public User(string username, int admRights, int roomRights, int equipmentRights, int tenderRights, int treatmentRights, int tdbRights, int consignationRights,
                    int itsRights, int conditionRights, int modelStoreRights, int systemRights, bool canSeePrice, bool addonAdmin, SecureString password, cSQLConnection sqlConnection)
        {
            this.username = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            Password = password;
            PasswordHash = Utils.UsernameAndPassswordMd5(username, PasswordHelper.ConvertToUnsecureString(password));
            Email = string.Empty;

            this.username = username;
            AdmRights = CoalescePermissionLevel(admRights, PermissionLevel.LimitedWrite);
            RoomRights = CoalescePermissionLevel(roomRights);
            DefaultEquipmentRights = CoalescePermissionLevel(equipmentRights);
            TenderRights = CoalescePermissionLevel(tenderRights);
            RoomSurfaceTreatmentRights = CoalescePermissionLevel(treatmentRights);
            TdbRights = CoalescePermissionLevel(tdbRights);
            ConsignationRights = CoalescePermissionLevel(consignationRights);
            ItsRights = CoalescePermissionLevel(itsRights);
            ConditionRights = CoalescePermissionLevel(conditionRights);
            ModelStoreRights = CoalescePermissionLevel(modelStoreRights);
            SystemRights = CoalescePermissionLevel(systemRights);
            CanSeePrice = canSeePrice;
            AddonAdmin = addonAdmin;
            connection = sqlConnection;
            IfcRights = PermissionLevel.NoAccess;
        }

        public PermissionLevel ConditionRights { get; set; }

        public PermissionLevel ConsignationRights { get; set; }

        public PermissionLevel DefaultEquipmentRights { get; private set; }

        public string FirstName { get; set; }

        public PermissionLevel IfcRights { get; set; }

        public PermissionLevel ItsRights { get; set; }

        public string LastName { get; set; }

        public Tuple<string, string>[] LimitedResponsibilities
        {
            // Lists the responsibilities whose stored level passes LimitedWrite. The empty choice
            // is always asked for, and it is added when the default equipment level itself reaches
            // LimitedWrite.
            get { return GetResponsibilityNames(PermissionLevel.LimitedWrite, true); }
        }

        public string PasswordHash { get; set; }
        public PermissionLevel ModelStoreRights { get; set; }

        public Tuple<string, string>[] ReadableResponsibilities
        {
            // Read access never includes the empty entry.
            get { return GetResponsibilityNames(PermissionLevel.Read, false); }
        }
        public PermissionLevel RoomSurfaceTreatmentRights { get; set; }

        public PermissionLevel TdbRights { get; set; }

        public PermissionLevel SystemRights { get; set; }

        public PermissionLevel TenderRights { get; set; }

        /// <summary>
        /// Get combined rights for all Firm modules.
        /// </summary>
        public PermissionLevel FirmRights
        {
            // Reading EquipmentRights here triggers the responsibility and flag loads. The result
            // is the numerically smallest of the three levels.
            get { return new[] { EquipmentRights, TdbRights, TenderRights }.Min(); }
        }

        public Tuple<string, string>[] WritableResponsibilitiesForArticles
        {
            get
            {
                // The empty choice is only considered when the default equipment level is
                // numerically at or below Write. GetResponsibilityNames then also requires the
                // default level to reach Write.
                bool includeEmptySelectionValue = DefaultEquipmentRights <= PermissionLevel.Write;
                return GetResponsibilityNames(PermissionLevel.Write, includeEmptySelectionValue);
            }
        }

        public Tuple<string, string>[] WritableResponsibilitiesForOccurrences
        {
            get
            {
                // Occurrences and products use the same LimitedWrite rule, so both properties
                // always return the same entries.
                bool includeEmptySelectionValue = DefaultEquipmentRights <= PermissionLevel.LimitedWrite;
                return GetResponsibilityNames(PermissionLevel.LimitedWrite, includeEmptySelectionValue);
            }
        }

        public Tuple<string, string>[] WritableResponsibilitiesForProducts
        {
            get
            {
                bool includeEmptySelectionValue = DefaultEquipmentRights <= PermissionLevel.LimitedWrite;
                return GetResponsibilityNames(PermissionLevel.LimitedWrite, includeEmptySelectionValue);
            }
        }

        public PermissionLevel AdmRights { get; set; }

        public bool CanSeePrice { get; }

        public bool AddonAdmin { get; }

        public bool IsAdmin
        {
            // A user counts as admin only when AdmRights equals Write exactly.
            get { return AdmRights == PermissionLevel.Write; }
        }

        public bool IsAddonAdmin
        {
            get { return AddonAdmin || IsAdmin; }
        }

        /// <summary>
        /// Gets or sets the email address of this user.
        /// </summary>
        /// <value>
        /// The email address of this user as a <c>string</c>.
        /// </value>
        public string Email { get; set; }

        public string PermissionsToString
        {
            get
            {
                var sb = new StringBuilder();
                // ListPermissions runs first and reads EquipmentRights and
                // IsArticleSpecificationFlagRestricted, which load the responsibilities and the
                // article flags, so the null checks below normally see loaded data.
                // ListPermissions does not touch the RDS flags, so their section appears only if
                // they were loaded earlier, for example by PreloadUserData or RdsFlags.
                sb.AppendFormat(ListPermissions());
                if (articleSpecificationFlags != null)
                {
                    if (IsArticleSpecificationFlagRestricted)
                    {
                        sb.AppendLine();
                        sb.AppendLine("Article specification flags:");
                        sb.AppendLine(string.Join(",", articleSpecificationFlags));
                    }
                }
                // This is still null here only when the responsibility query failed, and then the
                // section is left out.
                if (usersResponsibilities != null)
                {
                    sb.AppendLine();
                    sb.AppendLine("Responsibilites:");
                    sb.AppendLine(GetResponsibilityAccesses(usersResponsibilities));
                }

                if (rdsFlags != null)
                {
                    if (IsRDSFlagRestricted)
                    {
                        sb.AppendLine();
                        sb.AppendLine("RDS flags:");
                        sb.AppendLine(string.Join(",", rdsFlags));
                    }
                }
                return sb.ToString();
            }
        }

        public PermissionLevel EquipmentRights
        {
            get
            {
                // Starts from the default level and lowers it to the numerically smallest
                // per-responsibility level: a default of 3 with responsibility levels 2 and 4
                // gives 2. If the user has article specification flags and that result carries
                // write permission, it is capped at LimitedWrite.
                LoadUsersResponsibilities();
                var minimumPermission = DefaultEquipmentRights;
                if (usersResponsibilities != null)
                {
                    usersResponsibilities.ForEach(r => minimumPermission = (PermissionLevel)Math.Min(r.Item3, (int)minimumPermission));
                }
                if (IsArticleSpecificationFlagRestricted && minimumPermission.HasWritePermission())
                {
                    return PermissionLevel.LimitedWrite;
                }
                return minimumPermission;
            }
            // The setter changes only the default, so the getter can still return a different
            // value after combining responsibilities and flags.
            set { DefaultEquipmentRights = value; }
        }

        public string FullName
        {
            get { return FirstName + " " + LastName; }
        }

        public SecureString Password { get; set; }

        public PermissionLevel RoomRights { get; set; }

        public string UserName { get { return username; } }

        #region Common properties for remote user

        public bool IsArticleSpecificationFlagRestricted
        {
            get
            {
                LoadArticleSpecificationFlags();
                // A failed flag query leaves an empty set, so the user is then reported as
                // unrestricted and the query is not repeated.
                return articleSpecificationFlags.Count > 0;
            }
        }

        public IEnumerable<string> ArticleSpecificationFlags
        {
            get
            {
                LoadArticleSpecificationFlags();
                return articleSpecificationFlags;
            }
        }

        public bool IsRDSFlagRestricted
        {
            get
            {
                LoadRdsFlags();
                // This follows the same rule as the article flags: an empty set, including one
                // left by a failed query, means no restriction.
                return rdsFlags.Count > 0;
            }
        }

        public IEnumerable<string> RdsFlags
        {
            get
            {
                LoadRdsFlags();
                return rdsFlags;
            }
        }

        public bool IsLimitedToTenderGroups
        {
            get
            {
                // Only a successful count is cached; when the query fails the property returns
                // false and queries again on the next read. Unlike the flag loads, this query does
                // not pass the stored connection.
                if (isLimitedToTenderGroups.HasValue)
                    return isLimitedToTenderGroups.Value;
                CSQLQuery query = CSQLQuery.ExecuteQuery("SELECT count(*) AS count FROM tendergroup_user_map WHERE username = ?", username);
                if (query.Success)
                    isLimitedToTenderGroups = query.FieldGetIntByName("count") > 0;
                return isLimitedToTenderGroups ?? false;
            }
        }

        #endregion Common properties for remote user

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="pw">The new password.</param>
        public bool ChangePassword(string pw)
        {
            // Only the new password is sent to the change_pw stored procedure, and errors are
            // reported through the UI. The Password and PasswordHash held by this object are not
            // updated.
            var parameters = new System.Collections.Generic.Dictionary<string, object> { { "pw", pw } };
            return CSQLQuery.ExecuteNoneQuery("change_pw", parameters, CommandType.StoredProcedure, ErrorHandling.UI);
        }

        /// <summary>
        /// Check if hasPermission to a given permission group and level.
        /// </summary>
        /// <param name="permissionGroup">Permission group, see cConst.AREA_*.</param>
        /// <param name="vulcanPermission">Required permission level, see cConst.PERMISSION_*.</param>
        /// <returns>true if hasPermission.</returns>
        public bool HasPermission(int permissionGroup, int vulcanPermission)
        {
            // The integer level is cast without a range check. Group numbers 1 to 8 each map to
            // one rights property, and group 3 uses the combined EquipmentRights, which may load
            // from the database. Any other group number, including 0, returns true, so Its,
            // Condition, ModelStore and System rights cannot be reached through this method.
            var requiredPermission = (PermissionLevel)vulcanPermission;
            switch (permissionGroup)
            {
                case 1:
                    return AdmRights.HasAtleast(requiredPermission);
                case 2:
                    return RoomRights.HasAtleast(requiredPermission);
                case 3:
                    return EquipmentRights.HasAtleast(requiredPermission);
                case 4:
                    return TenderRights.HasAtleast(requiredPermission);
                case 5:
                    return RoomSurfaceTreatmentRights.HasAtleast(requiredPermission);
                case 6:
                    return TdbRights.HasAtleast(requiredPermission);
                case 7:
                    return ConsignationRights.HasAtleast(requiredPermission);
                case 8:
                    return IfcRights.HasAtleast(requiredPermission);
            }
            return true;
        }

        public bool HasResponsibilityForList(EquipmentListType listType, int permission)
        {
            return this.HasNoResponsibilityPermissionsStricterThan(listType, (PermissionLevel)permission);
        }

        /// <summary>
        /// Simulate the backend UserUtil.hasEditPermission (since the backend check depends on the logged in user object
        /// and not the foreign username being asked for)
        /// </summary>
        /// <param name="type">The EquipmentListType</param>
        public bool CanEditList(EquipmentListType type)
        {
            // A list type with at least one responsibility is editable when any of them grants
            // LimitedWrite. A null or empty responsibility list falls back to the combined
            // equipment rights having limited permission.
            if (type.Responsibilities != null && type.Responsibilities.Any())
            {
                return type.Responsibilities.Any(r => this.HasResponsibilityPermission(r, PermissionLevel.LimitedWrite));
            }
            return this.EquipmentRights.HasLimitedPermission();
        }

        public bool HasResponsibilityPermission(string responsibility, int permission)
        {
            // Casts the integer level and dispatches through the IUserPermission interface to the
            // PermissionLevel overload.
            return ((IUserPermission)this).HasResponsibilityPermission(responsibility, (PermissionLevel)permission);
        }

        public bool HasResponsibilityPermission(string responsibility, PermissionLevel permission)
        {
            // The first row whose code matches decides, and a stored level numerically at or below
            // the requested one grants access: a row with level 2 passes a request for 3 but fails
            // one for 1. Unknown codes, and a failed load, fall back to DefaultEquipmentRights.
            LoadUsersResponsibilities();
            if (usersResponsibilities != null)
            {
                foreach (var r in usersResponsibilities)
                {
                    if (r.Item1 == responsibility)
                    {
                        return r.Item3 <= (int)permission;
                    }
                }
            }
            return DefaultEquipmentRights.HasAtleast(permission);
        }

        public void ClearUserResponsibilities()
        {
            // Drops the cached list, so the next member that needs responsibilities queries the
            // database again. The flag sets are not cleared.
            usersResponsibilities = null;
        }

        public void PreloadUserData()
        {
            // Fills all three list caches up front, so later reads of them do no database work;
            // the tender-group check still queries on its own.
            LoadUsersResponsibilities();
            LoadRdsFlags();
            LoadArticleSpecificationFlags();
        }

        private static PermissionLevel CoalescePermissionLevel(int dbLevel, PermissionLevel defaultLevel = PermissionLevel.NoAccess)
        {
            // A database value of 0 means no value and is replaced by defaultLevel. Any other
            // integer is cast unchanged, without a range check.
            if (dbLevel == 0)
                return defaultLevel;
            return (PermissionLevel)dbLevel;
        }

        private Tuple<string, string>[] GetResponsibilityNames(PermissionLevel permission, bool includeEmptySelectionValue)
        {
            var responsibilityNames = new List<Tuple<string, string>>();
            // The empty tuple lets a picker offer "no responsibility". It is added before the
            // loaded entries, so it always comes first.
            if (includeEmptySelectionValue && DefaultEquipmentRights.HasAtleast(permission))
            {
                // expose the empty "no responsibility" option for the user to choose
                responsibilityNames.Add(Tuple.Create(string.Empty, string.Empty));
            }

            LoadUsersResponsibilities();
            // Entries keep the query's order by responsibility code. Each entry that passes the
            // level test keeps its code as the key and is shown as code-name: code A1 with name
            // Pumps becomes A1-Pumps.
            foreach (var r in usersResponsibilities)
            {
                if (r.Item3 <= (int)permission)
                {
                    responsibilityNames.Add(Tuple.Create(r.Item1, "{0}-{1}".FormatWith(r.Item1, r.Item2)));
                }
            }

            return responsibilityNames.ToArray();
        }

        /// <summary>
        /// Load responsibilities only when necessary, and return the loaded tuples.
        /// </summary>
        private void LoadUsersResponsibilities()
        {
            if (usersResponsibilities != null)
            {
                return;
            }

            // Every responsibility row is returned. The left join supplies the user's mapped
            // level, and coalesce falls back to the user's equipment_rights column when there is
            // no mapping, so unmapped rows still carry the user's general level. Rows are sorted
            // by responsibility code.
            CSQLQuery query = CSQLQuery.ExecuteQuery(
                @"SELECT r.*, coalesce(m.permission, (SELECT equipment_rights FROM users WHERE username = :username)) AS permission 
                  FROM article_responsibility r 
                  LEFT JOIN user_article_responsibility_map m ON m.responsibility = r.responsibility AND m.username=:username 
                  ORDER BY r.responsibility",
                new Dictionary<string, object> { { "username", username } },
                ExecuteMethod.ToTable,
                ErrorHandling.UI);

            // On failure the field stays null, so the next call queries again.
            if (query.Success)
            {
                var userResponsibilities = new List<Tuple<string, string, int>>();
                foreach (DataRow row in query)
                {
                    userResponsibilities.Add(
                        Tuple.Create(DBUtil.ToString(row["responsibility"]), DBUtil.ToString(row["name"]), DBUtil.ToInt(row["permission"])));
                }
                usersResponsibilities = userResponsibilities.ToArray();
            }
        }

        private void LoadArticleSpecificationFlags()
        {
            if (articleSpecificationFlags != null)
            {
                return;
            }

            // The set is created before the query, so a failed query still leaves a non-null empty
            // set; that marks the flags as loaded and unrestricted. Comparison is ordinal, so flag
            // numbers that differ only in case stay distinct.
            articleSpecificationFlags = new HashSet<string>(StringComparer.Ordinal);

            CSQLQuery query = CSQLQuery.ExecuteQuery(connection, "SELECT flag_no FROM user_article_flag_map WHERE username = ?", username);
            if (!query.Success)
            {
                return;
            }

            foreach (DataRow row in query)
            {
                articleSpecificationFlags.Add(DBUtil.ToString(row["flag_no"]));
            }
            query.Close();
        }

        private void LoadRdsFlags()
        {
            if (rdsFlags != null)
            {
                return;
            }
            // Uses the same load pattern as the article flags, but reads the RFP flag map.
            rdsFlags = new HashSet<string>(StringComparer.Ordinal);
            var query = CSQLQuery.ExecuteQuery(connection, "SELECT flag_no FROM user_rfp_flag_map WHERE username = ?", username);
            if (!query.Success)
            {
                return;
            }
            foreach (DataRow row in query)
            {
                rdsFlags.Add(DBUtil.ToString(row["flag_no"]));
            }
            query.Close();
        }

        private string ListPermissions()
        {
            // Values are read through the IUserPermission interface. Reading EquipmentRights and
            // IsArticleSpecificationFlagRestricted here loads the responsibilities and the article
            // flags as a side effect, and the Equipment entry ends the first line with a newline.
            var permissions = this as IUserPermission;
            var s = new StringBuilder();
            s.Append($"IsAdmin {permissions.IsAdmin}, ");
            s.Append($"Room {permissions.RoomRights}, ");
            s.Append($"DefaultEquipment {permissions.DefaultEquipmentRights}, ");
            s.Append($"Equipment {permissions.EquipmentRights}\n");
            s.Append($"Condition {permissions.ConditionRights}, ");
            s.Append($"Delivery (Consignation) {permissions.ConsignationRights}, ");
            s.Append($"Firm {permissions.FirmRights}, ");
            s.Append($"IFC {permissions.IfcRights}, ");
            s.Append($"Punch List (Its) {permissions.ItsRights}, ");
            s.Append($"ModelStore {permissions.ModelStoreRights}, ");
            s.Append($"System {permissions.SystemRights}, ");
            s.Append($"Procurement (Tender) {permissions.TenderRights}, ");
            s.Append($"CanSeePrice {permissions.CanSeePrice}, ");
            s.Append($"IsArticleSpecificationFlagRestricted {permissions.IsArticleSpecificationFlagRestricted} ");
            return s.ToString();
        }

        private string GetResponsibilityAccesses(Tuple<string, string, int>[] responsibilitis)
        {
            // Blank codes and NoAccess levels are dropped, and rows are sorted by numeric level
            // before grouping. Grouping keeps the order in which levels first appear, so the
            // groups come out in ascending level order.
            var overriddenWithDefaultCategory = from row in responsibilitis
                                                .Where(resp => !string.IsNullOrEmpty(resp.Item1))
                                                .OrderBy(resp => resp.Item3)
                                                .Select(resp => new { Code = resp.Item1, Name = resp.Item2, Level = (PermissionLevel)resp.Item3 })
                                                where row.Level != PermissionLevel.NoAccess
                                                group row by row.Level into grouped
                                                select grouped;

            var sb = new StringBuilder();
            // Each group becomes one indented line with its level and its code-name pairs, for
            // example "   Write: A1-Pumps,B2-Fans".
            foreach (var grp in overriddenWithDefaultCategory)
            {
                IEnumerable<string> rs = from r in grp select r.Code + "-" + r.Name;
                string line = "{0}: {1}".FormatWith(grp.Key, string.Join(",", rs));
                sb.Append("   ");
                sb.AppendLine(line);
            }
            return sb.ToString();
        }
    }
}
