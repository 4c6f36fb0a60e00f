/*
 * In-memory user record implementing Item.IUser. It holds names, a password and per-area right
 * levels, where a smaller number means more access, plus optional responsibility tuples and
 * article specification flags. HasPermission compares one area's level with a required level.
 * Equipment access is refined by the responsibility tuples, which lower the effective level and
 * drive HasResponsibilityPermission and the readable, writable and limited lists. Adding any
 * article specification flag limits equipment access to READ at most. Only ChangePassword touches
 * the database.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
	public class User : Item.IUser
	{
		private string cUsername = "";
		private string cFirstName = "";
		private string cLastName = "";
		private string cPassword = "";
		private string cEmail = "";
		private int nAdmRights;
		private int nRoomRights;
		private int nEquipmentRights;
		private int nTenderRights;
		private int nRSTRights;
		private int nTdbRights;
		private int nConsignationRights;
		private int nItsRights;
		private int nIfcRights;
		private int nModelStoreRights;
		private int nConditionRights;
		private bool lUserAdmRights = false;
		/// <summary>
		/// Responsibility tuples: Item1 is the key matched in HasResponsibilityPermission, Item2 is
		/// a display name, and Item3 is a level on the same smaller-is-more scale. The field stays
		/// null until UserResponsibilityGroups is set.
		/// </summary>
		private System.Tuple<string, string, int>[] oUserResps;
		/// <summary>
		/// Starts empty; adding any entry turns on ArticleSpecificationFlagRestricted.
		/// </summary>
		private __Array aArticleSpecificationFlags;
		/// <summary>
		/// A zero argument means unset: AdmRights then defaults to 2 and every other area to 4, so
		/// nRoomRights 0 gives 4 while 3 stays 3. IfcRights has no parameter and always starts at
		/// 4. Arguments are positional, so note that nConditionRights comes before
		/// nModelStoreRights.
		/// </summary>
		public User ( string cUsername, int nAdmRights, int nRoomRights, int nEquipmentRights, int nTenderRights, int nRoomSurfaceTreatmentRights, int nTdbRights, int nConsignationRights, int nItsRights, int nConditionRights, int nModelStoreRights, string cPassword )
		{
			this.cUsername = cUsername;
			this.nAdmRights = nAdmRights == 0 ? 2 : nAdmRights;
			this.nRoomRights = nRoomRights == 0 ? 4 : nRoomRights;
			this.nEquipmentRights = nEquipmentRights == 0 ? 4 : nEquipmentRights;
			this.nTenderRights = nTenderRights == 0 ? 4 : nTenderRights;
			this.nRSTRights = nRoomSurfaceTreatmentRights == 0 ? 4 : nRoomSurfaceTreatmentRights;
			this.nTdbRights = nTdbRights == 0 ? 4 : nTdbRights;
			this.nConsignationRights = nConsignationRights == 0 ? 4 : nConsignationRights;
			this.nItsRights = nItsRights == 0 ? 4 : nItsRights;
			this.nConditionRights = nConditionRights == 0 ? 4 : nConditionRights;
			this.nModelStoreRights = nModelStoreRights == 0 ? 4 : nModelStoreRights;
			this.cPassword = cPassword;
			nIfcRights = 4;
			aArticleSpecificationFlags = new __Array(new __Usual[0]);
		}
		#region Access-Assigns
		public virtual int AdmRights
		{
			get {
				return nAdmRights;
			}
			set {
				nAdmRights = value;
			}
		}

		public virtual int ConditionRights
		{
			get {
				return nConditionRights;
			}
			set {
				nConditionRights = value;
			}
		}

		public virtual int ConsignationRights
		{
			get {
				return nConsignationRights;
			}
			set {
				nConsignationRights = value;
			}
		}

		public virtual string Email
		{
			get {
				return cEmail;
			}
			set {
				cEmail = value;
			}
		}

		public virtual string FirstName
		{
			get {
				return cFirstName;
			}
			set {
				cFirstName = value;
			}
		}

		public virtual int IfcRights
		{
			get {
				return nIfcRights;
			}
			set {
				nIfcRights = value;
			}
		}

		public virtual int ItsRights
		{
			get {
				return nItsRights;
			}
			set {
				nItsRights = value;
			}
		}

		public virtual string LastName
		{
			get {
				return cLastName;
			}
			set {
				cLastName = value;
			}
		}

		public virtual int ModelStoreRights
		{
			get {
				return nModelStoreRights;
			}
			set {
				nModelStoreRights = value;
			}
		}

		public virtual string Password
		{
			get {
				return cPassword;
			}
			set {
				cPassword = value;
			}
		}

		public virtual int RoomRights
		{
			get {
				return nRoomRights;
			}
			set {
				nRoomRights = value;
			}
		}

		public virtual int RoomSurfaceTreatmentRights
		{
			get {
				return nRSTRights;
			}
			set {
				nRSTRights = value;
			}
		}

		public virtual int TenderRights
		{
			get {
				return nTenderRights;
			}
			set {
				nTenderRights = value;
			}
		}

		public virtual int TdbRights
		{
			get {
				return nTdbRights;
			}
			set {
				nTdbRights = value;
			}
		}

		public virtual bool UserAdmRights
		{
			get {
				return lUserAdmRights;
			}
			set {
				lUserAdmRights = value;
			}
		}

		public virtual string UserName
		{
			get {
				return cUsername;
			}
		}

		/// <summary>
		/// Write-only. Null is accepted, and every reader treats it as having no responsibilities.
		/// </summary>
		public virtual System.Tuple<string, string, int>[] UserResponsibilityGroups
		{
			set {
				oUserResps = value;
			}
		}
		#endregion
		/// <summary>
		/// A linear scan using Vulcan == on __Usual values keeps the array free of duplicates;
		/// adding a flag that is already present changes nothing.
		/// </summary>
		public virtual void AddArticleSpecificationFlag(__Usual cFlagNo)
		{
			int nCount = (int)VulcanRTFuncs.Functions.ALen(aArticleSpecificationFlags);
			for (int nIdx = 0; nIdx < nCount; nIdx++)
			{
				if (aArticleSpecificationFlags.__GetElement(new int[] { nIdx }) == cFlagNo)
				{
					return;
				}
			}
			VulcanRTFuncs.Functions.AAdd(aArticleSpecificationFlags, cFlagNo);
		}

		/// <summary>
		/// Calls the stored procedure change_pw through Npgsql with one parameter named pw. A
		/// failure surfaces as an exception from ExecuteNonQuery; otherwise the method returns
		/// true. The cPassword field is not updated.
		/// </summary>
		public virtual bool ChangePassword(string cNew, cSQLConnection oConn)
		{
			bool lSuccess;
			Npgsql.NpgsqlCommand oCommand = oConn.Connection.CreateCommand();
			oCommand.CommandType = System.Data.CommandType.StoredProcedure;
			oCommand.CommandText = "change_pw";
			Npgsql.NpgsqlParameter oPara = new Npgsql.NpgsqlParameter("pw", cNew);
			oCommand.Parameters.Add(oPara);
			oCommand.ExecuteNonQuery();
			lSuccess = true;
			return lSuccess;
		}

		/// <summary>
		/// Returns the stored base level, unlike EquipmentRights, which also folds in
		/// responsibilities and the article flag limit.
		/// </summary>
		public virtual int DefaultEquipmentRights
		{
			get { return nEquipmentRights; }
		}

		public virtual bool Load(Vo.Library.SQLQuery oQuery)
		{
			return false;
		}

		/// <summary>
		/// Access is granted when the area's level is at most nPermission, so RoomRights 2 passes a
		/// check for 3 and fails one for 1. EQUIPMENT uses the derived EquipmentRights property.
		/// LINKED_DATA and any unknown group grant access, and unknown groups are also logged
		/// through DebugOutput.
		/// </summary>
		public virtual bool HasPermission(int nPermissionGroup, int nPermission)
		{
			if (nPermissionGroup == (int)UserPermissionGroups.ADMINISTRATION)
			{
				return (this.AdmRights <= nPermission);
			}
			else if (nPermissionGroup == (int)UserPermissionGroups.ROOMS)
			{
				return (this.RoomRights <= nPermission);
			}
			else if (nPermissionGroup == (int)UserPermissionGroups.EQUIPMENT)
			{
				return (this.EquipmentRights <= nPermission);
			}
			else if (nPermissionGroup == (int)UserPermissionGroups.TENDER)
			{
				return (this.TenderRights <= nPermission);
			}
			else if (nPermissionGroup == (int)UserPermissionGroups.ROOM_SURFACE_TREATMENT)
			{
				return (this.RoomSurfaceTreatmentRights <= nPermission);
			}
			else if (nPermissionGroup == (int)UserPermissionGroups.TDB)
			{
				return (this.TdbRights <= nPermission);
			}
			else if (nPermissionGroup == (int)UserPermissionGroups.CONSIGNATION)
			{
				return (this.ConsignationRights <= nPermission);
			}
			else if (nPermissionGroup == (int)UserPermissionGroups.IFC)
			{
				return (this.IfcRights <= nPermission);
			}
			else if (nPermissionGroup == (int)UserPermissionGroups.LINKED_DATA)
			{
				//there is no permission for this
				return true;
			}
			else
			{
				global::Library.Functions.DebugOutput("PermissionGroup not know", nPermissionGroup);
				return true;
			}
		}

		/// <summary>
		/// The first tuple whose key matches by StrEquals decides alone, even if a later tuple has
		/// the same key. With no match, or no tuples at all, the check falls back to the raw
		/// nEquipmentRights rather than the derived EquipmentRights.
		/// </summary>
		public virtual bool HasResponsibilityPermission(string cResponsibility, int nPermission)
		{
			if (oUserResps != null)
			{
				foreach (System.Tuple<string, string, int> oUserResp in oUserResps)
				{
					if (global::Library.Functions.StrEquals(oUserResp.Item1, cResponsibility))
					{
						return oUserResp.Item3 <= nPermission;
					}
				}
			}
			return nEquipmentRights <= nPermission;
		}

		public virtual System.Tuple<string, string>[] ReadableResponsibilities
		{
			get
			{
				return _GetResponsibilityNames((int)UserResponsibilityStatus.EXISTING); //welche existieren ueberhaupt
			}
		}

		public virtual System.Tuple<string, string>[] WritableResponsibilities
		{
			get
			{
				return _GetResponsibilityNames((int)UserResponsibilityStatus.WRITABLE);
			}
		}

		/// <summary>
		/// Builds (key, label) pairs for levels at most nRespPermission. If the base equipment
		/// level qualifies, a leading pair with an empty key and the LANG_NON_CHOOSEN text is added
		/// first. Each qualifying tuple then adds (Item1, "Item1 - Item2"), for example ("A1", "A1
		/// - Walls"), in the order of oUserResps.
		/// </summary>
		private System.Tuple<string, string>[] _GetResponsibilityNames(int nRespPermission)
		{
			__Array aResponses = new __Array(new __Usual[0]);
			if (this.nEquipmentRights <= nRespPermission)
			{
				VulcanRTFuncs.Functions.AAdd(aResponses, new __Array(new __Usual[] { string.Empty, Language.Language.GetLang("LANG_NON_CHOOSEN") }));
			}

			if (oUserResps != null)
			{
				foreach (System.Tuple<string, string, int> oUserResp in oUserResps)
				{
					if (oUserResp.Item3 <= nRespPermission)
					{
						VulcanRTFuncs.Functions.AAdd(aResponses, new __Array(new __Usual[] { oUserResp.Item1, oUserResp.Item1 + " - " + oUserResp.Item2 }));
					}
				}
			}

			int nCount = (int)VulcanRTFuncs.Functions.ALen(aResponses);
			System.Tuple<string, string>[] aReturn = new System.Tuple<string, string>[nCount];
			for (int nIdx = 0; nIdx < nCount; nIdx++)
			{
				aReturn[nIdx] = new System.Tuple<string, string>((string)aResponses.__GetElement(new int[] { nIdx, 0 }), (string)aResponses.__GetElement(new int[] { nIdx, 1 }));
			}

			return aReturn;
		}

		public virtual bool ArticleSpecificationFlagRestricted
		{
			// True as soon as one article specification flag has been added.
			get { return !VulcanRTFuncs.Functions.Empty(aArticleSpecificationFlags); }
		}
		public virtual __Array ArticleSpecificationFlags
		{
			get { return aArticleSpecificationFlags; }
		}
		/// <summary>
		/// The effective level is the lowest of the base level and every tuple level, so a base of
		/// 4 with tuples at 3 and 2 gives 2.
		/// </summary>
		public virtual int EquipmentRights
		{
			get
			{
				int nRights = nEquipmentRights;
				if (oUserResps != null)
				{
					foreach (System.Tuple<string, string, int> oUserResp in oUserResps)
					{
						if (oUserResp.Item3 < nRights)
						{
							nRights = oUserResp.Item3;
						}
					}
				}

				//here we make restrictions based on limitet userties
				if (ArticleSpecificationFlagRestricted && nRights < (int)UserPermissionValues.DataPermission.READ)
				{
					return (int)UserPermissionValues.DataPermission.READ;
				}

				return nRights;
			}
			set
			{
				nEquipmentRights = value;
			}
		}

		/// <summary>
		/// Joins the two names with one space, so two empty names yield a single space.
		/// </summary>
		public virtual string FullName
		{
			get { return cFirstName + " " + cLastName; }
		}

		public virtual System.Tuple<string, string>[] LimitedResponsibilities
		{
			get
			{
				return _GetResponsibilityNames((int)UserResponsibilityStatus.LIMITED);
			}
		}

		public virtual bool Save()
		{
			return false;
		}

	}

}
