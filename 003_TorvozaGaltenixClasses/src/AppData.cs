
using Vulcan;
using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;

using User = Domain.User;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The session data of the VO client: BaseAppData (connection, user, preferences, window caches)
	/// with what the VO classes read from it: the projects the user may see, the menu actions, the
	/// currencies and the runtime logger handed to each SQLQuery.
	/// </summary>
	public class AppData : BaseAppData
	{
		protected __Array aProjects = new __Array(new __Usual[0]);
		protected __Array aActions = new __Array(new __Usual[0]);
		protected __Array aCurrencies;
		protected __Array aLifetimeCostTypes;

		public AppData(cSQLConnection oConnection, string cServerName, string cDatabaseName, User oUser)
			: base(oConnection, cServerName, cDatabaseName, oUser)
		{
		}

		public virtual RuntimeLogger RuntimeLogger { get; set; }

		public virtual User CurrentUser
		{
			get { return User; }
			set { User = value; }
		}

		public virtual Vulcan.VO.AppWindow ShellWindow { get; set; }

		/// <summary>The projects of LoadProjects, as Project objects in id order.</summary>
		public virtual __Array Projects
		{
			get { return aProjects; }
			set { aProjects = value; }
		}

		/// <summary>
		/// Where the NS3420 code database lies: the "NS3420Path" preference the log-in settings write
		/// (AppControl), empty when none is set.
		/// </summary>
		public virtual string NS3420Path => global::Infrastructure.Preferences.UserPreferenceServiceExtensions.GetPreferenceValue(this, "NS3420Path");

		/// <summary>The language of the database (the "language" preference).</summary>
		public virtual string cDBLang => Language;

		/// <summary>The names of the currency table, read once.</summary>
		public virtual __Array Currencies => aCurrencies ?? (aCurrencies = ReadNames("SELECT name FROM currency ORDER BY name"));

		/// <summary>The lifetime cost types (lifetimecost_category names in their order), read once; the
		/// demand and lifetime cost lists make one column per type.</summary>
		public virtual __Array LifetimeCostTypes => aLifetimeCostTypes ?? (aLifetimeCostTypes = ReadNames("SELECT name FROM lifetimecost_category ORDER BY no"));

		/// <summary>The "name" column of the statement's rows, in their order.</summary>
		private __Array ReadNames(string cStatement)
		{
			__Array aNames = new __Array(new __Usual[0]);
			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(Connection, cStatement, null);
			while (oQuery.Success && !oQuery.EOF)
			{
				VulcanRTFuncs.Functions.AAdd(aNames, oQuery.FieldGetStringByName("name"));
				oQuery.Skip(1);
			}
			oQuery.Close();
			return aNames;
		}

		/// <summary>
		/// Reads the projects the user may see (the database decides per project through
		/// can_see_this_project) into Projects.
		/// </summary>
		public virtual void LoadProjects()
		{
			aProjects = new __Array(new __Usual[0]);
			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(Connection, "SELECT id, constructor, name FROM project WHERE can_see_this_project(id) IS TRUE ORDER BY id", null);
			while (oQuery.Success && !oQuery.EOF)
			{
				VulcanRTFuncs.Functions.AAdd(aProjects, __Usual.op_Implicit(new Project(oQuery.FieldGetStringByName("constructor"), oQuery.FieldGetStringByName("id"), oQuery.FieldGetStringByName("name"), this)));
				oQuery.Skip(1);
			}
			oQuery.Close();
		}

		/// <summary>
		/// Starts the (empty) action table from which Action(n) reads.
		/// </summary>
		public virtual void InitActions()
		{
			aActions = new __Array(new __Usual[0]);
		}

		/// <summary>The action with the 1-based number nIndex, or null when there is none.</summary>
		public virtual Action Action(int nIndex)
		{
			if (nIndex < 1 || nIndex > (int)VulcanRTFuncs.Functions.ALen(aActions))
			{
				return null;
			}
			return (Action)__Usual.ToObject(aActions.__GetElement(nIndex - 1));
		}

		public virtual void ReadPrefsFromDbAndRegistry()
		{
			ReadPreferences();
		}

		/// <summary>A preference of this user (registry), read back first by GetPreference.</summary>
		public virtual void SetPreferenceValue(string cKey, string cValue)
		{
			SetUserPreferenceValue(cKey, cValue);
		}

		/// <summary>The RFP (room function programme) windows are the room data sheet windows.</summary>
		public virtual Domain.DynGui.WindowCache RFPWindowCache => RdsWindowCache;

		public virtual void InvalidateRFPWindowCache()
		{
			InvalidateRdsWindowCache();
		}
	}
}
