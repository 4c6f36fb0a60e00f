/*
 * Holds one user's permission profile. The constructor turns raw integer rights into
 * PermissionLevel values. Responsibilities, article specification flags, RDS flags and the
 * tender-group limit are fetched lazily through IUserDataReader on first use and then cached in
 * fields. EquipmentRights, the responsibility lists and the permission checks all call
 * LoadUsersResponsibilities first, so they share one cached array until ClearUserResponsibilities
 * drops it. The comparisons treat a lower PermissionLevel as broader access: a stored level
 * satisfies any request it is less than or equal to. Password changes are delegated to
 * IUserDataPersister.
 */
using Infrastructure;
using Infrastructure.Helpers;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Security;
using Infrastructure.Extensions;
using System.Text;

namespace Domain
{
    public class User : IUser
    {
        private readonly string username;
        private readonly IUserDataReader userDataReader;
        private readonly IUserDataPersister userDataPersister;

        /// <summary>
        /// Null until first loaded; an empty set after loading means the user has no article
        /// specification flag restriction.
        /// </summary>
        private HashSet<string> articleSpecificationFlags;
        /// <summary>
        /// Null until first loaded; an empty set after loading means the user has no RDS flag
        /// restriction.
        /// </summary>
        private HashSet<string> rdsFlags;
        /// <summary>
        /// Null until IsLimitedToTenderGroups first queries the reader; after that it caches the
        /// answer for the lifetime of this instance.
        /// </summary>
        private bool? isLimitedToTenderGroups;
        /// <summary>
        /// Null until LoadUsersResponsibilities runs; ClearUserResponsibilities resets it so that
        /// the next access reloads from the reader.
        /// </summary>
        private (string ResponsibilityCode, string Name, PermissionLevel Permission)[] usersResponsibilities;

        public User( string username, int admRights, int roomRights, int equipmentRights, int tenderRights, int treatmentRights,
            int tdbRights, int consignationRights, int itsRights, int conditionRights, int modelStoreRights,
            int systemRights, bool canSeePrice, bool addonAdmin, SecureString password, IUserDataReader userDataReader, IUserDataPersister userDataPersister )
        {
            this.username = username;
            FirstName = string.Empty;
            LastName = string.Empty;
            Password = password;
            // The hash is computed once, from the username and the plaintext of the given
            // password; assigning Password later does not recompute it.
            PasswordHash = Utils.UsernameAndPasswordMd5( username, PasswordHelper.ConvertToUnsecureString( password ) );
            Email = string.Empty;

            this.username = username;
            IsGuest = false;
            CanSeePrice = canSeePrice;
            AddonAdmin = addonAdmin;

            // Administrator rights use the overload that takes PermissionLevel.Limited, unlike
            // every other rights group below.
            AdmRights = admRights.ToPermissionLevel( PermissionLevel.Limited );
            RoomRights = roomRights.ToPermissionLevel();
            DefaultEquipmentRights = equipmentRights.ToPermissionLevel();
            TenderRights = tenderRights.ToPermissionLevel();
            RoomSurfaceTreatmentRights = treatmentRights.ToPermissionLevel();
            TdbRights = tdbRights.ToPermissionLevel();
            ConsignationRights = consignationRights.ToPermissionLevel();
            ItsRights = itsRights.ToPermissionLevel();
            ConditionRights = conditionRights.ToPermissionLevel();
            ModelStoreRights = modelStoreRights.ToPermissionLevel();
            SystemRights = systemRights.ToPermissionLevel();
            this.userDataReader = userDataReader;
            this.userDataPersister = userDataPersister;
            // IFC rights have no constructor input and start at None; only the setter can raise
            // them.
            IfcRights = PermissionLevel.None;
        }

        public PermissionLevel ConditionRights { get; set; }
        public PermissionLevel ConsignationRights { get; set; }
        public PermissionLevel DefaultEquipmentRights { get; private set; }
        public string FirstName { get; set; }
        public PermissionLevel IfcRights { get; set; }
        public PermissionLevel ItsRights { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Each read rebuilds the list. It holds (code, "code-name") pairs for responsibilities at
        /// Limited or broader, led by a blank pair when the default equipment rights also reach
        /// Limited.
        /// </summary>
        public Tuple<string, string>[] LimitedResponsibilitiesWithNames => GetResponsibilityNames( PermissionLevel.Limited, includeEmptySelectionValue: true );
        public IEnumerable<string> LimitedResponsibilities => LimitedResponsibilitiesWithNames.Select( r => r.Item1 ).ToList();
        public string PasswordHash { get; set; }
        public PermissionLevel ModelStoreRights { get; set; }
        public Tuple<string, string>[] ReadableResponsibilitiesWithNames => GetResponsibilityNames( PermissionLevel.Read, includeEmptySelectionValue: false );
        public PermissionLevel RoomSurfaceTreatmentRights { get; set; }
        public PermissionLevel TdbRights { get; set; }
        public PermissionLevel SystemRights { get; set; }
        public PermissionLevel TenderRights { get; set; }
        /// <summary>
        /// Min picks the broadest of the three levels. EquipmentRights here is the derived value,
        /// so reading FirmRights can trigger loading responsibilities and article flags.
        /// </summary>
        public PermissionLevel FirmRights => new[] { EquipmentRights, TdbRights, TenderRights }.Min();
        /// <summary>
        /// The blank entry is offered only if the default equipment rights are Write or broader;
        /// GetResponsibilityNames checks HasAtLeast on the same default again.
        /// </summary>
        public Tuple<string, string>[] WritableResponsibilitiesWithNamesForArticles =>
            GetResponsibilityNames( PermissionLevel.Write, includeEmptySelectionValue: DefaultEquipmentRights <= PermissionLevel.Write );
        public IEnumerable<string> WritableResponsibilitiesForArticles =>
            WritableResponsibilitiesWithNamesForArticles.Select( r => r.Item1 ).ToList();
        /// <summary>
        /// Occurrences and products follow identical rules: Limited level, with the blank entry
        /// gated on the default rights being Limited or broader.
        /// </summary>
        public Tuple<string, string>[] WritableResponsibilitiesWithNamesForOccurrences =>
            GetResponsibilityNames( PermissionLevel.Limited, includeEmptySelectionValue: DefaultEquipmentRights <= PermissionLevel.Limited );
        public IEnumerable<string> WritableResponsibilitiesForOccurrences =>
            WritableResponsibilitiesWithNamesForOccurrences.Select( r => r.Item1 ).ToList();
        public Tuple<string, string>[] WritableResponsibilitiesWithNamesForProducts =>
            GetResponsibilityNames( PermissionLevel.Limited, includeEmptySelectionValue: DefaultEquipmentRights <= PermissionLevel.Limited );
        public IEnumerable<string> WritableResponsibilitiesForProducts =>
            WritableResponsibilitiesWithNamesForProducts.Select( r => r.Item1 ).ToList();
        public PermissionLevel AdmRights { get; set; }
        public bool CanSeePrice { get; }
        public bool AddonAdmin { get; }
        /// <summary>
        /// Only an exact Write on administrator rights counts as admin, and addon-admin status
        /// follows from either flag.
        /// </summary>
        public bool IsAdmin => AdmRights == PermissionLevel.Write;
        public bool IsAddonAdmin => AddonAdmin || IsAdmin;
        public bool IsGuest { get; }
        public string Email { get; set; }

        public string PermissionsToString
        {
            get
            {
                var sb = new StringBuilder();
                // ListPermissions runs first and reads EquipmentRights and
                // IsArticleSpecificationFlagRestricted, which loads responsibilities and article
                // flags. Those two sections below therefore appear whenever they have content. The
                // RDS section appears only if RDS flags were already loaded, for example by
                // PreloadUserData.
                sb.AppendFormat( ListPermissions() );
                if (articleSpecificationFlags != null && IsArticleSpecificationFlagRestricted)
                {
                    sb.AppendLine();
                    sb.AppendLine( "Article specification flags:" );
                    sb.AppendLine( String.Join( ",", articleSpecificationFlags ) );
                }

                if (usersResponsibilities != null)
                {
                    sb.AppendLine();
                    sb.AppendLine( "Responsibilities:" );
                    sb.AppendLine( GetResponsibilityAccesses( usersResponsibilities ) );
                }

                if (rdsFlags != null && IsRDSFlagRestricted)
                {
                    sb.AppendLine();
                    sb.AppendLine( "RDS flags:" );
                    sb.AppendLine( String.Join( ",", rdsFlags ) );
                }
                return sb.ToString();
            }
        }

        public PermissionLevel EquipmentRights
        {
            get
            {
                // Starts from the stored default and widens it with each responsibility level via
                // Math.Min, so one broad responsibility lifts the whole result. For example, a
                // default of Read and one responsibility at Write give Write.
                var rights = DefaultEquipmentRights;

                LoadUsersResponsibilities();
                if (usersResponsibilities != null)
                {
                    foreach (var resp in usersResponsibilities)
                    {
                        rights = (PermissionLevel)Math.Min( (int)resp.Permission, (int)rights );
                    }
                }

                // The check runs after the responsibility loop, so any write-capable result is
                // capped at Limited while article specification flags exist, including rights
                // granted by responsibilities.
                if (IsArticleSpecificationFlagRestricted && rights.HasWritePermission())
                {
                    return PermissionLevel.Limited;
                }
                return rights;
            }
            // The setter writes only the default level. The getter keeps deriving from
            // responsibilities and flags, so reading the value back may differ from what was set.
            set { DefaultEquipmentRights = value; }
        }

        public string FullName => (FirstName + " " + LastName);
        public SecureString Password { get; set; }
        public PermissionLevel RoomRights { get; set; }
        public string UserName => username;
        public bool IsArticleSpecificationFlagRestricted
        {
            get
            {
                LoadArticleSpecificationFlags();
                // Loading always leaves a set in place, so any single flag marks the user as
                // restricted.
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
                if (isLimitedToTenderGroups.HasValue)
                {
                    return isLimitedToTenderGroups.Value;
                }
                // Any row in the tender-group mapping counts as a limit. A failed query yields 0
                // from the reader and so false, and that answer is cached as well.
                isLimitedToTenderGroups = userDataReader.GetLimitedToTenderGroupCount( username ) > 0;
                return isLimitedToTenderGroups.Value;
            }
        }

        public bool ChangePassword( string newPassword )
        {
            return userDataPersister.ChangePassword( newPassword );
        }

        [Obsolete( "Used by Vulcan only" )]
        public bool HasPermission( int permissionGroup, int vulcanPermission )
        {
            // Groups 1 to 8 each select a rights property, with group 3 using the derived
            // EquipmentRights; any other group number falls through to true.
            PermissionLevel permission = (PermissionLevel)vulcanPermission;

            switch (permissionGroup)
            {
                case 1: return AdmRights.HasAtLeast( permission );
                case 2: return RoomRights.HasAtLeast( permission );
                case 3: return EquipmentRights.HasAtLeast( permission );
                case 4: return TenderRights.HasAtLeast( permission );
                case 5: return RoomSurfaceTreatmentRights.HasAtLeast( permission );
                case 6: return TdbRights.HasAtLeast( permission );
                case 7: return ConsignationRights.HasAtLeast( permission );
                case 8: return IfcRights.HasAtLeast( permission );
            }
            return true;
        }

        public bool HasResponsibilityForList( EquipmentListType listType, int permission )
        {
            // Returns true only if the user holds the level on every responsibility of the list
            // and EquipmentRights also reaches it.
            return this.HasNoResponsibilityPermissionsStricterThan( listType, (PermissionLevel)permission );
        }

        public bool CanEditList( EquipmentListType type )
        {
            // A list with responsibilities is editable when any one of them grants Limited. A null
            // or empty list falls back to the derived EquipmentRights.
            if (type.Responsibilities != null && type.Responsibilities.Any())
            {
                return type.Responsibilities.Any( r => HasResponsibilityPermission( r, PermissionLevel.Limited ) );
            }
            return EquipmentRights.HasLimitedPermission();
        }

        [Obsolete( "Used by Vulcan only" )]
        public bool HasResponsibilityPermission( string responsibility, int permission )
        {
            // The cast to the interface routes the call to the PermissionLevel overload below.
            return ((IUserPermission)this).HasResponsibilityPermission( responsibility, (PermissionLevel)permission );
        }

        public bool HasResponsibilityPermission( string responsibility, PermissionLevel requestedPermission )
        {
            // The first entry with a matching code decides, whether it grants or denies. Only a
            // code absent from the loaded array falls back to DefaultEquipmentRights rather than
            // the derived EquipmentRights. The reader returns every responsibility, each with a
            // fallback level, so a miss means an unknown code.
            LoadUsersResponsibilities();
            if (usersResponsibilities != null)
            {
                foreach (var resp in usersResponsibilities)
                {
                    if (resp.ResponsibilityCode == responsibility)
                    {
                        // The raw values are compared directly, so a stored Write satisfies a
                        // Limited request.
                        return (int)resp.Permission <= (int)requestedPermission;
                    }
                }
            }
            return DefaultEquipmentRights.HasAtLeast( requestedPermission );
        }

        public void ClearUserResponsibilities()
        {
            // Drops only the responsibility cache; the flag sets and the tender-group answer stay
            // cached.
            usersResponsibilities = null;
        }

        public void PreloadUserData()
        {
            // Fills all three lazy caches up front, which also lets PermissionsToString include
            // the RDS flags.
            LoadUsersResponsibilities();
            LoadRdsFlags();
            LoadArticleSpecificationFlags();
        }

        /// <summary>
        /// Builds (code, display) pairs in which the display joins code and name with a hyphen.
        /// With permission Limited, a responsibility at Write or Limited is kept and one at Read is
        /// dropped.
        /// </summary>
        private Tuple<string, string>[] GetResponsibilityNames( PermissionLevel permission, bool includeEmptySelectionValue )
        {
            var responsNames = new List<Tuple<string, string>>();
            if (includeEmptySelectionValue && DefaultEquipmentRights.HasAtLeast( permission ))
            {
                responsNames.Add( Tuple.Create( string.Empty, string.Empty ) );
            }

            LoadUsersResponsibilities();
            // Relies on LoadUsersResponsibilities having replaced null with an array.
            foreach (var resp in usersResponsibilities)
            {
                if (resp.Permission <= permission)
                {
                    responsNames.Add( Tuple.Create( resp.ResponsibilityCode, $"{resp.ResponsibilityCode}-{resp.Name}" ) );
                }
            }

            return responsNames.ToArray();
        }

        private void LoadUsersResponsibilities()
        {
            // Loads at most once per cache lifetime. An empty result still becomes an empty array,
            // so later calls do not query again.
            if (usersResponsibilities != null)
            {
                return;
            }
            IEnumerable<(string Code, string Name, PermissionLevel Permission)> users = userDataReader.GetUsersResponsibilities( username );
            usersResponsibilities = users.ToArray();
        }

        private void LoadArticleSpecificationFlags()
        {
            if (articleSpecificationFlags != null)
            {
                return;
            }

            var flagNums = userDataReader.GetArticleSpecificationFlags( username );
            // Ordinal comparison makes flag matching case-sensitive and collapses exact duplicates
            // from the reader's list.
            articleSpecificationFlags = new HashSet<string>( flagNums, StringComparer.Ordinal );
        }

        private void LoadRdsFlags()
        {
            if (rdsFlags != null)
            {
                return;
            }

            var flagNums = userDataReader.GetRoomDataFlags( username );
            // Uses the same ordinal set as the article flags, so RDS flag lookups are
            // case-sensitive too.
            rdsFlags = new HashSet<string>( flagNums, StringComparer.Ordinal );
        }

        private string ListPermissions()
        {
            // Reading through the interface reaches the same members. EquipmentRights and
            // IsArticleSpecificationFlagRestricted here trigger loading of responsibilities and
            // article flags.
            var permissions = ( IUserPermission ) this;
            var sb = new StringBuilder();
            sb.Append( $"IsAdmin {permissions.IsAdmin}, " );
            // The guest entry is printed only when it is true.
            if (permissions.IsGuest )
            {
                sb.Append( $"IsGuest {permissions.IsGuest}, " );
            }
            sb.Append( $"Room {permissions.RoomRights}, " );
            sb.Append( $"DefaultEquipment {permissions.DefaultEquipmentRights}, " );
            // The newline splits the output into two lines after the equipment entries.
            sb.Append( $"Equipment {permissions.EquipmentRights}\n" );
            sb.Append( $"Condition {permissions.ConditionRights}, " );
            sb.Append( $"Delivery (Consignation) {permissions.ConsignationRights}, " );
            sb.Append( $"Firm {permissions.FirmRights}, " );
            sb.Append( $"IFC {permissions.IfcRights}, " );
            sb.Append( $"Punch List (Its) {permissions.ItsRights}, " );
            sb.Append( $"ModelStore {permissions.ModelStoreRights}, " );
            sb.Append( $"System {permissions.SystemRights}, " );
            sb.Append( $"Procurement (Tender) {permissions.TenderRights}, " );
            sb.Append( $"CanSeePrice {permissions.CanSeePrice}, " );
            sb.Append( $"IsArticleSpecificationFlagRestricted {permissions.IsArticleSpecificationFlagRestricted} " );
            return sb.ToString();
        }

        private string GetResponsibilityAccesses( IEnumerable<(string ResponsibilityCode, string Name, PermissionLevel Permission)> responsibilities )
        {
            // Drops blank codes and None levels, orders by level so the broadest group comes
            // first, then groups by level. Each group becomes one indented line such as "Write:
            // C1-N1,C2-N2".
            var responsibilityAccessGroupedByLevel = responsibilities
                .Where( resp => !string.IsNullOrEmpty( resp.ResponsibilityCode ) )
                .OrderBy( resp => resp.Permission )
                .Select( resp => new { resp.ResponsibilityCode, resp.Name, resp.Permission } ).Where( row => row.Permission != PermissionLevel.None )
                .GroupBy( row => row.Permission, grouped => grouped );

            var sb = new StringBuilder();
            foreach (var accessGrouping in responsibilityAccessGroupedByLevel)
            {
                IEnumerable<string> responsibilityCodes = accessGrouping.Select( r => r.ResponsibilityCode + "-" + r.Name );
                var responsibilityWithAccess = $"{accessGrouping.Key}: {string.Join( ",", responsibilityCodes )}";
                sb.Append("   ");
                sb.AppendLine(responsibilityWithAccess);
            }

            return sb.ToString();
        }
    }
}
