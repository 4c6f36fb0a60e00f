/*
 * Represents one row of the tdb_system table as an editable record. Load fills its fields from a
 * joined query, and runs its own lookup by project and id when it is handed an empty query.
 * Setters raise lHasChanged only when a value differs, and Save turns the record's state into an
 * INSERT, DELETE or UPDATE. Components are read on first access and cached in aComponents, which
 * Save and Copy then walk. Copy builds a new system through the TdbManager and duplicates
 * components, specification, maintenance links and file links, while Relations reads
 * system-to-system links in both directions.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Languages;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
	/// <summary>
	/// Each instance mirrors one tdb_system row; the fields below hold the columns that Load reads
	/// and Save writes.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
	public class TdbSystem : TdbAbstractSystem
	{
		/// <summary>
		/// Only forwards to the base; field values arrive later through Load or the setters.
		/// </summary>
		public TdbSystem(int nId, string cName, Project oProject) : base(nId, cName, oProject)
		{
		}

		/// <summary>
		/// Clipper-style entry point: the untyped argument array is unpacked by position as id,
		/// name and project, and a[2] goes through ToObject before its cast.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
		public TdbSystem(params __Usual[] a) : this((int)a[0], (string)a[1], (Project)__Usual.ToObject(a[2]))
		{
		}


		protected IfcSystemObject oIfcObject;				// the model's IfcSystem with this system's GUID

		/// <summary>The model's IfcSystem with this system's GUID; null when none is loaded.</summary>
		public virtual IfcSystemObject IfcObject
		{
			get { return oIfcObject; }
			set { oIfcObject = value; }
		}

		protected string		cLocation;						// location
		protected string		cLocationDescription;			// location description
		protected int 			nRoomId;						// id number of room
		/// <summary>
		/// Built by Load only when room_id is non-empty, or assigned through Room; while it is
		/// null, RoomName and the other Room* getters return empty strings.
		/// </summary>
		protected Room 			oRoom;							// room
		protected string		cResponsibility;				// responsibility
		protected string		cStatus;						// status
		protected string		cQuantityUnit;					// quantity unit
		protected string		cContractNo;					// contract id
		protected string		cContractText;					// contract text
		protected string		cClassificationNumber;			// classification number
		protected int			nDocumentCount;					// document count
		protected string 		cNS3420Code;					// ns3420 code	
		protected string		cNS3420Text;					// ns3420 text name
		protected string		cNS3420SubText;					// ns3420 sub text
		protected string		cNS3420Version;					// ns3420 version/revision	
		protected int       	nNS3420PostNo;                  // ns3420 post no	
	    protected int 			nManufacturerId;				// manufacturer supplier_id
		protected int 			nSupplierId;					// supplier supplier_id
		/// <summary>
		/// The name and organization number fields are not part of Save's column list, and their
		/// setters leave lHasChanged untouched.
		/// </summary>
		protected string		cManufacturerName;				// manufacturer supplier name (for store and update)
		protected string		cSupplierName;					// supplier supplier name (for store and update)
		protected string		cManufacturerOrgNo;				// manufacturer organization no
		protected string		cSupplierOrgNo;					// supplier organization no
		
		/// <summary>
		/// Always yields an empty string and discards assignments.
		/// </summary>
		virtual public string AlternativeNo
		{
			get
			{
				return "";
			}
			set
			{
			}
		}
		/// <summary>
		/// On first read, one query joins each tdb_component of this system with its
		/// classification, room, suppliers, contract and standard component, and each row becomes a
		/// TdbComponent through Load and AddComponent. Later reads reuse the cached aComponents
		/// without querying.
		/// </summary>
		override public __Array Components
		{
			get
			{
				__Array aRet;
				// An empty cached array also counts as not loaded, so a system with no components
				// runs the query again on every read.
				if(Functions.Empty(aComponents))
				{
					aComponents = new __Array {};
					// The file_count subquery FULL OUTER JOINs two counts per component and
					// COALESCEs each to 0: 2 own files and 3 standard-component files give
					// document_count 5. The comma join with tdb_component_classification is an
					// inner join, so a component without a matching classification row is left
					// out, and ORDER BY component_number fixes the array order.
					SQLQuery oQuery = new SQLQuery(oProject.Connection, " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count  FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id)  LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl  WHERE (cl.classification=c.classification)  AND c.system =? ORDER BY c.component_number", new __Array(new __Usual[] {ID}), false);					
					// On a failed query an empty array is returned and aComponents stays empty, so
					// the next read tries again.
					if(!oQuery.Success)
					{
						oQuery.Close();
						aRet = new __Array {};
						return aRet;
					}
					while(!oQuery.EOF)
					{
						// The row's id is read first so the component is constructed with its key;
						// Load then reads the other columns from the same cursor position.
						TdbComponent oComp = new TdbComponent((int) oQuery.FieldGetByName("id"), oProject);
						if(!oComp.Load(oQuery))
						{
							// A row that fails to load ends the loop: components read before it
							// stay in the cache and the remaining rows are skipped.
							new ErrorBox(__Usual._NIL, "ERROR: Unable to load component. TdbSystem:Components").Show();
							break;
						}
						AddComponent(oComp);
						oQuery.Skip(1);
					}
					oQuery.Close();
				}
				aRet = aComponents;
				return aRet;
			}
		}
		/// <summary>
		/// Accepts a query already positioned on this system's row, or an empty one, in which case
		/// it opens its own query. After base.Load succeeds, it copies the extra columns into
		/// fields, builds the Room from the joined room columns and decides lEditable. It ends by
		/// clearing lHasChanged, because the fields are assigned directly and the freshly loaded
		/// values must not count as edits.
		/// </summary>
		override public bool Load(SQLQuery oQuery)
		{
			bool lRet;
			bool lCleanup = false;
			// lCleanup records that the query is owned here, so it is closed on both the success
			// and failure paths while a caller's query is left open.
			if(Functions.Empty(__Usual.op_Implicit(oQuery)))
			{
				lCleanup = true;
				// The classification join is an inner join, so the row is found only when
				// classification_id matches a tdb_system_classification row; the parameters are
				// oProject.Number and nID.
				oQuery = new SQLQuery(oProject.Connection, "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id)  LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id)  WHERE t.project_id=?  AND t.id = ?", new __Array(new __Usual[] {oProject.Number, nID}), false);
				if(!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
			}
			if(base.Load(oQuery))
			{
				cLocation				= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("location"));
				cLocationDescription	= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("location_description"));
				nRoomId					= global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("room_id"));
				// An empty room id skips building the room, and oRoom is not reset here, so a room
				// set earlier stays in place.
				if(!Functions.Empty(nRoomId))
				{
					// The room is filled from columns already joined into this row rather than
					// from a separate lookup.
					oRoom					= new Room(nRoomId, oProject, null, false);
					oRoom.RoomFunctionNumber= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
					oRoom.ArcitectNumber	= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
					oRoom.Name				= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_name"));
					oRoom.Description		= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_description"));
					oRoom.UserRoomNumber		= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
				}
				cStatus					= oQuery.FieldGetStringByName("status");
				cResponsibility			= oQuery.FieldGetStringByName("responsibility");
				cContractNo				= oQuery.FieldGetStringByName("contract_no");
				cContractText			= oQuery.FieldGetStringByName("contract_text");
				cClassificationNumber   = oQuery.FieldGetStringByName("classification_number");
				nDocumentCount			= oQuery.FieldGetIntByName("document_count");
                cNS3420Code          	= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("ns3420_code"));
				cNS3420Text          	= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("ns3420_text"));
				cNS3420Version			= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("ns3420_revision"));
				cNS3420SubText			= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("ns3420_sub_text"));
                nNS3420PostNo        	= global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("ns3420_runno"));
                nManufacturerId      	= global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("manufacturer"));
				cManufacturerName    	= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("manufacturer_name"));				
				cManufacturerOrgNo      = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("manufacturer_org_no"));
                nSupplierId          	= global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("supplier"));
				cSupplierName        	= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_name"));				
				cSupplierOrgNo        	= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_org_no"));
				// Only users whose TdbRights value is 2 or lower get the contract's editable flag
				// from the database; for any higher value the record is read-only whatever the
				// contract says.
				if((int) oProject.User.TdbRights <= 2)
				{
					lEditable					= global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("editable"));
				}
				else
				{
					lEditable = false;
				}
				if(lCleanup)
				{
					oQuery.Close();
				}
				lHasChanged			= false;
				lRet				= true;
			}
			else
			{
				if(lCleanup)
				{
					oQuery.Close();
				}
				lRet = false;
			}
			return lRet;
		}
		/// <summary>
		/// Creates an unsaved file record with id 0, bound to this system and given the project's
		/// file service manager; Copy uses it to attach existing files to a new system. Any
		/// arguments are ignored.
		/// </summary>
		override public FileRecord NewFile(params __Usual[] _p)
		{
			FileRecord oFile;
			oFile = new TdbSystemFile(0, this, oProject);
			((TdbSystemFile) oFile).FileServiceManager = oProject.FileServiceManager;
			return oFile;
		}
		/// <summary>
		/// While a parent exists, it is cast to TdbSystemClassification and its Number is returned
		/// instead of the stored cClassificationNumber. The setter therefore changes what the
		/// getter returns only for a system without a parent.
		/// </summary>
		virtual public string ClassificationNumber
		{
			get
			{
				if(!Functions.Empty(__Usual.op_Implicit(oParent)))
				{
					TdbSystemClassification oSystemClassification = (TdbSystemClassification) oParent;
					return(oSystemClassification.Number);
				}
				else
				{
					return cClassificationNumber;
				}
			}
			set
			{
				if(!global::Library.Functions.StrEquals(cClassificationNumber, value))
				{
					lHasChanged = true;
					cClassificationNumber = value;
				}
			}
		}
		/// <summary>
		/// Like the other checked setters, it compares with StrEquals and raises lHasChanged only
		/// on a real difference, so assigning the same value leaves Save's UPDATE skipped.
		/// </summary>
		virtual public string NS3420Code
		{
			get
			{
				return cNS3420Code;
			}
			set
			{
				if(!global::Library.Functions.StrEquals(value, cNS3420Code))
				{
					cNS3420Code = value;
					lHasChanged = true;
				}
			}
		}
		/// <summary>
		/// Reads through the Components property, so the lazy load runs first, then converts the
		/// result to a plain object array for .NET callers.
		/// </summary>
		virtual public object[] GetComponents()
		{
			return global::Library.Functions.ToDotNetArray(Components);
		}
		virtual public string ContractNo
		{
			get
			{
				return cContractNo;
			}
			set
			{
				if(!global::Library.Functions.StrEquals(value, cContractNo))
				{
					cContractNo = value;
					lHasChanged = true;
				}
			}
		}
		/// <summary>
		/// Always yields an empty string and discards assignments.
		/// </summary>
		virtual public string ProductName
		{
			get
			{
				return "";
			}
			set
			{
			}
		}
		/// <summary>
		/// Looks up the TdbManager's hashtable by ClassificationNumber, which is the parent's
		/// number when there is a parent. A missing key gives null, and a null number makes the
		/// Hashtable indexer throw ArgumentNullException.
		/// </summary>
		virtual public TdbSystemClassification Classification
		{
			get
			{
				TdbSystemClassification oClassification;

				TdbManager oTdbManager	    = (TdbManager) oProject.TdbManager;
				Hashtable   oSystemClassifications = oTdbManager.GetSystemClassificationsHashTable();
				
				oClassification = (TdbSystemClassification) oSystemClassifications[ClassificationNumber];

				return oClassification;
			}
		}
		/// <summary>
		/// Unlike ManufacturerId, assigning here does not mark the record changed; Save writes only
		/// the id.
		/// </summary>
		virtual public string ManufacturerName
		{
			get
			{
				return cManufacturerName;
			}
			set
			{
				cManufacturerName = value;
			}
		}
		/// <summary>
		/// After an insert, Save overwrites this with the ns3420_runno the database stored.
		/// </summary>
		virtual public int NS3420PostNo
		{
			get
			{
				return nNS3420PostNo;
			}
			set
			{
				if(value != nNS3420PostNo)
				{
					nNS3420PostNo = value;
					lHasChanged = true;
				}
			}
		}
		/// <summary>
		/// A new array on every read: two entries, each holding three elements with NIL in the
		/// middle and true last.
		/// </summary>
		override public __Array ContextMenuAIDs
		{
			get
			{
				return new __Array {new __Array {1230, __Usual._NIL, true}, new __Array {1247, __Usual._NIL, true}};
			}
		}
		/// <summary>
		/// Uses the room's FullName, or an empty string when no room is set.
		/// </summary>
		virtual public string RoomName
		{
			get
			{
				if(!Functions.Empty(__Usual.op_Implicit(oRoom)))
				{
					return oRoom.FullName;
				}
				else
				{
					return "";
				}
			}
		}
		/// <summary>
		/// Delegates to a GetTdbFilesForSystemManager built for this system, with TdbItem set again
		/// before GetFiles runs; arguments are ignored.
		/// </summary>
		override public __Array GetFiles(params __Usual[] _p)
		{
			__Array aRet;
			GetTdbFilesForSystemManager oGetTdbFilesForSystemManager = new GetTdbFilesForSystemManager(this, oProject);
			oGetTdbFilesForSystemManager.TdbItem	= this;
			aRet					= oGetTdbFilesForSystemManager.GetFiles();
			return aRet;
		}
		/// <summary>
		/// Read-only; only Load and the readback after an insert set it, so changing ContractNo on
		/// an existing system keeps the old text until the next Load.
		/// </summary>
		virtual public string ContractText
		{
			get
			{
				return cContractText;
			}
		}
		/// <summary>
		/// Creates a system under the same parent and classification with this system's name, then
		/// copies components, specification, field values, maintenance links and file links.
		/// Returns null when CreateNewSystem gives nothing. The copy's setters mark it changed, but
		/// this method does not call Save on the copy itself.
		/// </summary>
		override public DBRecord Copy(params __Usual[] _p)
		{
			DBRecord oRet;
			TdbSystem oSystemCopy;
			TdbComponent oComponentCopy;
			uint i;
			TdbManager oTdbManager		= (TdbManager) oProject.TdbManager;
			oSystemCopy					= oTdbManager.CreateNewSystem(cName, oParent, ClassificationId);
			if(Functions.Empty(__Usual.op_Implicit(oSystemCopy)))
			{
				global::Library.Functions.DebugOutput("ERROR empty system");
				oRet					= null;
				return oRet;
			}
			// The copy is attached to the parent only when this system has one.
			if(!Functions.Empty(__Usual.op_Implicit(oParent)))
			oParent.AppendChild(oSystemCopy);
			// Walks the aComponents field rather than the Components property, so it copies
			// whatever is cached at that moment without running the component query. The loop
			// counts from 1 to ALen and indexes with i-1. Each copy keeps the source's RunNo, is
			// linked through AddComponent and is saved at once.
			for(i = 1U; i <= Functions.ALen(aComponents); i++)
			{
				oComponentCopy		= (TdbComponent) ((TdbComponent) __Usual.ToObject(aComponents[(int) (i)-1])).Copy();
				oComponentCopy.RunNo		= ((TdbComponent) __Usual.ToObject(aComponents[(int) (i)-1])).RunNo;
				oSystemCopy.AddComponent(oComponentCopy);
				oComponentCopy.Save();
			}

            // The specification is copied in the database from this system's id into the copy's
            // id.
            oSystemCopy.CopySpesificationFrom(nID);
		
			oSystemCopy.Description		= cDescription; 
			// The GUID is copied unchanged, so the source and the copy hold the same GUID value.
			oSystemCopy.Guid			= cGuid;
			oSystemCopy.Location		= cLocation;
			oSystemCopy.LocationDescription	= cLocationDescription;
			oSystemCopy.Room			= oRoom;
			// The contract number goes through TdbManager.GetContractNo instead of being copied
			// verbatim.
			oSystemCopy.ContractNo		= oTdbManager.GetContractNo(cContractNo);
			oSystemCopy.Responsibility	= cResponsibility;
			oSystemCopy.NS3420Code		= cNS3420Code;               	
			oSystemCopy.NS3420Text      = cNS3420Text;               	
			oSystemCopy.NS3420Version	= cNS3420Version;               	
			oSystemCopy.NS3420PostNo	= nNS3420PostNo;
			oSystemCopy.NS3420SubText	= cNS3420SubText;	
			oSystemCopy.ManufacturerName= cManufacturerName;
			oSystemCopy.ManufacturerOrgNo			= cManufacturerOrgNo;		
			oSystemCopy.ManufacturerId  = nManufacturerId;
			oSystemCopy.SupplierName    = cSupplierName;
			oSystemCopy.SupplierOrgNo	= cSupplierOrgNo;				
			oSystemCopy.SupplierId      = nSupplierId;
			// The copy is marked editable whatever this system's lEditable is.
			oSystemCopy.Editable		= true;				

			//copy maintenance connections
			SQLQuery oQuery				= new SQLQuery(oProject.Connection, "INSERT INTO tdb_maintenance_system(system_id, maintenance_id) SELECT ?, maintenance_id FROM tdb_maintenance_system WHERE system_id = ?", new __Array(new __Usual[] {oSystemCopy.ID, nID}), false);
			// The INSERT ... SELECT gives the copy's id every maintenance_id linked to nID; its
			// Success is not read before Close, so the copy continues either way.
			oQuery.Close();

			//copy file connections
			FileRecord oFile; FileRecord oUniqueFile;
			// Read-only file entries are skipped; each other file is linked to the copy by a new
			// file record that calls _InsertInFileMap with the source file's ID.
			__Array aFiles				= GetFiles();
			for(i = 1U; i <= Functions.ALen(aFiles); i++)
			{
				oUniqueFile				= (FileRecord) __Usual.ToObject(aFiles[(int) (i)-1]);
				if(!oUniqueFile.ReadOnly)
				{
					oFile					= oSystemCopy.NewFile();
					oFile._InsertInFileMap(oUniqueFile.ID);
				}
			}

			oRet						= oSystemCopy;
			return oRet;
		}
		/// <summary>
		/// Returns false for an empty id. Copying from itself shows an info box and returns true
		/// without touching the database. Otherwise it calls tdb_copy_system_spesification with the
		/// source id first and this id second, and returns that query's Success.
		/// </summary>
		virtual public bool CopySpesificationFrom(int nFromId)
		{
			if(Functions.Empty(nFromId))
			{
				global::Library.Functions.DebugOutput("ERROR: Unable to copy spec from empty id");
				return false;
			}
			if(nFromId == nID)
			{
				new InfoBox(__Usual._NIL, Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_UNABLE_TO_COPY_SPESIFICATION_FROM_SELF")).Show(3);
				return true;
			}
			SQLQuery oQuery				= new SQLQuery(oProject.Connection, "SELECT tdb_copy_system_spesification(?,?)", new __Array(new __Usual[] {nFromId, nID}), false);
			bool lSuccess				= oQuery.Success;
			oQuery.Close();
			return lSuccess;
		}
		/// <summary>
		/// Returns a new factory object on each read.
		/// </summary>
		override public LevelItemFactory Factory
		{
			get
			{
				LevelItemFactory oRet;
				oRet					= new TdbSystemLevelItemFactory();
				return oRet;
			}
		}
		/// <summary>
		/// Set-only, and assignments are discarded.
		/// </summary>
		virtual public bool IsTypeUnique
		{
			set
			{
			}
		}
        /// <summary>
        /// Always yields an empty string.
        /// </summary>
        virtual public string IsTypeUniqueText
        {
            get
            {
                return "";
            }
        }
		/// <summary>
		/// Checked setter: lHasChanged is raised only when StrEquals reports a difference.
		/// </summary>
		virtual public string Location
		{
			get
			{
				return cLocation;
			}
			set
			{
				if(!global::Library.Functions.StrEquals(cLocation, value))
				{
					lHasChanged = true;
					cLocation = value;
				}
			}
		}
		virtual public string LocationDescription
		{
			get
			{
				return cLocationDescription;
			}
			set
			{
				if(!global::Library.Functions.StrEquals(cLocationDescription, value))
				{
					lHasChanged = true;
					cLocationDescription = value;
				}
			}
		}
		/// <summary>
		/// Joins the room function number with the architect and user room numbers, adding each
		/// after " / " only when it is non-empty. For example, function number "A1", an empty
		/// architect number and user room "12" give "A1 / 12". Without a room the result is empty.
		/// </summary>
		virtual public string RoomFuncNoAndArchitectNo
		{
			get
			{
				string cValue;
				string cFuncNo = "";

				cFuncNo = "";
				if(!Functions.Empty(__Usual.op_Implicit(oRoom)))
				{
					cFuncNo = oRoom.RoomFunctionNumber;
					if(!Functions.Empty(oRoom.ArcitectNumber))
					{
						cFuncNo = cFuncNo + " / " + oRoom.ArcitectNumber;
					}
					if(!Functions.Empty(oRoom.UserRoomNumber))
					{
						cFuncNo = cFuncNo + " / " + oRoom.UserRoomNumber;
					}
				}
				cValue = cFuncNo;
				return cValue;
			}
		}
		/// <summary>
		/// Saved as the manufacturer column; the matching name and organization number are
		/// refreshed only by Load.
		/// </summary>
		virtual public int ManufacturerId
		{
			get
			{
				return nManufacturerId;
			}
			set
			{
				if(value != nManufacturerId)
				{
					nManufacturerId = value;
					lHasChanged = true;
				}
			}
		}
		virtual public string ManufacturerOrgNo
		{
			get
			{
				return cManufacturerOrgNo;
			}
			set
			{
				cManufacturerOrgNo = value;
			}
		}
		virtual public string NS3420SubText
		{
			get
			{
				return cNS3420SubText;
			}
			set
			{
				if(!global::Library.Functions.StrEquals(value, cNS3420SubText))
				{
					cNS3420SubText = value;
					lHasChanged = true;
				}
			}
		}
		/// <summary>
		/// Only TdbComponent records can be moved here; any other type returns false. A component
		/// that already belongs to this system also returns false without saving. Otherwise the
		/// component is reassigned, flagged changed and saved, and Save's result becomes the return
		/// value.
		/// </summary>
		override public bool MoveTo(DBRecord oDBRecord)
		{
			// The type test goes by class name through IsInstanceOfUsual.
			if(Functions.IsInstanceOfUsual(__Usual.op_Implicit(oDBRecord), "TDBCOMPONENT"))
			{
				TdbComponent oComp = (TdbComponent) oDBRecord;
				// Compares object references, not ids.
				if((object) oComp.System == (object) this)
				{
					return false;
				}
				oComp.System 	= this;
				oComp.HasChanged	= true;
				if(oComp.Save())
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Set-only, and assignments are discarded.
		/// </summary>
		virtual public int Quantity
		{
			set
			{
			}
		}
		virtual public string NS3420Version
		{
			get
			{
				return cNS3420Version;
			}
			set
			{
				if(!global::Library.Functions.StrEquals(value, cNS3420Version))
				{
					cNS3420Version = value;
					lHasChanged = true;
				}
			}
		}
		virtual public string NS3420Text
		{
			get
			{
				return cNS3420Text;
			}
			set
			{
				if(!global::Library.Functions.StrEquals(value, cNS3420Text))
				{
					cNS3420Text = value;
					lHasChanged = true;
				}
			}
		}
		virtual public string RoomFuncNo
		{
			get
			{
				if(!Functions.Empty(__Usual.op_Implicit(oRoom)))
				{
					return oRoom.RoomFunctionNumber;
				}
				else
				{
					return "";
				}
			}
		}
		/// <summary>
		/// Always yields an empty string.
		/// </summary>
		virtual public string QuantityStrVal
		{
			get
			{
				return "";
			}
		}
		/// <summary>
		/// Always yields an empty string and discards assignments.
		/// </summary>
		virtual public string QuantityUnit
		{
			get
			{
				return "";
			}
			set
			{
			}
		}
		/// <summary>
		/// Picks one of three paths by state. A new record gets an id from the sequence, is
		/// inserted, reads back the values the database assigned and then saves every cached
		/// component. A deleted record is removed, and a changed record is updated and its
		/// system_number read again. An existing record that is neither deleted nor changed does
		/// nothing and returns true.
		/// </summary>
		override public bool Save()
		{
			SQLQuery oQuery;
			// A new system always starts with the first ElementStatusOptions entry, or an empty
			// string when the list is empty, replacing any status set before the first save.
			if(lNew)
			{
				__Array aStatusOptions = ((TdbManager) oProject.TdbManager).ElementStatusOptions;
				cStatus = aStatusOptions != null && Functions.ALen(aStatusOptions) > 0 ? (string) aStatusOptions[0] : string.Empty;
			}
            // The order of aData must match the INSERT column list after id and the UPDATE column
            // list before id; nParentID fills classification_id. aNullAllowed holds one flag per
            // value: classification and project may never be null, and the run number may be null
            // only on insert.
            __Array aData = new __Array {nParentID, oProject.Number, cName, cDescription, cRunNo, cLocation, cLocationDescription, cResponsibility, cStatus, cContractNo, nRoomId, cNS3420Code, cNS3420Text, cNS3420Version, cNS3420SubText, nNS3420PostNo, nSupplierId, nManufacturerId, cGuid};
            __Array aNullAllowed = new __Array { false, false, true, true, lNew ? true : false, true, true, true, true, true, true, true, true, true, true, true, true, true, true };

			if(lNew)
			{
				// The id is reserved from the sequence before the INSERT so nID is known and can
				// be bound as the first value.
				oQuery					= new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] {"public.tdb_system_id_seq"}));
				if(!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
				nID						= global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
				oQuery.Close();
				// ArrayMerge puts nID in front of aData and false in front of aNullAllowed, so the
				// id comes first and is never null.
				oQuery					= new SQLQuery(oProject.Connection, "INSERT INTO tdb_system (id, classification_id, project_id, name, description, no, location, location_description, responsibility, status, contract_no, room_id, ns3420_code, ns3420_text, ns3420_revision, ns3420_sub_text, ns3420_runno, supplier, manufacturer, guid) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)", global::Library.Functions.ArrayMerge(new __Array {nID}, aData), global::Library.Functions.ArrayMerge(new __Array {false}, aNullAllowed));
				if(!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}

				// Cleared right after the insert succeeds, so a later Save takes the update path
				// instead of inserting again.
				lNew					= false;
				oQuery.Close();

				// Reads back the system_number, no and ns3420_runno values stored for the row,
				// together with the joined contract text.
				oQuery					= new SQLQuery(oProject.Connection, "SELECT system_number, t.no, contr.no || ' - ' || contr.name as contract_text, ns3420_runno FROM tdb_system t LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) WHERE t.id=?", new __Array(new __Usual[] {nID}));
				cNumber					= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("system_number"));
				cRunNo					= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("no"));
				cContractText			= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("contract_text"));
				nNS3420PostNo                   = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("ns3420_runno"));
				oQuery.Close();

				// Components cached before the first save are saved only now, after the system has
				// its id.
				Functions.AEval(aComponents, new SaveComponentBlock());
			}
			else
			{
				// Deletion is checked before lHasChanged, so a deleted record is removed even when
				// it also has edits.
				if(lDeleted)
				{
					oQuery				= new SQLQuery(oProject.Connection, "DELETE FROM tdb_system WHERE id = ?", new __Array(new __Usual[] {nID}), false);
					if(!oQuery.Success)
					{
						oQuery.Close();
						return false;
					}
					oQuery.Close();
					return true;
				}
				if(lHasChanged)
				{
					// ArrayMerge appends nID for the WHERE clause together with a false null flag
					// for it.
					oQuery				= new SQLQuery(oProject.Connection, "UPDATE tdb_system SET classification_id=?, project_id=?, name=?, description=?, no=?, location=?, location_description=?, responsibility=?, status=?, contract_no=?, room_id=?, ns3420_code=?, ns3420_text=?, ns3420_revision=?, ns3420_sub_text=?, ns3420_runno=?, supplier=?, manufacturer=?, guid=? WHERE id=?", global::Library.Functions.ArrayMerge(aData, new __Array {nID}), global::Library.Functions.ArrayMerge(aNullAllowed, new __Array {false}));
					if(!oQuery.Success)
					{
						oQuery.Close();
						return false;
					}
					oQuery.Close();

					// If this readback fails or finds no row, the user is told the data was
					// deleted and Save returns false with lHasChanged still set.
					oQuery				= new SQLQuery(oProject.Connection, "SELECT system_number, no FROM tdb_system WHERE id=?", new __Array(new __Usual[] {nID}));
					//Find all components that are using systemnumber, change that
					if(!oQuery.Success || oQuery.EOF)
					{
						oQuery.Close();
						new InfoBox(__Usual._NIL, Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_DATA_DELETED")).Show();
						return false;
					}
					// When the database's system_number differs from cNumber, cNumber takes the
					// new value and each cached component runs UpdateComponentNo.
					if(!global::Library.Functions.StrEquals(cNumber, global::Library.Functions.FromDBToString(oQuery.FieldGetByName("system_number"))))
					{
						cNumber			= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("system_number"));
						Functions.AEval(aComponents, new UpdateComponentNoBlock());
					}
					lHasChanged			= false;
					oQuery.Close();
				}
			}
			return true;
		}
		/// <summary>
		/// Only Load sets this value.
		/// </summary>
		virtual public int DocumentCount
		{
			get
			{
				return nDocumentCount;
			}
		}
		virtual public string RoomUserRoomNo
		{
			get
			{
				if(!Functions.Empty(__Usual.op_Implicit(oRoom)))
				{
					return oRoom.UserRoomNumber;
				}
				else
				{
					return "";
				}
			}
		}
		/// <summary>
		/// Runs one UNION ALL query on every read. The first half finds the systems this one
		/// relates to, the second half those relating to it, and the combined rows are sorted by
		/// system_number. Each row is built into a TdbSystem by CreateSystem and wrapped in a
		/// TdbSystemConnection with the row's role.
		/// </summary>
		virtual public __Array Relations
		{
			get
			{	
				__Array aRelations;
				SQLQuery oQuery;
				TdbSystem oRelated;
				TdbConnection oRelation; 

				aRelations				= new __Array {};
				TdbManager oTdbManager	= (TdbManager) oProject.TdbManager;

				oQuery					= new SQLQuery(oProject.Connection, "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count , rel.*  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id)  LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) , tdb_system_relation rel  WHERE relating_system = ? AND rel.related_system = t.id  UNION ALL SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count , rel.*  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id)  LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) , tdb_system_relation rel  WHERE related_system = ? AND rel.relating_system = t.id  ORDER BY system_number", new __Array(new __Usual[] {nID, nID}), false);
				// A failed query leaves the result empty; an empty CreateSystem result ends the
				// loop and keeps the relations read so far.
				if(oQuery.Success) while(!oQuery.EOF)
				{
					oRelated			= oTdbManager.CreateSystem(oQuery);
					if(Functions.Empty(__Usual.op_Implicit(oRelated))) break;
					
					// When this system is the relating one, the related system is passed first and
					// this one second; otherwise the order is reversed. A system linked in both
					// directions appears twice.
					if(oQuery.FieldGetByName("relating_system") == (__Usual) nID)
						oRelation		= new TdbSystemConnection(oRelated, this, global::Library.Functions.FromDBToString(oQuery.FieldGetByName("role")), oProject);
					else 
						oRelation		= new TdbSystemConnection(this, oRelated, global::Library.Functions.FromDBToString(oQuery.FieldGetByName("role")), oProject);
					// Marked not new because the link already exists in tdb_system_relation.
					oRelation.IsNew		= false;
					aRelations.Add(__Usual.op_Implicit(oRelation));
					oQuery.Skip(1);
				}
				oQuery.Close();

				return aRelations;
			}
		}
		virtual public string Responsibility
		{
			get
			{
				return cResponsibility;
			}
			set
			{
				if(!global::Library.Functions.StrEquals(value, cResponsibility))
				{
					cResponsibility = value;
					lHasChanged = true;
				}
			}
		}
		virtual public int SupplierId
		{
			get
			{
				return nSupplierId;
			}
			set
			{
				if(value != nSupplierId)
				{
					nSupplierId = value;
					lHasChanged = true;
				}
			}
		}
		/// <summary>
		/// An empty value clears oRoom and sets nRoomId to 0; otherwise nRoomId takes the room's
		/// ID. lHasChanged is raised even when the same room is assigned again.
		/// </summary>
		virtual public Room Room
		{
			set
			{
				if(Functions.Empty(__Usual.op_Implicit(value)))
				{
					oRoom = null;
					nRoomId = 0;
				}
				else
				{
					oRoom = value;
					nRoomId = value.ID;
				}
				lHasChanged = true;
			}
		}
		virtual public string RoomArchitectNumber
		{
			get
			{
				if(!Functions.Empty(__Usual.op_Implicit(oRoom)))
				{
					return oRoom.ArcitectNumber;
				}
				else
				{
					return "";
				}
			}
		}
		/// <summary>
		/// Changes only the id; oRoom keeps the previous room, so the Room* getters follow oRoom
		/// rather than this id until the next Load.
		/// </summary>
		virtual public int RoomId
		{
			get
			{
				return nRoomId;
			}
			set
			{
				if(value != nRoomId)
				{
					lHasChanged = true;
					nRoomId = value;
				}
			}
		}
		/// <summary>
		/// Checked setter; for a new record, Save replaces the value with the first status option.
		/// </summary>
		virtual public string Status
		{
			get
			{
				return cStatus;
			}
			set
			{
				if(!global::Library.Functions.StrEquals(cStatus, value))
				{
					lHasChanged = true;
					cStatus = value;
				}
			}
		}
		/// <summary>
		/// Prefixes the id text with the type name.
		/// </summary>
		override public string StrId
		{
			get
			{
				return "TdbSystem" + Functions.AsString(nID);
			}
		}
		/// <summary>
		/// Not written by Save and not flagged as a change.
		/// </summary>
		virtual public string SupplierName
		{
			get
			{
				return cSupplierName;
			}
			set
			{
				cSupplierName = value;
			}
		}
		/// <summary>
		/// Not written by Save and not flagged as a change.
		/// </summary>
		virtual public string SupplierOrgNo
		{
			get
			{
				return cSupplierOrgNo;
			}
			set
			{
				cSupplierOrgNo = value;
			}
		}
		override public int TreeImageIndex
		{
			get
			{
				return 2;
			}
		}
		/// <summary>
		/// The label comes from the language table under LANG_SYSTEM.
		/// </summary>
		override public string TypeText
		{
			get
			{
				return Language.GetLang("LANG_SYSTEM");
			}
		}

		/// <summary>
		/// One-argument codeblock used with AEval: it sends "save" to each element by late-bound
		/// name and returns the method's result.
		/// </summary>
		private sealed class SaveComponentBlock : Codeblock
		{
			internal SaveComponentBlock() : base(1)
			{
			}
			public override __Usual Eval(params __Usual[] aArgs)
			{
				__Usual uComponent = Codeblock._BlockArg(aArgs, 0);
				return Functions.__InternalSend(uComponent, "save", new __Usual[0]);
			}
		}

		/// <summary>
		/// One-argument codeblock used with AEval: it sends "UpdateComponentNo" to each element by
		/// name, so every cached component refreshes its number after the system_number changes.
		/// </summary>
		private sealed class UpdateComponentNoBlock : Codeblock
		{
			internal UpdateComponentNoBlock() : base(1)
			{
			}
			public override __Usual Eval(params __Usual[] aArgs)
			{
				__Usual uComponent = Codeblock._BlockArg(aArgs, 0);
				return Functions.__InternalSend(uComponent, "UpdateComponentNo", new __Usual[0]);
			}
		}
	}
}
