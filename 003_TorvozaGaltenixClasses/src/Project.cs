/*
 * Represents one open project on top of the shared application data. It passes window caches and
 * preference flags through to that data and holds managers that other code assigns. It also loads
 * lookup lists (article owners, priorities, responsibilities, suppliers) from the project's
 * database connection on first use, caching each list after its first successful query.
 * Per-project registry values live under a key built in the constructor from the server name,
 * database name and project number, so the registry helpers rely on construction having finished.
 * LoadRfpViewFilterData fills two index-aligned arrays behind RfpViewFilterNames and
 * RfpViewFilterData, which stay null until it runs.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using Domain.DynGui;
using Infrastructure.Preferences;

using User = Domain.User;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class Project : ProjectBase, INotifyPropertyChanged
    {
		/// <summary>
		/// Assigned in the constructor after the base constructor runs; window caches, most
		/// preference flags, Action, AreaUnit and the ShellWindow setter all read it.
		/// </summary>
		protected AppData oAppData;
		protected Vulcan.VO.Bitmap oBitmap;
		protected ProjectImageLarge oLogoBig;
		/// <summary>
		/// Set once LogoBig has created its image object, so the image object is built at most once
		/// per project.
		/// </summary>
		protected bool lLogoBigFetched;
        protected Vulcan.VO.AppWindow oShellWindow;
        /// <summary>
        /// Cached lookup lists, each null until its accessor first runs a successful query; every
        /// element is a small array built from one database row.
        /// </summary>
        protected Vulcan.__Array aArticelResponsibility;
        protected Vulcan.__Array aArticlePriorities;
        protected Vulcan.__Array aArticleOwners;
        /// <summary>
        /// Managers exposed through plain get/set properties and assigned from outside, except that
        /// TdbManager is also created on demand when read while empty.
        /// </summary>
        protected Manager oArticleManager;
        protected Manager oExistingArticleManager;
        protected Manager oTdbManager;
        protected Manager oConsignationManager;
        protected Manager oRoomManager;
        protected object oReportManager;
        protected object oChangeListManager;
        protected FileServiceManager oFileServiceManager;
        protected RoomPreferencesManager oRoomPreferencesManager;
        protected int nDiagramCount;
        protected System.ComponentModel.PropertyChangedEventHandler oPropertyChanged;
        /// <summary>
        /// Full supplier list cached by GetOrCreateSupplierByName on first use; GetAllSuppliers
        /// queries afresh each time and does not touch it.
        /// </summary>
        protected System.Collections.ArrayList oSuppliers;
        /// <summary>
        /// Registry subkey for this project, built in the constructor; for server srv, database
        /// main and project number P1 it is "Projects\srv\main\P1".
        /// </summary>
        protected string cProjectRegistryKey;
        /// <summary>
        /// Filled by LoadRfpViewFilterData together with aRfpViewFilterNames; entry i of both
        /// arrays comes from the same table row.
        /// </summary>
        protected Vulcan.__Array aRfpViewFilterData;
        protected Vulcan.__Array aRfpViewFilterNames;

        public virtual Action Action(int nIndex)
        {
            return oAppData.Action(nIndex);
        }

        /// <summary>
        /// Preference flags like this one look up a boolean preference by key on every access;
        /// nothing is cached, so a changed preference shows on the next read.
        /// </summary>
        public virtual bool IsEnableEquipmentTemplates => oAppData.GetPreferenceValueAsLogic("enable-equipment-templates");

        public virtual object ReportManager
        {
            get { return oReportManager; }
            set { oReportManager = value; }
        }

        public virtual User User => base.CurrentUser;

        public virtual Manager ArticleManager
        {
            get { return oArticleManager; }
            set { oArticleManager = value; }
        }

        public virtual AppData VOAppData => oAppData;

        /// <summary>The connection to the project's model on the model server (set by the EDM connection manager).</summary>
        public virtual Vo.Library.EDMIConnection EDM { get; set; }

        /// <summary>The run-time logger that queries report to (the application data's).</summary>
        public virtual Vulcan.__Usual Debug => Vulcan.__Usual.op_Implicit(oAppData?.RuntimeLogger);

        public virtual Vulcan.__Array RfpViewFilterData => aRfpViewFilterData;

        /// <summary>
        /// Reads an integer value from this project's registry subkey, passing 0 as the default for
        /// GetInt.
        /// </summary>
        public virtual unsafe int ReadRegistryProjectIntPreference(string cRegistryKey)
        {
            int nRegistryValue;
            Vo.Library.FabRegistry fabRegistry = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)2147483649L);
            nRegistryValue = fabRegistry.GetInt(cProjectRegistryKey + "\\", cRegistryKey, 0);
            return nRegistryValue;
        }

        /// <summary>
        /// The setter raises PropertyChanged only when the value really differs, so assigning the
        /// current count is silent.
        /// </summary>
        public virtual int DiagramCount
        {
            set
            {
                if (nDiagramCount != value)
                {
                    nDiagramCount = value;
                    OnPropertyChanged("DiagramCount");
                }
            }
            get { return nDiagramCount; }
        }

        public virtual Vulcan.__Array RfpViewFilterNames => aRfpViewFilterNames;

        /// <summary>
        /// Rebuilds the RFP view filter lists from the rfp_view_type table, replacing anything
        /// loaded earlier.
        /// </summary>
        public virtual void LoadRfpViewFilterData()
        {
            string cQuery = "";
            // Both arrays are reset before querying, so a failed query leaves them empty rather
            // than holding entries from an earlier load.
            aRfpViewFilterNames = new Vulcan.__Array(new Vulcan.__Usual[0]);
            aRfpViewFilterData = new Vulcan.__Array(new Vulcan.__Usual[0]);
            // Users whose admin-rights level is below 2 get every view type; all others get only
            // rows flagged as default type or user view. Either way, default types sort first,
            // then by type name.
            if ((int)User.AdmRights < 2)
            {
                cQuery = "SELECT * FROM rfp_view_type ORDER BY default_type DESC, type";
            }
            else
            {
                cQuery = "SELECT * FROM rfp_view_type WHERE default_type is true or user_view is true ORDER BY default_type DESC, type";
            }
            Vo.Library.SQLQuery oSqlQuery = new Vo.Library.SQLQuery(Connection, cQuery, new Vulcan.__Array(new Vulcan.__Usual[0]), (Vulcan.__Usual)false);
            if (oSqlQuery.Success)
            {
                while (oSqlQuery.EOF == false)
                {
                    Torvoza.Galtenix.Classes.RfpViewFilterData oRfpViewFilterData;
                    // Each row becomes one filter object, and its name is appended to the names
                    // array in the same step, which keeps the two arrays index-aligned.
                    oRfpViewFilterData = new Torvoza.Galtenix.Classes.RfpViewFilterData(oSqlQuery.FieldGetStringByName("type"), oSqlQuery.FieldGetBoolByName("default_type"), oSqlQuery.FieldGetBoolByName("user_view"));
                    
                    aRfpViewFilterData.Add(Vulcan.__Usual.op_Implicit(oRfpViewFilterData));
                    
                    aRfpViewFilterNames.Add(oRfpViewFilterData.Name);
                    
                    oSqlQuery.Skip();
                }
                oSqlQuery.Close();
            }
        }

        public virtual Domain.DynGui.WindowCache RFPWindowCache => oAppData.RdsWindowCache;

        /// <summary>
        /// String counterpart of ReadRegistryProjectIntPreference, reading a value name under the
        /// same project subkey.
        /// </summary>
        public virtual unsafe string ReadRegistryProjectPreference(string cRegistryKey)
        {
            string cRegistryValue;
            Vo.Library.FabRegistry fabRegistry = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)2147483649L);
            cRegistryValue = fabRegistry.GetString(cProjectRegistryKey + "\\", cRegistryKey, "");
            return cRegistryValue;
        }

        /// <summary>
        /// Stores an integer under the project's registry key with the given value name.
        /// </summary>
        public virtual unsafe void WriteRegistryProjectIntPreference(string cRegistryKey, int nRegistryValue)
        {
            Vo.Library.FabRegistry fabRegistry = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)2147483649L);
            fabRegistry.WriteInt(cProjectRegistryKey, cRegistryKey, nRegistryValue);
        }

        /// <summary>
        /// Handlers are kept in oPropertyChanged, which OnPropertyChanged invokes.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            add { oPropertyChanged += value; }
            remove { oPropertyChanged = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(oPropertyChanged, value); }
        }

        /// <summary>
        /// Does nothing when no handler is subscribed; otherwise it calls the handlers with this
        /// project as sender and the property name in the event args.
        /// </summary>
        protected virtual void OnPropertyChanged(string name)
        {
            if (oPropertyChanged != null)
            {
                System.ComponentModel.PropertyChangedEventArgs e;
                e = new System.ComponentModel.PropertyChangedEventArgs(name);
                oPropertyChanged.Invoke(this, e);
            }
        }

        public virtual string ProjectRegistryKey => cProjectRegistryKey;

        /// <summary>
        /// Reads the tdb-classification-code preference through the AppData property, with an empty
        /// default.
        /// </summary>
        public virtual string TdbClassificationTypeName => UserPreferenceServiceExtensions.GetPreferenceValue((IUserPreferenceService)AppData, "tdb-classification-code", "");

        /// <summary>
        /// Created on first access with this project as owner and reused afterwards; there is no
        /// setter, so it is only replaced if it becomes empty.
        /// </summary>
        public virtual RoomPreferencesManager RoomPreferencesManager
        {
            get
            {
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oRoomPreferencesManager)))
                {
                    oRoomPreferencesManager = new RoomPreferencesManager(this);
                }
                return oRoomPreferencesManager;
            }
        }

        public virtual Domain.DynGui.WindowCache ArticleInstanceWindowCache => oAppData.ArticleInstanceWindowCache;

        public virtual bool IsEnableRFPTemplates => oAppData.GetPreferenceValueAsLogic("enable-rds-templates");

        /// <summary>
        /// Article owner names from article_room_owner, loaded on first access and then cached;
        /// each element is a one-item array holding the name. A failed query returns null and
        /// leaves the cache unset, so the next access tries again.
        /// </summary>
        public virtual Vulcan.__Array ArticleOwner
        {
            get
            {
                string cSql;
                Vo.Library.SQLQuery oQuery;
                if ((Vulcan.__Usual)aArticleOwners == Vulcan.__Usual._NIL || aArticleOwners == null)
                {
                    cSql = "SELECT * FROM article_room_owner";
                    oQuery = new Vo.Library.SQLQuery(Connection, cSql, null);
                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        return null;
                    }
                    aArticleOwners = new Vulcan.__Array(new Vulcan.__Usual[0]);
                    while (oQuery.EOF == false)
                    {
                        VulcanRTFuncs.Functions.AAdd(aArticleOwners, new Vulcan.__Array(new Vulcan.__Usual[] { global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")) }));
                        oQuery.Skip();
                    }
                    oQuery.Close();
                }
                return aArticleOwners;
            }
        }

        public virtual Manager ConsignationManager
        {
            get { return oConsignationManager; }
            set { oConsignationManager = value; }
        }

        public virtual Domain.DynGui.WindowCache SystemWindowCache => oAppData.SystemWindowCache;

        public virtual Domain.DynGui.WindowCache RoomSurfaceTreatmentWindowCache => oAppData.RoomSurfaceTreatmentWindowCache;

        /// <summary>
        /// Priority choices from article_room_priority, cached like ArticleOwner; each element
        /// pairs display text with the trimmed code, so a row with priority "1 " and description
        /// "Urgent" gives {"1 - Urgent", "1"}.
        /// </summary>
        public virtual Vulcan.__Array ArticlePriorities
        {
            get
            {
                string cSql;
                Vo.Library.SQLQuery oQuery;
                if ((Vulcan.__Usual)aArticlePriorities == Vulcan.__Usual._NIL || aArticlePriorities == null)
                {
                    cSql = "SELECT * FROM article_room_priority ORDER BY priority";
                    oQuery = new Vo.Library.SQLQuery(Connection, cSql, null);
                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        return null;
                    }
                    aArticlePriorities = new Vulcan.__Array(new Vulcan.__Usual[0]);
                    while (oQuery.EOF == false)
                    {
                        VulcanRTFuncs.Functions.AAdd(aArticlePriorities, new Vulcan.__Array(new Vulcan.__Usual[] { VulcanRTFuncs.Functions.Trim(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("priority"))) + " - " + global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description")), VulcanRTFuncs.Functions.Trim(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("priority"))) }));
                        oQuery.Skip();
                    }
                    oQuery.Close();
                }
                return aArticlePriorities;
            }
        }

        /// <summary>
        /// Drops the cached priorities so the next ArticlePriorities read queries the table again.
        /// </summary>
        public virtual void DeleteArticlePriorities()
        {
            aArticlePriorities = null;
        }

        /// <summary>
        /// Returns the suppliers matching cFilter, or all suppliers when it is empty, as a new
        /// array. A failed query also gives an empty array, so callers cannot tell failure from no
        /// match.
        /// </summary>
        public virtual Vulcan.__Array GetAllSuppliers(string cFilter)
        {
            Vulcan.__Array aReturn;
            System.Collections.ArrayList oFoundSuppliers = BuildSuppliers(cFilter);
            if (oFoundSuppliers == null)
            {
                aReturn = new Vulcan.__Array(new Vulcan.__Usual[0]);
            }
            else
            {
                aReturn = global::Library.Functions.ToVoArray(oFoundSuppliers.ToArray());
            }
            return aReturn;
        }

        /// <summary>
        /// Responsibility choices from article_responsibility, cached like ArticlePriorities as the
        /// pair "responsibility - name" and the responsibility code. Unlike priorities, the code is
        /// not trimmed and no method clears this cache.
        /// </summary>
        public virtual Vulcan.__Array ArticleResponsibility
        {
            get
            {
                string cSql;
                Vo.Library.SQLQuery oQuery;
                if ((Vulcan.__Usual)aArticelResponsibility == Vulcan.__Usual._NIL || aArticelResponsibility == null)
                {
                    cSql = "SELECT * FROM article_responsibility ORDER BY responsibility";
                    oQuery = new Vo.Library.SQLQuery(Connection, cSql, null);
                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        return null;
                    }
                    aArticelResponsibility = new Vulcan.__Array(new Vulcan.__Usual[0]);
                    while (oQuery.EOF == false)
                    {
                        VulcanRTFuncs.Functions.AAdd(aArticelResponsibility, new Vulcan.__Array(new Vulcan.__Usual[] { global::Library.Functions.FromDBToString(oQuery.FieldGetByName("responsibility")) + " - " + global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")), global::Library.Functions.FromDBToString(oQuery.FieldGetByName("responsibility")) }));
                        oQuery.Skip();
                    }
                    oQuery.Close();
                }
                return aArticelResponsibility;
            }
        }

        public virtual Domain.DynGui.WindowCache ArticleTypeWindowCache => oAppData.ArticleTypeWindowCache;

        public virtual Domain.DynGui.WindowCache ArticleWindowCache => oAppData.ArticleWindowCache;

        public virtual Vulcan.VO.Bitmap Bitmap => oBitmap;

        public virtual object ChangeListManager
        {
            get { return oChangeListManager; }
            set { oChangeListManager = value; }
        }

        public virtual Manager ExistingArticleManager
        {
            get { return oExistingArticleManager; }
            set { oExistingArticleManager = value; }
        }

        public virtual Domain.DynGui.WindowCache TenderWindowCache => oAppData.TenderWindowCache;

        public virtual FileServiceManager FileServiceManager
        {
            get { return oFileServiceManager; }
            set { oFileServiceManager = value; }
        }

        public virtual Domain.DynGui.WindowCache FunctionProgramWindowCache => oAppData.FunctionProgramWindowCache;

        public virtual bool IsShowNS3420ForArticle => AppData.GetPreferenceValueAsLogic("enable-ns3420-article-page");

        public virtual Domain.DynGui.WindowCache ReportWindowCache => oAppData.ReportWindowCache;

        /// <summary>
        /// Runs the supplier query and wraps each row in a Supplier built from the query's current
        /// position. It returns null when the query fails and an empty list when nothing matches.
        /// </summary>
        private System.Collections.ArrayList BuildSuppliers(string cFilter)
        {
            System.Collections.ArrayList oReturn;
            oReturn = new System.Collections.ArrayList();
            Vo.Library.SQLQuery oQuery;
            Supplier oSQLSupplier;
            DbFilter oFilter;
            string cQuerySupplier = "";
            cQuerySupplier = "SELECT * FROM supplier ";
            oFilter = new DbFilter();
            // A non-empty filter adds a condition on name with the text wrapped in wildcards, so
            // "abc" becomes "*abc*". The filter's parameters go with the query whether or not a
            // condition was added.
            if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cFilter))
            {
                oFilter.AddStringFilterMultiple(new Vulcan.__Array(new Vulcan.__Usual[] { "name" }), "*" + cFilter + "*");
                cQuerySupplier += oFilter.GetWhereClause();
            }
            oQuery = new Vo.Library.SQLQuery(Connection, cQuerySupplier + " ORDER BY name", oFilter.GetParams(), (Vulcan.__Usual)false);
            if (!oQuery.Success)
            {
                oQuery.Close();
                return null;
            }
            while (oQuery.EOF == false)
            {
                oSQLSupplier = new Supplier(Vulcan.__Usual.op_Implicit(this), Vulcan.__Usual._NIL, Vulcan.__Usual.op_Implicit(oQuery));
                oReturn.Add(oSQLSupplier);
                oQuery.Skip();
            }
            oQuery.Close();
            return oReturn;
        }

        /// <summary>
        /// Looks up a supplier by exact, case-sensitive name in the cached list and creates and
        /// saves a new one when none matches.
        /// </summary>
        public virtual Supplier GetOrCreateSupplierByName(string cName)
        {
            // The cache is filled once with every supplier and afterwards grows only through
            // suppliers created here.
            if (oSuppliers == null)
            {
                oSuppliers = BuildSuppliers("");
            }
            int i;
            for (i = 0; i <= oSuppliers.Count - 1; i = i + 1)
            {
                if (((Supplier)oSuppliers[i]).Name == cName)
                {
                    return (Supplier)oSuppliers[i];
                }
            }
            Supplier oNewSupplier;
            oNewSupplier = new Supplier(Vulcan.__Usual.op_Implicit(this));
            oNewSupplier.Name = cName;
            // A new supplier is cached and returned only if saving succeeds; otherwise null comes
            // back and nothing is cached, so a later call tries to create it again.
            if (oNewSupplier.Save())
            {
                oSuppliers.Add(oNewSupplier);
                return oNewSupplier;
            }
            return null;

        }

        /// <summary>
        /// Sets up the registry key and the shell-menu bitmap after the base constructor; the large
        /// logo is not loaded here.
        /// </summary>
        public Project(string cConstructor, string cNumber, string cName, AppData oAppData) : base(cConstructor, cNumber, cName, oAppData)
        {
            lLogoBigFetched = false;
            cProjectRegistryKey = "";
            // The parameter shadows the field, so this. is needed for the field to get the value
            // the next lines read.
            this.oAppData = oAppData;
            oBitmap = new global::ShellMenuBitmap();
            // Number is read after the base constructor has run and is combined with the server
            // and database names from the application data.
            cProjectRegistryKey = "Projects\\" + this.oAppData.ServerName + "\\" + this.oAppData.DatabaseName + "\\" + Number;
        }

        /// <summary>
        /// Creates the large project image on first access, keyed by the project number, and
        /// returns that same object on later reads.
        /// </summary>
        public virtual ProjectImageLarge LogoBig
        {
            get
            {
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oLogoBig)) && !lLogoBigFetched)
                {
                    oLogoBig = new Torvoza.Galtenix.Classes.ProjectImageLarge(this, Number);
                    lLogoBigFetched = true;
                }
                return oLogoBig;
            }
        }

        public virtual Manager RoomManager
        {
            get { return oRoomManager; }
            set { oRoomManager = value; }
        }

        /// <summary>
        /// Creates a TdbManager for this project on first read when none has been assigned;
        /// assigning null through the setter makes the next read create a new one.
        /// </summary>
        public virtual Manager TdbManager
        {
            get
            {
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oTdbManager)))
                {
                    oTdbManager = new TdbManager(this);
                }
                return oTdbManager;
            }
            set { oTdbManager = value; }
        }

        public virtual Domain.DynGui.WindowCache MidafenWindowCache => oAppData.MidafenWindowCache;

        /// <summary>
        /// Setting the shell window also stores it on the application data, so both refer to the
        /// same window; the getter returns this project's copy.
        /// </summary>
        public virtual Vulcan.VO.AppWindow ShellWindow
        {
            set
            {
                oShellWindow = value;
                oAppData.ShellWindow = value;
            }
            get { return oShellWindow; }
        }

        /// <summary>
        /// Ignores its arguments and returns the same cache as the MidafenWindowCache property.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual Domain.DynGui.WindowCache GetMidafenWindowCache(params Vulcan.__Usual[] a)
        {
            return oAppData.MidafenWindowCache;
        }

        /// <summary>
        /// Area unit from the user preferences, defaulting to "m2" when none is set.
        /// </summary>
        public virtual string AreaUnit
        {
            get
            {
                return UserPreferenceServiceExtensions.GetPreferenceValue((IUserPreferenceService)oAppData, "area-unit", "m2");
            }
        }

        /// <summary>
        /// The NS3420 path may be set when either the article page or the MIDAFEN page is enabled.
        /// </summary>
        public virtual bool IsAllowSettingNS3420Path => IsShowNS3420ForArticle || IsShowNS3420ForMIDAFEN;

        public virtual bool IsEnableRoomSurfaceTreatmentTemplates => oAppData.GetPreferenceValueAsLogic("enable-room-surface-treatment-templates");

        public virtual bool IsShowNKKN => oAppData.GetPreferenceValueAsLogic("article-show-nkkn");

        public virtual bool IsShowNS3420ForMIDAFEN => AppData.GetPreferenceValueAsLogic("enable-ns3420-midafen-page");

        public virtual bool IsShowMaintenanceRoutinesForMidafen => AppData.GetPreferenceValueAsLogic("midafen-show-maintenance-routines");
    }
}
