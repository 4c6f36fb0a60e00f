/*
 * Maps one row of tdb_component onto an editable object. The row is joined with the component's
 * classification, system, room, suppliers, contract, standard component and file counts, and
 * unsaved edits are tracked in lHasChanged. Load fills the fields either from a query it runs
 * itself by ID or from the current row of a caller's query, which lets Relations and
 * GetComponentsFromGuids build many components from one result set. Save chooses insert, delete or
 * update from the lNew, lDeleted and lHasChanged flags, and reads back numbers the database
 * assigns. While a standard component is linked, the manufacturer, supplier, product and
 * alternative-number getters return the standard's cached values. MakeStandard, MakeUnique and
 * Copy call server-side SQL functions to change that link or copy data.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using STRING = Vulcan.__Usual;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Library;
using Languages;
using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;

namespace Torvoza.Galtenix.Classes {
	using Language = Languages.Language;
	/// <summary>
	/// One component of a project's technical database, with its room, system, contract,
	/// classification and optional standard-component link. Most setters compare against the
	/// current value and set lHasChanged only on a real change, so Save(true) can skip the UPDATE
	/// when nothing was edited.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class TdbComponent : TdbAbstractComponent
	{
		/// <summary>
		/// Stored in the is_unique column and held inverted relative to IsTypeUnique: IsTypeUnique
		/// returns the negation of this field, and _CopyFrom and IsTypeUniqueText read it the same
		/// way.
		/// </summary>
		protected bool lIsUnique = true;
		protected string cResponsibility = "";
		protected string cStatus = "";

		protected string cQuantityUnit = "";

		protected string cContractNo = "";
		protected string cContractText = "";
		/// <summary>
		/// Value of the "no" column; after an insert, Save replaces it with the value the database
		/// stored.
		/// </summary>
		protected string cRunNo = "";
		protected string cLocationDescription = "";

		protected int nQuantity;
		protected int nRoomID;
		/// <summary>
		/// Built by Load from the joined room columns, not by a separate room query; it is null
		/// when room_id is empty.
		/// </summary>
		protected Room oRoom;

		/// <summary>
		/// Sum of the component's own mapped files and the files mapped to its standard component,
		/// as counted by the Load query.
		/// </summary>
		protected int nDocumentCount;

		/// <summary>
		/// component_number as read from the database. It is never computed here; Save and
		/// UpdateComponentNo read it back after writes.
		/// </summary>
		protected string cNumber = "";
		protected string cClassification = "";
		protected string cClassificationName = "";
		/// <summary>
		/// Set by the classification, run-number, system and type-unique setters. It makes the next
		/// successful UPDATE in Save re-read component_number, and Save clears it once that read
		/// succeeds.
		/// </summary>
		protected bool lReloadNumberAfterUpdate = false;
		/// <summary>
		/// Greater than zero while the component is linked to a standard component. The
		/// manufacturer, supplier, product and alternative-number getters switch to the cStd*
		/// fields on any non-empty value.
		/// </summary>
		protected int nStandardComponentID = 0;
		/// <summary>
		/// The cStd* fields cache the linked standard component's data, filled by Load from the
		/// std_* joined columns or by the StandardComponent setter.
		/// </summary>
		protected string cStdName = "";
		protected string cStdManufacturerName = "";
		protected string cStdSupplierName = "";
		protected string cStdManufacturerOrgNo = "";
		protected string cStdSupplierOrgNo = "";
		protected string cStdProductName = "";
		protected string cStdAlternativeNo = "";
		protected int nSystemID = 0;
		/// <summary>
		/// Resolved lazily by the System getter through TdbManager.GetOrCreateSystem and cached.
		/// Load returns early when this system is marked deleted.
		/// </summary>
		protected TdbAbstractSystem oSystem;
		/// <summary>
		/// Location column of the joined system, used by Location when oSystem is not a TdbSystem.
		/// </summary>
		protected string cSysLocation = "";

		/// <summary>
		/// Null means the IFC data has not been fetched yet. _LoadIfcData uses that as its run-once
		/// guard, and SaveAndUpdateGuids does not reset it.
		/// </summary>
		private IList<string> guidsInDb = null;
		private Vulcan.__Array ifcObjectsMatched = null;

		/// <summary>
		/// The GUIDs of the IFC instances this component was imported from, and the model's elements
		/// with those GUIDs: read once, on first use, through the TdbManager (nothing while it loads
		/// no IFC data).
		/// </summary>
		public virtual IList<string> IfcGuids
		{
			get
			{
				_LoadIfcData();
				return guidsInDb;
			}
		}

		public virtual Vulcan.__Array IfcObjects
		{
			get
			{
				_LoadIfcData();
				return ifcObjectsMatched;
			}
		}

		private void _LoadIfcData()
		{
			// After the first call both containers exist, so later calls return the cached results
			// without going back to the TdbManager.
			if (guidsInDb != null)
			{
				return;
			}
			// Both containers are created empty before the manager fills them, so the properties
			// return empty collections rather than null when nothing matches.
			guidsInDb = new List<string>();
			ifcObjectsMatched = new Vulcan.__Array(new Vulcan.__Usual[0]);
			((TdbManager)oProject.TdbManager).GetIfcDataForComponent(this, guidsInDb, ifcObjectsMatched);
		}

		// ------------------------------------- 
		// -- Properties 
		// ------------------------------------- 
		public virtual string ClassificationName { 
			get{
				return cClassificationName;
			} 
		} 
		/// <summary>
		/// Returns "" when no room is attached, so callers can bind it without a null check;
		/// RoomName, RoomFuncNo and RoomUserRoomNo follow the same rule.
		/// </summary>
		public virtual string RoomArchitectNumber { 
			get{
				return (VulcanRTFuncs.Functions.Empty((__Usual.op_Implicit(oRoom)))?"":oRoom.ArcitectNumber);
			} 
		} 
		/// <summary>
		/// Write-only. It sets the system ID without touching oSystem, lHasChanged or
		/// lReloadNumberAfterUpdate. Copy uses it to place the new component when no system object
		/// is loaded.
		/// </summary>
		public virtual int __SystemID {
			set {nSystemID = value;}
		}

		/// <summary>
		/// True when a standard component is linked; IsStandardComponent gives the same answer
		/// through an emptiness test on the ID.
		/// </summary>
		public virtual bool IsStandard {
			get {
				return (nStandardComponentID > 0);
			}
		}
		
		/// <summary>
		/// Reads one joined row into the fields. With an empty oQuery it runs its own query by ID,
		/// and it returns false only when that query fails or finds no row. With a caller's query
		/// it reads that query's current row and does not move or close it, so the caller keeps
		/// ownership of the query and of advancing it.
		/// </summary>
		public override bool Load( Vo.Library.SQLQuery oQuery ) {
			// A component of a deleted system is not reloaded; true is returned and the fields
			// keep their current values.
			if ((((oSystem != null?(oSystem.IsDeleted):false)))) {
				return true;
			}
			bool lReleaseConnection = false;
			if ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))) {
				cSQLConnection oConnection = oProject.Connection;
				// document_count adds two per-component file counts from a FULL OUTER JOIN, with
				// COALESCE turning a missing side into 0. A component with 2 files of its own
				// whose standard has 3 files gets 5; one with neither gets NULL from the LEFT
				// JOIN.
				string cSelect = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count  FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id)  LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl  WHERE (cl.classification=c.classification)  AND c.id = ? ";
				STRING[] aParams = new STRING[]{ this.ID };
				oQuery = new Vo.Library.SQLQuery(oConnection, cSelect, new Vulcan.__Array(aParams), false);
				// Both failure cases close the query before returning, because the caller never
				// sees it.
				if ((!(oQuery.Success) || oQuery.EOF)) {
					oQuery.Close();
					return false;
				}
				// Marks the query as owned here, so it is closed after the fields are read.
				lReleaseConnection = true;
			}
			// The base class reads its shared columns first; the NS3420 fields assigned below are
			// inherited from it.
			base.Load(oQuery);
			cRunNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("no"));
			cLocationDescription = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("location_description"));
			nSystemID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("system"));
			nStandardComponentID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("standard_component_id"));
			cNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("component_number"));
			cClassification = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("classification"));
			cClassificationName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("classification_name"));
			cQuantityUnit = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("quantity_unit"));
			nQuantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));
			lIsUnique = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("is_unique"));
			cResponsibility = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("responsibility"));
			cStatus = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("status"));
			cContractNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("contract_no"));
			cContractText = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("contract_text"));
			nDocumentCount = oQuery.FieldGetIntByName("document_count");
			cNS3420Code = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("ns3420_code"));
			cNS3420Text = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("ns3420_text"));
			cNS3420Version = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("ns3420_revision"));
			cNS3420SubText = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("ns3420_sub_text"));
			nNS3420PostNo = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("ns3420_runno"));
			nRoomID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("room_id"));
			// A zero room_id counts as empty and leaves oRoom null. Otherwise a Room is built from
			// the joined room columns instead of being loaded separately.
			if ((!VulcanRTFuncs.Functions.Empty(nRoomID))) {
				oRoom = new Room(nRoomID,(oProject),(Vo.Library.SQLQuery)null,false);
				oRoom.RoomFunctionNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
				oRoom.ArcitectNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
				oRoom.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_name"));
				oRoom.Description = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_description"));
				oRoom.UserRoomNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
			} else {
				oRoom = null;
			}
			// When the user's TdbRights compares at or above PermissionLevel.Read, the component
			// is set non-editable. Otherwise the result of can_user_edit_in_tdb_contract for the
			// component's contract decides.
			lEditable = ((oProject.User.TdbRights >= global::Domain.PermissionLevel.Read)?false:global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("editable")));
			cStdName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("std_name"));
			cStdManufacturerName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("std_manufacturer_name"));
			cStdSupplierName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("std_supplier_name"));
			cStdManufacturerOrgNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("std_manufacturer_org_no"));
			cStdSupplierOrgNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("std_supplier_org_no"));
			cStdProductName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("std_product_name"));
			cStdAlternativeNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("std_alternative_no"));
			cSysLocation = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("location"));
			
			// Only a query opened above is closed; a caller's query stays open for its next Skip.
			if ((lReleaseConnection)) {
				oQuery.Close();
			}
			
			// Everything was just read from the database, so the object starts with no unsaved
			// changes.
			lHasChanged = false;
			return true;
		} 
		
		/// <summary>
		/// Number and name joined by " - ", for example "12-345" and "Pump" give "12-345 - Pump".
		/// </summary>
		public virtual string Label { 
			get{
				return (cNumber + " - " + cName);
			} 
		} 
		
		/// <summary>
		/// Creates an unsaved file record for this component that shares the project's file
		/// service. Standard-linked components get overlay icon index 1 on their new files.
		/// </summary>
		public override FileRecord NewFile(params STRING[] args) {
			TdbFileComponent oFile = new TdbFileComponent(0,this,oProject) { FileServiceManager = oProject.FileServiceManager };
			if (IsStandard) {
				oFile.OverlayIconIndex = 1;
			}
			return oFile;
		} 
		
		/// <summary>
		/// Copies the editable fields of oComp into this object and marks it changed. The system,
		/// number, run number, status and cached cStd* values are not copied. The contract number
		/// passes through TdbManager.GetContractNo, and the room goes through the Room setter so
		/// nRoomID follows.
		/// </summary>
		public virtual void _CopyFrom( TdbComponent oComp ) {
			cName = oComp.Name;
			cDescription = oComp.Description;
			// Keeps the stored flag unchanged: IsTypeUnique is the negation of oComp's lIsUnique,
			// and it is negated again here.
			lIsUnique = ((oComp.IsTypeUnique?0:1)!=0);
			nQuantity = oComp.Quantity;
			cQuantityUnit = oComp.QuantityUnit;
			cLocationDescription = oComp.LocationDescription;
			nStandardComponentID = oComp.StandardComponentId;
			cResponsibility = oComp.Responsibility;
			cManufacturerName = oComp.ManufacturerName;
			cManufacturerOrgNo = oComp.ManufacturerOrgNo;
			nManufacturerId = oComp.ManufacturerId;
			cSupplierName = oComp.SupplierName;
			cSupplierOrgNo = oComp.SupplierOrgNo;
			nSupplierId = oComp.SupplierId;
			cProductName = oComp.ProductName;
			cAlternativeNo = oComp.AlternativeNo;
			cNS3420Code = oComp.NS3420Code;
			cNS3420Text = oComp.NS3420Text;
			cNS3420Version = oComp.NS3420Version;
			cNS3420SubText = oComp.NS3420SubText;
			nNS3420PostNo = oComp.NS3420PostNo;
			cClassification = oComp.ClassificationId;
			cClassificationName = oComp.ClassificationName;
			cContractNo = ((TdbManager)oProject.TdbManager).GetContractNo(oComp.ContractNo);
			this.Room = oComp.Room;
			lHasChanged = true;
		} 
		/// <summary>
		/// A linked standard component overrides the component's own value here; ProductName,
		/// ManufacturerName, ManufacturerOrgNo, SupplierName and SupplierOrgNo behave the same way.
		/// </summary>
		public override string AlternativeNo {
			get {
				return ((!VulcanRTFuncs.Functions.Empty(nStandardComponentID))?cStdAlternativeNo:cAlternativeNo);
			}
		}
		
		/// <summary>
		/// Changing the classification flags the number for re-reading after the next UPDATE,
		/// because Save reads component_number back from the database.
		/// </summary>
		public virtual string ClassificationId { 
			get{
				return cClassification;
			} 
		   set{
				if ((!global::Library.Functions.StrEquals(cClassification, value))) {
					cClassification = value;
					lHasChanged = true;
					lReloadNumberAfterUpdate = true;
				}
			} 
		} 
		public virtual string QuantityStrVal { 
			get{
				return nQuantity.ToString();
			} 
		} 
		/// <summary>
		/// Room's FullName, or "" with no room.
		/// </summary>
		public virtual string RoomName { 
			get{
				return (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom))?"":oRoom.FullName);
			} 
		} 
		
		/// <summary>
		/// File list comes from GetTdbFilesForComponentManager, bound to this component as its
		/// TdbItem.
		/// </summary>
		public override __Array GetFiles(params STRING[] args) {
			return new GetTdbFilesForComponentManager(this,oProject){TdbItem = this}.GetFiles();
		} 
		
		/// <summary>
		/// Sets the classification code and its display name together. value must not be null,
		/// because its Classification is read before any check.
		/// </summary>
		public virtual TdbComponentClassificationRecord ClassificationRec { 
			set{
				if ((!global::Library.Functions.StrEquals(cClassification, value.Classification))) {
					cClassification = value.Classification;
					cClassificationName = value.ClassificationName;
					lHasChanged = true;
					lReloadNumberAfterUpdate = true;
				}
			} 
		} 
		public virtual string ClassificationCode { 
			get{
				return ClassificationId;
			} 
		} 
		/// <summary>
		/// Like the other string setters here, a value StrEquals reports as equal leaves
		/// lHasChanged untouched.
		/// </summary>
		public virtual string Responsibility { 
			get{
				return cResponsibility;
			} 
		   set{
				if ((!global::Library.Functions.StrEquals(value, cResponsibility))) {
					cResponsibility = value;
					lHasChanged = true;
				}
			} 
		} 
		public virtual string ContractNo { 
			get{
				return cContractNo;
			} 
		   set{
				if ((!global::Library.Functions.StrEquals(value, cContractNo))) {
					cContractNo = value;
					lHasChanged = true;
				}
			} 
		} 
		public override string ProductName {
			get {
				return ((!VulcanRTFuncs.Functions.Empty(nStandardComponentID))?cStdProductName:cProductName);
			}
		}
		public virtual string ContractText { 
			get{
				return cContractText;
			} 
		} 
		
		/// <summary>
		/// Creates and saves a new component with this one's data, then copies its standard link,
		/// server-side data and file mappings. The order matters: Save gives the copy the ID that
		/// MakeStandard, tdb_copy_component and the file map rows need.
		/// </summary>
		public override DBRecord Copy(params STRING[] args) {
			TdbComponent oNew = new TdbComponent(0,oProject);
			oNew._CopyFrom(this);
			// The copy is made editable regardless of this component's Editable state.
			oNew.Editable = true;
			// With no loaded system, only the system ID is set; otherwise the system object takes
			// the new component through AddComponent.
			if ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSystem)))) {
				oNew.__SystemID = nSystemID;
			} else {
				oSystem.AddComponent(oNew);
			}
			oNew.Save();
			// The link is recreated without the classification check, so no confirmation dialog
			// appears during a copy.
			if (this.nStandardComponentID > 0) {
				oNew.MakeStandard(GetStandardComponent(),false);
			}
			// Copies further data from this component to the copy on the server. A failure is only
			// written to debug output, and the copy is still returned.
			SQLQuery oQuery = new Vo.Library.SQLQuery(oProject.Connection,"SELECT tdb_copy_component(?,?)",new Vulcan.__Array(new STRING[]{this.nID,oNew.ID}),false);
			if ((!oQuery.Success)) {
				global::Library.Functions.DebugOutput("ERROR: error in copying dyn data");
			}
			oQuery.Close();
			// For each file that is not ReadOnly, the loop creates a file record on the copy
			// mapped to the same file ID, so the files are shared rather than duplicated. It
			// counts from 1 to ALen and indexes with i - 1.
			__Array aFiles = GetFiles();
			uint i = 1;
			while ((i <= VulcanRTFuncs.Functions.ALen(aFiles))) {
				FileRecord oSource = (FileRecord)__Usual.ToObject((aFiles[((int)i) - 1]));
				if ((!oSource.ReadOnly)) {
					FileRecord oFile = oNew.NewFile();
					oFile._InsertInFileMap(oSource.ID);
				}
				i++;
			}
			return oNew;
		} 
		/// <summary>
		/// Copies the specification from component nFromId into this one through
		/// tdb_copy_component_spesification. It returns false for an empty ID or a failed query.
		/// The two refusals below show a message and return true.
		/// </summary>
		public virtual bool CopySpesificationFrom( int nFromId ) {
			if ((VulcanRTFuncs.Functions.Empty(nFromId))) {
				global::Library.Functions.DebugOutput("ERROR: Unable to copy spec from empty id");
				return false;
			}
			
			// Copying from itself is refused with a message box; true is returned, so the caller
			// does not treat it as a failure.
			if (nFromId == this.nID) {
				new InfoBox(Vulcan.__Usual._NIL,Language.GetLang("LANG_ERROR"),Language.GetLang("LANG_UNABLE_TO_COPY_SPESIFICATION_FROM_SELF")).Show(3);
				return true;
			}
			// A standard-linked component is refused the same way, with its number merged into the
			// message.
			if (IsStandard) {
				new InfoBox(Vulcan.__Usual._NIL,Language.GetLang("LANG_ERROR"),global::Library.Functions.StringMerge(Language.GetLang("LANG_UNABLE_TO_COPY_SPESIFICATION_TO_COMPONENT_WITH_STANDARD"),this.Number)).Show(3);
				return true;
			}
			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oProject.Connection,"SELECT tdb_copy_component_spesification(?,?)",new Vulcan.__Array(new STRING[]{nFromId,this.nID}),false);
			bool lSuccess = oQuery.Success;
			oQuery.Close();
			return lSuccess;
		} 
		
		/// <summary>
		/// The component is first removed from its loaded system's collection and then deleted
		/// through the base class.
		/// </summary>
		public override void Delete() {
			if ((!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSystem)))) {
				oSystem.DeleteComponent(this);
			}
			base.Delete();
		} 
		
		public virtual string Number { 
			get{
				return cNumber;
			} 
		   set{
				if ((!global::Library.Functions.StrEquals(value, cNumber))) {
					cNumber = value;
					lHasChanged = true;
				}
			} 
		} 
		/// <summary>
		/// Compared by value, so setting the same quantity does not mark the component changed.
		/// </summary>
		public virtual int Quantity { 
			get{
				return nQuantity;
			} 
		   set{
				if ((!(value == nQuantity))) {
					nQuantity = value;
					lHasChanged = true;
				}
			} 
		} 
		public virtual int StandardComponentId { 
			get{
				return this.nStandardComponentID;
			} 
		} 
		
		/// <summary>
		/// Null when no standard is linked. Otherwise a fresh TdbStandardComponent is loaded by ID
		/// through its own query on every call.
		/// </summary>
		public virtual TdbStandardComponent GetStandardComponent(params STRING[] args) {
			if ((VulcanRTFuncs.Functions.Empty(nStandardComponentID))) {
				return null;
			}
			TdbStandardComponent oStdComp = new TdbStandardComponent(nStandardComponentID, oProject);
			oStdComp.Load((Vo.Library.SQLQuery)null);
			return oStdComp;
		} 
		
		// ------------------------------------- 
		// -- Constructor 
		// ------------------------------------- 
		public TdbComponent( int nId,Project oProject ) : base (nId,oProject) {
			// Newest log row for the component: the user and time of the last change.
			this.cLastChangedQuery="SELECT username, time FROM tdb_component_log WHERE component_id = ? ORDER BY time DESC LIMIT 1";
		} 
		/// <summary>
		/// Exposed as the negation of lIsUnique. The setter acts only when the value really
		/// changes, which is when lIsUnique equals the new value. Setting it to false also resets
		/// Quantity to 0 and QuantityUnit to "" through their setters.
		/// </summary>
		public virtual bool IsTypeUnique { 
			get{
				return ((lIsUnique?0:1)!=0);
			} 
		    set {
				if ((lIsUnique == value)) {
					lIsUnique = (value?0:1)!=0;
					lHasChanged = true;
					lReloadNumberAfterUpdate = true;
					if (((!value?1:0)!=0)) {
						this.Quantity = 0;
						this.QuantityUnit = "";
					}
				}
			} 
		} 
		/// <summary>
		/// Follows IsTypeUnique: lIsUnique true gives the "no" text, false gives the "yes" text.
		/// </summary>
		public virtual string IsTypeUniqueText { 
			get{
				return (lIsUnique?Language.GetLang("LANG_ANSWER_NO"):Language.GetLang("LANG_YES"));
			} 
		} 
		
		/// <summary>
		/// Depends only on the standard link, not on lIsUnique or IsTypeUnique: true when
		/// nStandardComponentID is zero or below.
		/// </summary>
		public virtual bool IsUnique { 
			get{
				return nStandardComponentID <= 0;
			} 
		} 
		
		public virtual string Status { 
			get{
				return cStatus;
			} 
		   set{
				if ((!global::Library.Functions.StrEquals(cStatus, value))) {
					lHasChanged = true;
					cStatus = value;
				}
			} 
		} 
		public virtual string Location { 
			set{
			}
			get {
				// A loaded TdbSystem supplies its live Location. Any other case, including a
				// system not yet resolved, falls back to the location read by Load.
				return (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oSystem), "TDBSYSTEM")?((TdbSystem)oSystem).Location:cSysLocation);
			}
		} 
		
		/// <summary>
		/// Updates only the in-memory link and leaves lHasChanged alone; MakeStandard and
		/// MakeUnique change the link in the database. A non-null value caches the standard's
		/// fields and clears the component's own manufacturer, supplier, product and
		/// alternative-number text. The manufacturer and supplier IDs are kept.
		/// </summary>
		public virtual TdbStandardComponent StandardComponent { 
			set {
				if ((!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(value)))) {
					nStandardComponentID = value.ID;
					cStdAlternativeNo = value.AlternativeNo;
					cStdManufacturerName = value.ManufacturerName;
					cStdManufacturerOrgNo = value.ManufacturerOrgNo;
					cStdName = value.Name;
					cStdProductName = value.ProductName;
					cStdSupplierName = value.SupplierName;
					cStdSupplierOrgNo = value.SupplierOrgNo;
					cManufacturerName = "";
					cSupplierName = "";
					cManufacturerOrgNo = "";
					cSupplierOrgNo = "";
					cAlternativeNo = "";
					cProductName = "";
				} else {
					nStandardComponentID = 0;
					cManufacturerName = "";
					cSupplierName = "";
					cAlternativeNo = "";
					cProductName = "";
					cStdName = "";
				}
			} 
		} 
		
		public virtual string LocationDescription { 
			get{
				return cLocationDescription;
			} 
		   set{
				if ((!global::Library.Functions.StrEquals(value, cLocationDescription))) {
					cLocationDescription = value;
					lHasChanged = true;
				}
			} 
		} 
		/// <summary>
		/// Joins the room function number with the architect and user room numbers, skipping empty
		/// ones. For example "1.01", "A12" and "" give "1.01 / A12". Without a room the result is
		/// "".
		/// </summary>
		public virtual string RoomFuncNoAndArchitectNo { 
			get{
				string cText = "";
				cText = "";
				if ((!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))) {
					cText = oRoom.RoomFunctionNumber;
					if ((!VulcanRTFuncs.Functions.Empty(oRoom.ArcitectNumber))) {
						cText = (cText + (" / " + oRoom.ArcitectNumber));
					}
					if ((!VulcanRTFuncs.Functions.Empty(oRoom.UserRoomNumber))) {
						cText = (cText + (" / " + oRoom.UserRoomNumber));
					}
				}
				
				return cText;
			} 
		} 
		
		/// <summary>
		/// Links this saved component to oStdComp through tdb_make_standard and then updates the
		/// in-memory link. It returns false on any failed query, declined dialog or failed save.
		/// </summary>
		public virtual bool MakeStandard( TdbStandardComponent oStdComp , bool lCheckForComponentType ) {
			STRING ncStdCompID = oStdComp.ID;
			Vo.Library.SQLQuery oQuery;
			// The check counts tdb_standard_component_classification rows for this standard and
			// this component's classification code. A count above 0 means the standard already
			// covers the classification.
			if ((lCheckForComponentType)) {
				oQuery = new Vo.Library.SQLQuery(oProject.Connection,"SELECT count(*) FROM tdb_standard_component_classification WHERE standard_component = ? AND classification = ? ",new Vulcan.__Array(new STRING[]{ncStdCompID,cClassification}),false);
				if ((!oQuery.Success)) {
					oQuery.Close();
					return false;
				}
				bool lCompTypeExists = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1)) > 0;
				oQuery.Close();
				if ((!lCompTypeExists)) {
					// With no such row, the user is asked to add the classification to the
					// standard, and the method continues only when the dialog returns 6.
					if ((((int)new TextBox(Vulcan.__Usual._NIL,"",global::Library.Functions.StringMerge(Language.GetLang("LANG_CONFIRM_ADD_COMPONENT_TYPE_TO_STANDARD_COMPONENT"),cClassification),4).Show()) != 6)) {
						return false;
					}
					// Saves a new standard-component classification row before the link is made,
					// so the standard covers this classification.
					TdbStandardComponentClassification oRel = new TdbStandardComponentClassification(0,oProject);
					oRel.Classification = cClassification;
					oRel.StandardComponentId = (int)(ncStdCompID);
					if ((!oRel.Save())) {
						return false;
					}
				}
				
			}
			
			oQuery = new Vo.Library.SQLQuery(oProject.Connection,"SELECT tdb_make_standard(?,?)",new Vulcan.__Array(new STRING[]{this.ID,ncStdCompID}),false);
			if ((!oQuery.Success)) {
				oQuery.Close();
				return false;
			}
			oQuery.Close();
			// The StandardComponent setter runs only after the server call succeeds, so a failure
			// leaves the in-memory link unchanged.
			StandardComponent = oStdComp;
			return true;
		} 
		/// <summary>
		/// Removes the standard link on the server with tdb_make_unique, passing lKeepData through.
		/// Only on success is the in-memory link cleared. There is no return value, so callers
		/// cannot see a failure except through StandardComponentId.
		/// </summary>
		public virtual void MakeUnique( bool lKeepData ) {
			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oProject.Connection,"SELECT tdb_make_unique(?,?)",new Vulcan.__Array(new STRING[]{this.ID,lKeepData}),false);
			if ((oQuery.Success)) {
				nStandardComponentID = 0;
				StandardComponent = null;
			}
			oQuery.Close();
		} 
		public override string ManufacturerName {
			get {
				return ((!VulcanRTFuncs.Functions.Empty(nStandardComponentID))?cStdManufacturerName:cManufacturerName);
			}
		}
		public override string ManufacturerOrgNo {
			get {
				return ((!VulcanRTFuncs.Functions.Empty(nStandardComponentID))?cStdManufacturerOrgNo:cManufacturerOrgNo);
			}
		}
		public virtual string QuantityUnit { 
			get{
				return cQuantityUnit;
			} 
		   set{
				if ((!global::Library.Functions.StrEquals(value, cQuantityUnit))) {
					cQuantityUnit = value;
					lHasChanged = true;
				}
			} 
		} 
		/// <summary>
		/// Saves with reload-on-failure enabled: a failed UPDATE reloads the row and discards
		/// unsaved edits.
		/// </summary>
		public override bool Save() {
			return Save(true);
		} 
		/// <summary>
		/// Runs an INSERT when lNew is set, a DELETE when lDeleted is set, and otherwise an UPDATE
		/// only when lHasChanged is set. An unchanged component returns true without a query.
		/// </summary>
		public virtual bool Save( bool lReloadIfNotSuccessfullUpdate ) {
			// For a standard-linked component, 0 is sent as the manufacturer and supplier IDs and
			// "" as the product name and alternative number, so the component's own values are not
			// stored while the standard supplies them.
			bool lIsStandardComponent = ((VulcanRTFuncs.Functions.Empty(nStandardComponentID))?0:1)!=0;
			if (lNew) {
				// A new component gets the first entry of the manager's element status options as
				// its status, or "" when there are none.
				__Array oStats = ((TdbManager)oProject.TdbManager).ElementStatusOptions;
				cStatus = ((((oStats != null) && (VulcanRTFuncs.Functions.ALen(oStats) > 0))?(string)oStats[0]:string.Empty));
			}
			
			// The 23 values follow the column order of both statements. INSERT puts the ID in
			// front and UPDATE appends it for the WHERE clause, so any added column must go into
			// both statements, this array and aNull at the same position.
			__Array aMain = new Vulcan.__Array(new STRING[]{this.cRunNo,cClassification,nSystemID,cName,cDescription,cLocationDescription,nQuantity,cQuantityUnit,lIsUnique,nRoomID,cResponsibility,cStatus,cContractNo,(lIsStandardComponent?0:nManufacturerId),(lIsStandardComponent?0:nSupplierId),(lIsStandardComponent?"":cProductName),(lIsStandardComponent?"":cAlternativeNo),oProject.Number,this.cNS3420Code,this.cNS3420Text,this.cNS3420Version,this.cNS3420SubText,this.nNS3420PostNo});
			// One flag per value in aMain, in the same order, passed to SQLQuery alongside the
			// values. The first flag depends on lNew, and an extra false is added for the ID in
			// both statements.
			__Array aNull = new Vulcan.__Array(new STRING[]{((lNew?true:false)),true,false,true,true,true,true,true,false,true,true,true,true,true,true,true,true,false,true,true,true,true,true});
			if ((lNew)) {
				// The ID is taken from the sequence before the INSERT, so it is known here and can
				// be sent explicitly as the first column.
				Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oProject.Connection,"SELECT nextval(?)",new Vulcan.__Array(new STRING[]{"tdb_component_id_seq"}));
				if ((!oQuery.Success)) {
					oQuery.Close();
					return false;
				}
				nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
				oQuery.Close();
				oQuery = new Vo.Library.SQLQuery(oProject.Connection,"INSERT INTO tdb_component (id, no, classification, system, name, description, location_description, quantity, quantity_unit, is_unique, room_id, responsibility, status, contract_no, manufacturer, supplier, product_name, alternative_no, project_id, ns3420_code, ns3420_text, ns3420_revision, ns3420_sub_text, ns3420_runno) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)",global::Library.Functions.ArrayMerge(new Vulcan.__Array(new STRING[]{nID}),aMain),(STRING)global::Library.Functions.ArrayMerge(new Vulcan.__Array(new STRING[]{false}),aNull));
				if ((!oQuery.Success)) {
					oQuery.Close();
					return false;
				}
				oQuery.Close();
				// Reads back the number, run number and NS3420 post number stored with the new
				// row, which can differ from the values sent.
				oQuery = new Vo.Library.SQLQuery(oProject.Connection,"SELECT component_number, no, ns3420_runno FROM tdb_component WHERE id=?",new Vulcan.__Array(new STRING[]{nID}));
				cNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("component_number"));
				cRunNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("no"));
				nNS3420PostNo = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("ns3420_runno"));
				oQuery.Close();
				// The insert path returns here without running the UPDATE block and without
				// clearing lHasChanged.
				lNew = false;
				return true;
			}
			
			// Deleted components have their row removed; lDeleted is checked only after lNew.
			if ((lDeleted)) {
				Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oProject.Connection,"DELETE FROM tdb_component WHERE id=?",new Vulcan.__Array(new STRING[]{nID}));
				if ((!oQuery.Success)) {
					oQuery.Close();
					return false;
				}
				oQuery.Close();
				return true;
			}
			
			if ((lHasChanged)) {
				Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oProject.Connection,"UPDATE tdb_component SET no=?, classification=?, system=?, name=?, description=?, location_description=?, quantity=?, quantity_unit=?, is_unique=?, room_id=?, responsibility=?, status=?, contract_no=?, manufacturer=?, supplier=?, product_name=?, alternative_no=?, project_id=?, ns3420_code=?, ns3420_text=?, ns3420_revision=?, ns3420_sub_text=?, ns3420_runno=? WHERE id=?",global::Library.Functions.ArrayMerge(aMain,new Vulcan.__Array(new STRING[]{nID})),(STRING)global::Library.Functions.ArrayMerge(aNull,new Vulcan.__Array(new STRING[]{false})));
				if ((!oQuery.Success)) {
					oQuery.Close();
					// When asked, the row is reloaded so the object matches the database again
					// instead of keeping edits that were not stored.
					if ((lReloadIfNotSuccessfullUpdate)) {
						Load((Vo.Library.SQLQuery)null);
					}
					return false;
				}
				oQuery.Close();
				// Needed after changes to classification, run number, system or type, since
				// component_number is read from the database rather than computed here. If the
				// read fails, false is returned with lHasChanged and the reload flag still set.
				if ((lReloadNumberAfterUpdate)) {
					oQuery = new Vo.Library.SQLQuery(oProject.Connection,"SELECT component_number, no FROM tdb_component WHERE id=?",new Vulcan.__Array(new STRING[]{nID}));
					if ((!oQuery.Success || oQuery.EOF)) {
						oQuery.Close();
						return false;
					}
					cNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("component_number"));
					oQuery.Close();
					lReloadNumberAfterUpdate = false;
				}
				
				lHasChanged = false;
			}
			
			return true;
		} 
		public virtual int DocumentCount { 
			get{
				return nDocumentCount;
			} 
		} 
		public virtual string RoomUserRoomNo { 
			get{
				return (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom))?"":oRoom.UserRoomNumber);
			} 
		} 
		/// <summary>
		/// Builds every relation of this component on each call: first components related in either
		/// direction, ordered by component_number, then systems this component relates to, ordered
		/// by system_number.
		/// </summary>
		public virtual __Array Relations { 
			get{
				__Array aRelations = new Vulcan.__Array(new STRING[]{});
				TdbManager oTdbManager = ((TdbManager)oProject.TdbManager);
				
				cSQLConnection oConnection = oProject.Connection;
				// UNION ALL of two branches with the same columns plus the tdb_component_relation
				// row: one where this component is relating, one where it is related. Hence nID is
				// passed twice.
				string cSelect = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count , rel.*  FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id)  LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl , tdb_component_relation rel  WHERE (cl.classification=c.classification)  AND rel.relating_component = ? AND rel.related_component = c.id  UNION ALL  SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count , rel.*  FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id)  LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl , tdb_component_relation rel  WHERE (cl.classification=c.classification)  AND rel.related_component = ? AND rel.relating_component = c.id  ORDER BY component_number";
				STRING[] aParams = new STRING[]{this.nID,this.nID};
				Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oConnection, cSelect, new Vulcan.__Array(aParams), false);
				if ((oQuery.Success)) {
					while ((!oQuery.EOF)) {
						TdbComponent oComp = new TdbComponent((int)(oQuery.FieldGetByName("id")),oProject);
						// Each component reads the shared query's current row without closing it.
						// If a load fails, an error box is shown and the rest of the rows are
						// skipped.
						if ((!oComp.Load(oQuery))) {
							new ErrorBox(Vulcan.__Usual._NIL,"ERROR: Unable to load component. TdbComponent:Relations").Show();
							break;
						}
						TdbComponentConnection oConn;
						// Orders the connection ends by direction: when this component is the
						// relating one, the loaded component is the first argument, otherwise this
						// component is.
						if ((oQuery.FieldGetByName("relating_component") == this.nID)) {
							oConn = new TdbComponentConnection(oComp,this,global::Library.Functions.FromDBToString(oQuery.FieldGetByName("role")),oProject);
						} else {
							oConn = new TdbComponentConnection(this,oComp,global::Library.Functions.FromDBToString(oQuery.FieldGetByName("role")),oProject);
						}
						
						// These connections already exist in the database, so they are marked as
						// not new.
						oConn.IsNew = false;
						VulcanRTFuncs.Functions.AAdd(aRelations, __Usual.op_Implicit(oConn));
						oQuery.Skip(1);
					}
				}
				oQuery.Close();
				
				oConnection = oProject.Connection;
				// Systems linked through tdb_component_system_relation where this component is the
				// relating one; each row becomes a system-to-component connection with the row's
				// role.
				cSelect = "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count , rel.*  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id)  LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) , tdb_component_system_relation rel  WHERE relating_component = ? AND rel.related_system = t.id ORDER BY system_number ";
				STRING[] aSystemParams = new STRING[]{this.nID};
				oQuery = new Vo.Library.SQLQuery(oConnection, cSelect, new Vulcan.__Array(aSystemParams), false);
				if ((oQuery.Success)) {
					while ((!oQuery.EOF)) {
						// The manager builds the system from the current row. An empty result
						// stops the loop and keeps the relations gathered so far.
						TdbSystem oRelatedSystem = oTdbManager.CreateSystem(oQuery);
						if ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRelatedSystem)))) {
							break;
						}
						TdbConnection oConn = new TdbComponentSystemConnection(oRelatedSystem,this,global::Library.Functions.FromDBToString(oQuery.FieldGetByName("role")),oProject);
						oConn.IsNew = false;
						VulcanRTFuncs.Functions.AAdd(aRelations, __Usual.op_Implicit(oConn));
						oQuery.Skip(1);
					}
				}
				oQuery.Close();
				return aRelations;
			} 
		} 
		/// <summary>
		/// The setter keeps oRoom and nRoomID together, and a null or empty room sets the ID to 0.
		/// It marks the component changed even when the same room is assigned again.
		/// </summary>
		public virtual Room Room { 
			get{
				return (oRoom);
			} 
		    set {
				if ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(value)))) {
					oRoom = null;
					nRoomID = 0;
				} else {
					oRoom = value;
					nRoomID = value.ID;
				}
				lHasChanged = true;
			}
		} 
		public virtual bool IsStandardComponent { 
			get{
				return ((VulcanRTFuncs.Functions.Empty(nStandardComponentID)?0:1)!=0);
			} 
		} 
		public virtual string RoomFuncNo { 
			get{
				return (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom))?"":oRoom.RoomFunctionNumber);
			} 
		} 
		/// <summary>
		/// Only the ID changes; oRoom and the room text properties keep the previous room until the
		/// next Load.
		/// </summary>
		public virtual int RoomId { 
			get{
				return nRoomID;
			} 
		    set {
				if ((!(value == nRoomID))) {
					lHasChanged = true;
					nRoomID = value;
				}
			} 
		} 
		/// <summary>
		/// The run number takes part in component_number, so a change flags that number for
		/// re-reading after the next UPDATE.
		/// </summary>
		public virtual string RunNo { 
			get{
				return cRunNo;
			} 
		    set{
				if ((!global::Library.Functions.StrEquals(value, cRunNo))) {
					cRunNo = value;
					lHasChanged = true;
					lReloadNumberAfterUpdate = true;
						
				}
			} 
		} 
		
		/// <summary>
		/// Saves the component and then replaces its rows in tdb_component_import_instances with
		/// one row per GUID. It returns false when the save fails, the component is deleted or the
		/// statement fails.
		/// </summary>
		public virtual bool SaveAndUpdateGuids( string[] guids ) {
			if ((this.Save()!= false && IsDeleted == false)) {
				// The DELETE and the INSERT go in one statement with the component ID first in the
				// parameters. With two GUIDs the statement ends "VALUES (?,?),(?,?)" and the
				// parameters are ID, ID, g1, ID, g2.
				System.Text.StringBuilder oSb = new System.Text.StringBuilder("DELETE FROM tdb_component_import_instances WHERE component = ?;");
				__Array aParams = new Vulcan.__Array(new STRING[]{nID});
				int i;
				int nCount = guids.Length;
				// An empty array sends only the DELETE, which removes every stored GUID for the
				// component.
				if (nCount > 0) {
					oSb.Append("INSERT INTO tdb_component_import_instances (component, instance_guid) VALUES ");
					for (i = 1; i <= nCount; i++) {
						oSb.Append("(?,?)");
						if (i != nCount) {
							oSb.Append(",");
						}
						VulcanRTFuncs.Functions.AAdd(aParams, nID);
						VulcanRTFuncs.Functions.AAdd(aParams, guids[i - 1]);
					}
				}
				SQLQuery query = new Vo.Library.SQLQuery(oProject.Connection, oSb.ToString(), aParams);
				if (!query.Success) {
					query.Close();
					return false;
				}
				
				query.Close();
				return true;
			}
			return false;
		} 
		
		public virtual string StandardComponentName { 
			get{
				return cStdName;
			} 
		} 
		public override string SupplierName {
			get {
				return ((!VulcanRTFuncs.Functions.Empty(nStandardComponentID))?cStdSupplierName:cSupplierName);
			}
		}
		/// <summary>
		/// Same rule as the other standard-dependent getters, written with the branches in the
		/// other order.
		/// </summary>
		public override string SupplierOrgNo {
			get {
				return (VulcanRTFuncs.Functions.Empty(nStandardComponentID)?cSupplierOrgNo:cStdSupplierOrgNo);
			}
		}
		/// <summary>
		/// The setter compares references, then takes the new system's ID, so value must not be
		/// null. The change also flags the number for re-reading. The getter resolves a missing
		/// system by ID through the TdbManager and caches it.
		/// </summary>
		public virtual TdbAbstractSystem System { 
			set {
				if ((!(oSystem == value))) {
					lHasChanged = true;
					oSystem = value;
					nSystemID = value.ID;
					lReloadNumberAfterUpdate = true;
				}
			} 
			get {
				if ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSystem)))) {
					TdbManager oTdbManager1 = ((TdbManager)oProject.TdbManager);
					oSystem = oTdbManager1.GetOrCreateSystem(((uint)(nSystemID)));
				}
				
				return (oSystem);
			}
		} 
		public virtual int SystemID { 
			get{
				return nSystemID;
			} 
		} 
		/// <summary>
		/// Re-reads component_number by ID; a failed query or missing row leaves cNumber as it was.
		/// </summary>
		public virtual void UpdateComponentNo(params STRING[] args) {
			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oProject.Connection,"SELECT component_number, no FROM tdb_component WHERE id=?",new Vulcan.__Array(new STRING[]{nID}));
			if ((oQuery.Success) && (!oQuery.EOF)) {
				cNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("component_number"));
			}
			oQuery.Close();
		} 
		
		/// <summary>
		/// Returns the project's components linked to any of the given IFC instance GUIDs, ordered
		/// by component_number. Each component is loaded from the shared result row. A failed load
		/// stops the loop, and a failed query gives an empty list.
		/// </summary>
		public static System.Collections.ArrayList GetComponentsFromGuids(Project oProject, string[] guids) {
			StringBuilder builder = new StringBuilder();
			int i;
			int max;
			// The project number is the first parameter, matching c.project_id = ?; the GUIDs
			// follow in array order.
			Vulcan.__Array sElements = new Vulcan.__Array(new STRING[]{oProject.Number});
			
			max = guids.Length;
			// Builds one placeholder per GUID, for example "?,?,?" for three GUIDs, to fill the IN
			// list below.
			for (i = 1; i <= max; i++) {
				if (i != max) {
					builder.Append("?,");
				} else {
					builder.Append("?");
				}
				VulcanRTFuncs.Functions.AAdd(sElements, guids[i - 1]);
			}
			
			String instanceGuids = builder.ToString();
			
			String qComp = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count  FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id)  LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl  WHERE (cl.classification=c.classification)  AND c.project_id = ? AND c.id IN (SELECT component FROM tdb_component_import_instances WHERE instance_guid IN ("
				+ instanceGuids + "))" + " ORDER BY component_number";

			SQLQuery qCompResult = new SQLQuery(oProject.Connection, qComp, sElements, false);
			System.Collections.ArrayList result = new System.Collections.ArrayList();
			if (qCompResult.Success)
			{
				while (!qCompResult.EOF)
				{
					TdbComponent oComp = new TdbComponent((int)qCompResult.FieldGetByName("id"), oProject);
					if (!oComp.Load(qCompResult))
					{
						break;
					}
					result.Add(oComp);
					qCompResult.Skip(1);
				}
			}

			qCompResult.Close();
			return result;
		}
	}
}
