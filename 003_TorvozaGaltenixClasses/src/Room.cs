/*
 * Models one project room as a database-backed object. Load either runs its own SELECT by id or
 * takes a caller's cursor, and hands the row to _DoLoad. Property setters record edits in
 * lHasChanged, and Save writes them back. Server-side SQL functions create, copy, derive or delete
 * the room's RFP, equipment lists and surface treatment, and the room reloads itself after each.
 * Square-metre parts, measurements, zones, levels above the room and per-list equipment data are
 * cached lazily in fields; Load resets only the equipment cache. For RFP types 2 and 3,
 * occurrences, files, images and zones also include rows from the standard room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix;
using Vo.Library;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix.Library;
using Domain;
using Languages;
using Library;
using Vulcan.Internal; 
using Infrastructure.Preferences;

#pragma warning disable 1591

namespace Torvoza.Galtenix.Classes {
	using Language = Languages.Language;
	/// <summary>
	/// Represents the Room VO type.
	/// </summary>
	public class Room : AbstractRoom {

		/// <summary>
		/// Id of the room_function_structure node the room sits under, read from column level; the
		/// load queries also use it to fetch gross_net_factor.
		/// </summary>
		protected int nLevel;
		/// <summary>
		/// Standard room linked to the RFP; GetFiles and Images read that room's files and pictures
		/// with this id when nRFPType is 2 or 3.
		/// </summary>
		protected int nRFPStandardRoom;
		protected int nRoomSurfaceTreatmentStandardRoom;
		/// <summary>
		/// Kept rounded to two decimals whenever it is set through ActualSqm.
		/// </summary>
		protected Vulcan.__VOFloat nActualSqm;
		protected Vulcan.__VOFloat nTreatmentHeight;
		protected Vulcan.__VOFloat nTreatmentCircumference;
		/// <summary>
		/// Filled once by GetLevelsAboveRoom with pairs of {level name, 'no - name'}; an empty
		/// value means it has not been loaded yet.
		/// </summary>
		protected Vulcan.__Array aLevelsAboveRoom;
		/// <summary>
		/// Rows of {name, sqm} from room_sqm, filled by LoadSqms; SetSqm sums the second column
		/// into ProgrammedSqm.
		/// </summary>
		protected Vulcan.__Array aSqm;
		protected Vulcan.__Array aRoomNames;
		/// <summary>
		/// Set by _DoLoad from the hasanyequipmentlists column, and replaced by
		/// GetRoomEquipmentData with "row count &gt; 0" whenever that reads room_equipment_type.
		/// </summary>
		protected bool lHasAnyEquipmentList;
		/// <summary>
		/// Factor taken from the room's level; zero makes ProgrammedGrossSqm return the net value
		/// unchanged.
		/// </summary>
		protected Vulcan.__VOFloat nGrossNetFactor;
		/// <summary>
		/// Snapshot of Measurements taken on the first GetMeasurement call, so later lookups return
		/// the same objects and SetMeasurementValue edits those instances.
		/// </summary>
		protected Vulcan.__Array aCachedMeasurements;
		/// <summary>
		/// Parent level whose SumProgrammedNetArea the ProgrammedSqm setter keeps in step; Create
		/// sets it, and it may be empty.
		/// </summary>
		protected RoomLevel oRoomLevel;
		protected IfcSpace oIfcSpace;

		/// <summary>The model's space linked to this room; null when none is.</summary>
		public virtual IfcSpace IfcSpace {
			get { return oIfcSpace; }
			set { oIfcSpace = value; }
		}

		protected string cDrawingName;
		protected string cDrawingNumber;
		protected string cArcitectNumber;
		protected string cRFPTypeText;
		protected string cUserRoomNumber;
		protected string cDescription;
		protected string cRoomSurfaceTreatmentTypeText;
		protected string cProjectNo;
		protected string cProjectName;
		/// <summary>
		/// Guards LoadSqms so room_sqm is read once per object unless a reload is forced.
		/// </summary>
		protected bool lSqmLoaded;
		/// <summary>
		/// Guards the aCachedMeasurements snapshot; setting MeasurementsRead to false makes the
		/// next GetMeasurement rebuild it from Measurements.
		/// </summary>
		protected bool lMeasurementsRead;
		/// <summary>
		/// Mirrors the room's deleted column; _DoLoad sets it, and Mark and Unmark change it only
		/// when their query succeeds.
		/// </summary>
		protected bool lMarked;
		/// <summary>
		/// Three per-list-type caches with the same keys, filled together by GetRoomEquipmentData;
		/// an empty _cacheStandardRoom triggers a reload, and ClearEquipmentCache replaces all
		/// three.
		/// </summary>
		private IDictionary<Domain.EquipmentListType, int> _cacheStandardRoom;
		private IDictionary<Domain.EquipmentListType, int> _cacheType;
		private IDictionary<Domain.EquipmentListType, string> _cacheTypeText;


		/// <summary>
		/// Collects the query information from the database
		/// </summary>
		public virtual bool _DoLoad(Vo.Library.SQLQuery oQuery) { 
			// Returns false before any field is assigned, so the object keeps its previous values.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery))) {
				Functions.DebugOutput("ERROR - empty query");
				return false;
			}
			// FROM SQL QUERY
			cName = oQuery.FieldGetByName("name").FromDBToString();
			cCreatedBy = oQuery.FieldGetByName("created_by").FromDBToString();
			// FieldGetDateTimeByName is only on CSQLQuery, so every query passed in must be that
			// type at run time or this cast throws.
			cCreated = ((CSQLQuery)oQuery).FieldGetDateTimeByName("created").FormatDateTimeString();
			cRoomFunctionNumber = oQuery.FieldGetByName("room_func_no").FromDBToString();
			nLevel = oQuery.FieldGetByName("level").FromDBToInt();
			nRFPType = oQuery.FieldGetByName("rfp_type").FromDBToInt();
			nRFPStandardRoom = oQuery.FieldGetByName("rfp_standard_room").FromDBToInt();
			cDrawingNumber = oQuery.FieldGetByName("drawing_no").FromDBToString();
			cDrawingName = oQuery.FieldGetByName("drawing_name").FromDBToString();
			cArcitectNumber = oQuery.FieldGetByName("arcitect_no").FromDBToString();
			cUserRoomNumber = oQuery.FieldGetByName("user_room_no").FromDBToString();
			nProgrammedSqm = oQuery.FieldGetByName("programmed_sqm").FromDBToFloat();
			nGrossNetFactor = oQuery.FieldGetByName("gross_net_factor").FromDBToFloat();
			nActualSqm = oQuery.FieldGetByName("actual_sqm").FromDBToFloat();
			nTreatmentCircumference = oQuery.FieldGetByName("treatment_circumference").FromDBToFloat();
			nTreatmentHeight = oQuery.FieldGetByName("treatment_height").FromDBToFloat();
			// The deleted column feeds lMarked. lDeleted is reset to false on every successful
			// load regardless of that column.
			lMarked = oQuery.FieldGetByName("deleted").FromDBToLogic();
			cRFPCreated = (( CSQLQuery)oQuery).FieldGetDateTimeByName("rfp_created").FormatDateTimeString();
			cRFPCreatedBy = oQuery.FieldGetByName("rfp_created_by").FromDBToString();
			cEquipmentCreated = (( CSQLQuery)oQuery).FieldGetDateTimeByName("equipment_created").FormatDateTimeString();
			cEquipmentCreatedBy = oQuery.FieldGetByName("equipment_created_by").FromDBToString();
			cDescription = oQuery.FieldGetByName("description").FromDBToString();
			cNote = oQuery.FieldGetByName("room_note").FromDBToString();
			// hasanyequipmentlists, gross_net_factor, room_rfp_type and
			// room_surface_treatment_type_text are computed columns. Any cursor handed to Load
			// must select them, as the SELECTs in Query, Load and LoadFromFuncNo do.
			lHasAnyEquipmentList = oQuery.FieldGetByName("hasanyequipmentlists").FromDBToLogic();
			nRoomSurfaceTreatmentType = oQuery.FieldGetByName("room_surface_treatment_type").FromDBToInt();
			cRoomSurfaceTreatmentCreated = (( CSQLQuery)oQuery).FieldGetDateTimeByName("room_surface_treatment_created").FormatDateTimeString();
			cRoomSurfaceTreatmentCreatedBy = oQuery.FieldGetByName("room_surface_treatment_created_by").FromDBToString();
			nRoomSurfaceTreatmentStandardRoom = oQuery.FieldGetByName("room_surface_treatment_standard_room").FromDBToInt();
			cRoomSurfaceTreatmentTypeText = oQuery.FieldGetByName("room_surface_treatment_type_text").FromDBToString();
			cRFPTypeText = oQuery.FieldGetByName("room_rfp_type").FromDBToString();
			lDeleted = false;
			return true;
		}	


		public static string Query {
			get {
				// The statement has no WHERE clause, so it matches every room. Its column list
				// matches the one Load and LoadFromFuncNo build, so its rows carry every column
				// _DoLoad reads.
				string cQuery = "SELECT r.*, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists  FROM room r";

				return cQuery;
			}
		}


		public virtual Vulcan.__VOFloat ProgrammedGrossSqm {
			get {
				__VOFloat nReturn;

				// Gross area is net times the factor: 20 with factor 1.25 gives 25. A factor of 0
				// returns the net 20 rather than 0.
				if(nGrossNetFactor == 0.0) {
					nReturn = nProgrammedSqm;
				} else {
					nReturn = nProgrammedSqm * nGrossNetFactor;
				}

				return nReturn;
			}
		}


		public override Vulcan.__VOFloat ProgrammedSqm {
			set {
				// Equal values do nothing and raise no event. The setter raises PropertyChanged
				// but never sets lHasChanged, so Save writes programmed_sqm only when another
				// setter has flagged the room.
				if (value != nProgrammedSqm) {
					if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoomLevel))) {
						// This is the change, not the old value: going from 12 to 15 adds 3 to the
						// level's SumProgrammedNetArea, and from 15 to 12 it subtracts 3. It must
						// run before nProgrammedSqm is overwritten.
						var old = value - nProgrammedSqm;
                        decimal oldValue = (decimal)old;
						oRoomLevel.SumProgrammedNetArea += oldValue;
					}
	
					nProgrammedSqm = value;
					
					OnPropertyChanged("ProgrammedSqm");
				}
			}

			get {
				__VOFloat nReturn;

				nReturn = new __VOFloat(nProgrammedSqm);

				return nReturn;
			}
		}


		/// <summary>
		/// Create a new room
		/// </summary>
		/// <param name="oRoomLevel">Level the room will be created under</param>
		public static Room Create(RoomLevel oRoomLevel) {
			// First reserves an id from room_id_seq, then inserts a row holding only id and level;
			// either step failing closes its query and returns null. The two-argument constructor
			// reads the new row back by id. Setting RoomLevel afterwards means later ProgrammedSqm
			// changes adjust that level's total.
			Vo.Library.SQLQuery oQuery, oInsertQuery;
			int nRoomId;
			Room oRoom;

			// Get a new room id
			oQuery = new Vo.Library.SQLQuery(oRoomLevel.Project.Connection, "SELECT nextval(?)",
					new __Array("room_id_seq"));
			if (!oQuery.Success) {
				oQuery.Close();
				return null;
			}
			// FieldGet(1) is the first column, which holds the nextval result.
			nRoomId = (int)oQuery.FieldGet(1);
			oQuery.Close();

			// Create the room
			oInsertQuery = new Vo.Library.SQLQuery(oRoomLevel.Project.Connection,
					"INSERT INTO room (id, level) VALUES (?, ?)", new __Array(nRoomId, oRoomLevel.ID));
			if (!oInsertQuery.Success) {
				oInsertQuery.Close();
				return null;
			}
			oInsertQuery.Close();
			oRoom = new Room(nRoomId, oRoomLevel.Project);
			oRoom.RoomLevel = oRoomLevel;
			return oRoom;
		}


		/// <summary>
		/// Builds an unsaved RoomArticleOccurrence flagged IsNew and Editable; nothing is written
		/// to the database here. Priority comes from the project default. Owner comes from the
		/// default-owner preference and is assigned only when that preference is non-empty, so an
		/// unset preference leaves the constructor's value.
		/// </summary>
		public override ArticleOccurrence CreateOccurrence(DBItem oItem, DBItem oOccursIn, Domain.EquipmentListType oListType) {
			ArticleOccurrence oArticleOccurrence;
			RoomArticleOccurrence oRoomArticleOccurrence;
			String cDefaultOwner = "";

			// Create a room article occurrence object
			oRoomArticleOccurrence = new RoomArticleOccurrence(oItem, oOccursIn, oListType, oProject);
			// Mark the object as new
			oRoomArticleOccurrence.IsNew = true;
			// Make the object editable so that a user may change priority after article has been added
			oRoomArticleOccurrence.Editable = true;

			// Retrieve program defauts
			oRoomArticleOccurrence.Priority = oProject.GetDefaultPriority();
			cDefaultOwner = this.oProject.AppData.GetPreferenceValue("default-owner");
			if (!VulcanRTFuncs.Functions.Empty(cDefaultOwner)) {
				oRoomArticleOccurrence.Owner = cDefaultOwner;
			}

			// Upcast to normal type for this method
			oArticleOccurrence = oRoomArticleOccurrence;

			return oArticleOccurrence;
		}


		/// <summary>
		/// Runs create_dependent_rfp with the room id as text and the given standard room id.
		/// Load(null) then follows whatever the call did, so nRFPType, nRFPStandardRoom and
		/// cRFPTypeText match the database.
		/// </summary>
		public virtual void CreateDerivedRFP(Vulcan.__Usual nStdRoomId) {
			Vo.Library.SQLQuery oQuery;

			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT create_dependent_rfp(?, ?)",
					new __Array(nID.ToString(), nStdRoomId));
			oQuery.Close();
			Load(null);
		}


		public virtual string AreaUnit {
			get {
				// A room without a project shows '??' rather than failing.
				if (oProject == null) {
					return "??";
				} else {
					return oProject.AreaUnit;
				}
			}
		}


		public virtual Vulcan.__VOFloat ActualSqm {
			get {
				// Both directions round to two decimals: 12.3456 is stored as 12.35, and setting
				// 12.3512 when 12.35 is stored leaves lHasChanged untouched.
				return (__VOFloat)VulcanRTFuncs.Functions.Round(nActualSqm, 2);
			}
			set {
				value = (__VOFloat)VulcanRTFuncs.Functions.Round(value, 2);
				if (value != nActualSqm) {
					lHasChanged = true;

					nActualSqm = value;
				}
			}
		}


		/// <summary>
		/// Mark a room as deleted (this way it can be restored)
		/// </summary>
		/// <param name="c"></param>
		public virtual void Mark(string c) {
			// Calls delete_room with the id as text and c. The row stays in the database, so
			// Unmark can restore it by clearing the deleted column; lMarked is set only when the
			// call succeeds.
			Vo.Library.SQLQuery oQuery;

			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT delete_room(?,?)",
					new __Array(nID.ToString(), c));

			if(oQuery.Success)
				lMarked = true;

			oQuery.Close();
		}

		
		public virtual RoomLevel RoomLevel {
			get {
				RoomLevel oReturn;

				oReturn = oRoomLevel;

				return oReturn;
			}
			set {
				oRoomLevel = value;
			}
		}


		[ClipperCallingConvention]
		public override __Array GetFiles(params Vulcan.__Usual[] p0) {
			// Collects the room's own files and, for RFP types 2 and 3, the standard room's files
			// through UNION ALL, sorted by document_name. Both SELECT * branches must therefore
			// yield the same column layout. A failed query returns null, and no rows return an
			// empty array.
			SQLQuery oQuery;
			__Array aFileColl, aParams;
			FileRecord oFile;
			FileServiceManager oFileServiceManager;
			string cSql = "";

			oFileServiceManager = oProject.FileServiceManager;

			aFileColl = new __Array();

			aParams = new __Array(new Vulcan.__Usual[] { nID });

			cSql = @"SELECT * FROM room_file JOIN room_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE room_id = ? ";
			// The second placeholder gets RFPStandardRoom, appended after nID so the parameter
			// order matches the order of the placeholders.
			if(nRFPType == 2 || nRFPType == 3) {
				cSql += @" UNION ALL SELECT * FROM standard_room_file JOIN standard_room_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE room_id = ? ";
				aParams.AAdd(RFPStandardRoom);
			}
			cSql += " ORDER BY document_name ";

			oQuery = new Vo.Library.SQLQuery(oProject.Connection, cSql, aParams, false);

			if (!oQuery.Success) {
				oQuery.Close();
				return null;
			}

			while (!oQuery.EOF) {
				// room_id tells the branches apart. Rows for this room become editable RoomFile
				// objects; the others become read-only StandardRoomFile objects with overlay icon
				// 2.
				if (oQuery.FieldGetByName("room_id") == nID) {
					oFile = new RoomFile(oQuery.FieldGetByName("fileid"), this, oProject);
				} else {
					oFile = new StandardRoomFile((int)oQuery.FieldGetByName("fileid"), this, oProject);
					oFile.ReadOnly = true;
					oFile.OverlayIconIndex = 2;
				}
				// Each file reads its fields from the current row, then gets the project's
				// FileServiceManager shared by the whole list.
				oFile.Load(oQuery);
				oFile.FileServiceManager = oFileServiceManager;
				aFileColl.AAdd(__Usual.op_Implicit(oFile));
				oQuery.Skip(1);
			}

			oQuery.Close();
			return aFileColl;
		}


		/// <summary>
		/// Builds the room's occurrence list from purchase_occurrence joined to article, offer,
		/// sub-article and swap data. It can be limited to one list type and widened by
		/// caller-supplied select and join parts. Articles are shared through oRowHash, so one
		/// Article object serves all rows with the same article id. Rows are filtered, decorated
		/// with offered-article status, given an OrderString, and sorted by it. A failed query
		/// returns an empty array, not null.
		/// </summary>
		public override __Array GetArticleOccurrences(bool lIncludeSubArticles, FieldQueryParts oQueryParts, Domain.EquipmentListType oListType) {
			RoomArticleOccurrence oReturn;
			SQLQuery oQuery;
			Article oArticle;
			OfferedArticle oOfferedArticle;
			__Array aReturn;
			int nArticleId;
			int nRow;
			var cOAStatus = "";
			var cOaNo = "";
			var cOaName = "";
			String cQuery = "";
			HashMap oRowHash;
			__Array dynDBObjekt;
			
			cQuery = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count ";
			cQuery += ", ps.id as ps_id, ps.*, oa.article_no as offered_article_no, oa.article_name as offered_article_name, oa.alternative_no, oa.oa_status, ";
			cQuery += "\tsub_parent.article_func_no as sub_parent_article_func_no, \tto_char(a.price, '9G999G999G999') as price_char,    part_of_a.article_func_no as part_of_no, swapped_article.article_func_no as swapped_article_func_no, ret.type as equipment_type_code,    ";

			cQuery += "occ.category_id AS equipment_list_category_id, occ.article_sub_category_id as article_sub_category_id, occ.classification_number as occ_classification_number";
			// The tender_lock column and the tender join below sit under the same TenderRights
			// test, so they always appear together; changing one condition without the other
			// breaks the SQL.
			if (((int)oProject.User.TenderRights) < 4) {
				cQuery += ", tender.locked as tender_lock";
			}

			// Caller columns are added before FROM and caller join text after the fixed joins.
			// Their JoinParams are merged after the purchase_occurrence parameters, so
			// placeholders and values stay in textual order.
			if(!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQueryParts))) {
				cQuery += oQueryParts.Select;
			}

			// With a list type, purchase_occurrence gets four parameters ('room', room id, list
			// type id, project number); without one it gets three, and each row carries its own
			// equipment_list_type_id.
			if ( (oListType != null) ) {
				cQuery += " FROM purchase_occurrence(?, ?, ?, ?) ps ";
				dynDBObjekt = new __Array("room", nID, oListType.Id, oProject.Number);
			} else {
				cQuery += " FROM purchase_occurrence(?, ?, ?) ps ";
				dynDBObjekt = new __Array("room", nID, oProject.Number);
			}
			
			cQuery += @"LEFT JOIN article a USING (article_id) 
LEFT JOIN room_equipment_type ret ON (ps.room_id=ret.room_id AND ps.equipment_list_type_id=ret.equipment_list_type_id) 
LEFT JOIN occurrence occ ON (occ.occurrence_id = ps.id) 
LEFT JOIN nkkn_group n ON a.nkkn_group=n.code 
LEFT JOIN article_tender_structure t ON a.tender_id=t.level_id 
LEFT JOIN offered_article_limited oa ON (ps.offered_article_id = oa.offered_article_id) 
LEFT JOIN article sub_parent ON (ps.sub_article_parent_id = sub_parent.article_id) 
LEFT JOIN offered_article_limited part_of_oa ON (oa.part_of=part_of_oa.offered_article_id) 
LEFT JOIN article part_of_a ON (part_of_oa.article_id= part_of_a.article_id) 
LEFT JOIN article swapped_article ON (ps.original_article_id = swapped_article.article_id) ";

			if (((int)oProject.User.TenderRights) < 4) {
				cQuery += @"LEFT JOIN tender ON ps.tender_id=tender.tender_id ";
			}

			if(!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQueryParts))) {
				cQuery += oQueryParts.Join;
				dynDBObjekt = dynDBObjekt.ArrayMerge(oQueryParts.JoinParams);
			}

			// This only fixes the order rows arrive in; the order returned comes from the
			// OrderString sort at the end.
			cQuery += " ORDER BY COALESCE(part_of_a.article_func_no || COALESCE(a.article_func_no, oa.article_no, '/'), a.article_func_no || '.' || oa.alternative_no, sub_parent.article_func_no||ps.quantity_id|| a.article_func_no, a.article_func_no||ps.quantity_id), ps.planned_priority";

			oQuery = new Vo.Library.SQLQuery(oProject.Connection, cQuery, dynDBObjekt, false);

			if (!oQuery.Success) {
				oQuery.Close();
				return new __Array();
			}

			aReturn = new __Array();
			oRowHash = new HashMap();
			while (!oQuery.EOF) {
				oArticle = null;

				// Sub-article rows are skipped unless lIncludeSubArticles is true. Occurrences and
				// GetOccurrencesWithSubArticles pass true, and GetOccurrences passes false.
				if(oQuery.FieldGetByName("table_name").AsString() == "article_sub_article" && !lIncludeSubArticles) {
					oQuery.Skip();
					continue;
				}

				// Rows without article_id get a null Article. Otherwise the id, cast to uint, keys
				// the cache: a second row for article 57 reuses the Article built from the first
				// row for 57.
				if (oQuery.FieldGetByName("article_id") != __Usual._NIL) {
					nArticleId = oQuery.FieldGetByName("article_id").FromDBToInt();
					if (oRowHash.ContainsKey((uint)nArticleId)) {
						oArticle = (Article)__Usual.ToObject(oRowHash.Get((uint)nArticleId));
					} else {
						oArticle = new Article(nArticleId, oProject, oQuery, true);
						oRowHash.Put((uint)nArticleId, __Usual.op_Implicit(oArticle));
					}
				}

				if ( (oListType != null) ) {
					oReturn = new RoomArticleOccurrence(oArticle, this, oListType, oProject);
				} else {
					// With no fixed list type, each occurrence's type is looked up per row from
					// equipment_list_type_id.
					oReturn = new RoomArticleOccurrence(oArticle, this, oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id")), oProject);
				}
				
	
				oReturn.Load(oQuery);

				// Offered articles add an agreement text to the status, followed by ': number -
				// name'. ' - ' appears only when both parts exist: number A12 with no name gives
				// ': A12', and neither gives no suffix.
				if(oQuery.FieldGetByName("offered_article_id") != __Usual._NIL) {
					cOaNo = oQuery.FieldGetByName("offered_article_no").FromDBToString();
					cOaName = oQuery.FieldGetByName("offered_article_name").FromDBToString();
					cOAStatus = Language.GetLang("LANG_ARTICLE_IN_AGREEMENT");
					if (!VulcanRTFuncs.Functions.Empty(cOaNo) || !VulcanRTFuncs.Functions.Empty(cOaName)) {
						cOAStatus += ": " + cOaNo + (VulcanRTFuncs.Functions.Empty(cOaNo) || VulcanRTFuncs.Functions.Empty(cOaName)?"":" - ") + cOaName;
					}
					oReturn.Status = oReturn.Status.AppendTextWithComma(cOAStatus);

					// The OfferedArticle is filled from the joined columns rather than loaded on
					// its own. Its Agreement is built from agreement_id and tender_id with the
					// remaining values blank or zero.
					oOfferedArticle = new OfferedArticle(oQuery.FieldGetByName("offered_article_id").FromDBToInt(), oProject, null, oArticle);
					oOfferedArticle.ModelNo = oQuery.FieldGetByName("offered_article_no").FromDBToString();
					oOfferedArticle.Name = oQuery.FieldGetByName("offered_article_name").FromDBToString();
					oOfferedArticle.AlternativeToNo = oQuery.FieldGetByName("alternative_no").FromDBToString();
					oOfferedArticle.PartOfArticleNumber = oQuery.FieldGetByName("part_of_no").FromDBToString();
					oOfferedArticle.Status = oQuery.FieldGetByName("oa_status").FromDBToString();

					oOfferedArticle.Agreement = new Agreement(oQuery.FieldGetByName("agreement_id"), 0, oQuery.FieldGetByName("tender_id"), "", "", oProject);

					oReturn.OfferedArticle = oOfferedArticle;
				}
				
				if(!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQueryParts))) {
					// SelectAs and FieldCaches are read in parallel with VO-style 1-based
					// counting, hence the nRow - 1 indexes; both arrays must have matching lengths
					// and order.
					for(nRow = 1; nRow <= oQueryParts.SelectAs.ALen(); nRow++) {
						oReturn.AddDynData((Domain.DynGui.FieldCache)__Usual.ToObject(oQueryParts.FieldCaches[nRow - 1]), oQuery.FieldGetByName(oQueryParts.SelectAs[nRow - 1].AsString()));
					}
				}

				// A row is dropped after loading when its status index is 2 and it has no
				// quantity_id, or when its status index is 4 with quantity 0.
				if(oQuery.FieldGetByName("quantity_id") == __Usual._NIL && oReturn.StatusIndex == 2) {
					oQuery.Skip();
					continue;
				}

				if(oReturn.StatusIndex == 4 && oReturn.Quantity == 0) {
					oQuery.Skip();
					continue;
				}

				aReturn.AAdd(__Usual.op_Implicit(oReturn));
				oQuery.Skip();
			}

			// GetSubOrderString receives the whole list, so OrderString is computed only after
			// every row has been collected.
			for(nRow = 1; nRow <= aReturn.ALen(); nRow++) {
				RoomArticleOccurrence oRoomArticleOccurrence = (RoomArticleOccurrence)__Usual.ToObject(aReturn[nRow - 1]);
				oRoomArticleOccurrence.OrderString = oRoomArticleOccurrence.GetSubOrderString(string.Empty, aReturn);
			}

			// The codeblock is a less-than test on OrderString, giving ascending order.
			aReturn = VulcanRTFuncs.Functions.ASort(aReturn, __Usual._NIL, __Usual._NIL, new Codeblock((x, y) => x.IVarGet("OrderString") < y.IVarGet("OrderString")));

			oQuery.Close();
			return aReturn;
		}
		


		/// <summary>
		/// RFP type as text
		/// </summary>
		public virtual string RFPTypeText {
			get {
				return cRFPTypeText;
			}
		}

		
		/// <summary>
		/// Save changes done by tab forms
		/// </summary>
		public virtual void SetMeasurementValue(int nTypeId, __VOFloat nVal) {
			// Unknown type ids are ignored. The value goes into the cached measurement object, and
			// Save runs only if that object reports a change, so setting the current value writes
			// nothing.
			Roommeasurement pMeasurement = GetMeasurement(nTypeId);
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(pMeasurement))) {
				return;
			}

			pMeasurement.Value = nVal;
			if (pMeasurement.HasChanged) {
				pMeasurement.Save();
			}
		}



		

		/// <summary>
		/// Help functions for tabforms to be able to get and set zone information
		/// 
		/// Retrieves the possible zones in the current room
		/// Overrides this method to ensure no empty zones has been included
		/// </summary>
		public sealed override void LoadZoneInfo() {
			// Runs once per object. The room's own zone_room_map rows are editable, and for
			// rfp_type 2 and 3 the standard room's zones are appended as read-only. Each entry is
			// {zone_type, zone, editable}. lZonesLoaded is set before the query, so a failed query
			// is not retried and aZones keeps whatever it held.
			SQLQuery oQuery;

			if (!lZonesLoaded) {
				lZonesLoaded = true;
				oQuery = new Vo.Library.SQLQuery(oProject.Connection,
						" SELECT zone, zone_type,TRUE as editable FROM zone_room_map WHERE room=? " +
						" UNION ALL " +
						" SELECT zone,zone_type,FALSE as editable FROM zone_std_room_map m, room r WHERE r.id=? AND m.room=r.rfp_standard_room AND (r.rfp_type='2' OR r.rfp_type='3')",
						new __Array(nID, nID));

				if (!oQuery.Success) {
					oQuery.Close();
					return;
				}

				aZones = new Vulcan.__Array();
				while (!oQuery.EOF) {
					aZones.AAdd(	new __Array(oQuery.FieldGetByName("zone_type").FromDBToString(), 
											oQuery.FieldGetByName("zone").FromDBToString(),
											oQuery.FieldGetByName("editable").FromDBToLogic() ));
					oQuery.Skip();
				}
				oQuery.Close();
			}
		}


		public virtual double ActualSqmAsDouble {
			get {
				double nReturn;

				// Reads through ActualSqm, so the value is already rounded to two decimals.
				nReturn = (double)ActualSqm.Value;

				return nReturn;
			}
			set {
				// Assigning through ActualSqm applies its rounding and sets lHasChanged there;
				// this setter only adds the PropertyChanged event.
				if(ActualSqm != value) {
					ActualSqm = value;
					OnPropertyChanged("ActualSqmAsDouble");
				}
			}
		}


		/// <summary>
		/// Sets if read from DB flag
		/// </summary>
		public virtual bool MeasurementsRead {
			set {
				lMeasurementsRead = value;
			}
		}


		public virtual Vulcan.__VOFloat GetSqm(string cType) {
			__VOFloat sqm;
			int i;

			LoadSqms(false);

			// Names are compared after trimming both sides, so ' Office ' matches 'Office'; the
			// comparison is otherwise exact and case-sensitive. AScanExact returns a 1-based
			// position, or 0 when nothing matches.
			i = (int)aSqm.AScanExact(r => ((__Array)r)[0].AsString().AllTrim() == cType.AllTrim());
			if (i > 0) {
				// Row i - 1, column 1 is that part's sqm.
				sqm = (__VOFloat)(aSqm[i - 1, 1]);
			} else {
				// An unknown part name logs a debug line and yields 0 instead of failing.
				Functions.DebugOutput("ERROR: WRONG SQM TYPE ", cType);
				sqm = new __VOFloat(0.0, 0, 0);
			}
			return sqm;
		}


		public virtual string ArcitectNumber {
			get {
				return cArcitectNumber;
			}
			set {
				// The StrEquals guard means only real changes set lHasChanged, which Save checks
				// before writing. DrawingNumber, DrawingName and UserRoomNumber follow the same
				// pattern.
				if (!Functions.StrEquals(value, cArcitectNumber)) {
					lHasChanged = true;
					cArcitectNumber = value;
				}
			}
		}


		public override String ChangedBy {
			get {

				// Only know by looking in the log tables, so load if not done already
				if (cChangedBy.Empty()) {
					// After the first load the value stays cached; Save refreshes it by calling
					// GetLastChanged again.
					GetLastChanged();
				}

				return cChangedBy;
			}
		}


		/// <summary>
		/// Get specified measurement type
		/// </summary>
		public virtual Roommeasurement GetMeasurement(int nTypeId) {
			// The measurement list is built once and then reused. Each call scans it linearly by
			// ID, and an id not present returns null.
			if (!lMeasurementsRead) {
				lMeasurementsRead = true;
				aCachedMeasurements = Measurements;
			}
			foreach(__Usual uMeasurement in aCachedMeasurements) {
				var pMeasurement = (Roommeasurement)__Usual.ToObject(uMeasurement);
				if (pMeasurement.ID == nTypeId) {
					return pMeasurement;
				}
			}
			return null;
		}


		public virtual void CreateCopiedRFP(Vulcan.__Usual nStdRoomId) {
			Vo.Library.SQLQuery oQuery;

			// Runs create_copied_rfp with the room id as text and the standard room id, then
			// reloads so the RFP fields follow the result.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT create_copied_rfp(?, ?)",
					new __Array(nID.ToString(), nStdRoomId));
			oQuery.Close();
			Load(null);
		}


		public virtual string DrawingNumber {
			get {
				return cDrawingNumber;
			}
			set {
				if (!Functions.StrEquals(value, cDrawingNumber)) {
					lHasChanged = true;
					cDrawingNumber = value;
				}
			}
		}


		public virtual void CreateCopiedRoomSurfaceTreatment(Vulcan.__Usual nStdRoomId) {
			Vo.Library.SQLQuery oQuery;

			// Runs create_copied_room_surface_treatment for this room and the given standard room,
			// then reloads the surface treatment fields.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT create_copied_room_surface_treatment(?, ?)",
					new __Array(nID.ToString(), nStdRoomId));
			oQuery.Close();
			Load(null);
		}


		public virtual void CreateDerivedEquipment(Vulcan.__Usual nStdRoomId, Domain.EquipmentListType oListType) {
			Vo.Library.SQLQuery oQuery;

			// Passes room id, standard room id and list type id to create_dependent_equipment. The
			// reload also clears the equipment cache, so per-list data is read fresh.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT create_dependent_equipment(?, ?, ?)",
					new __Array(nID.ToString(), nStdRoomId, oListType.Id));
			oQuery.Close();
			Load(null);
		}


		[ClipperCallingConvention]
		public virtual bool DeleteImages(params Vulcan.__Usual[] p0) {
			bool lReturn;
			SQLQuery oQuery;

			// Deletes every room_image row for this room and returns whether the statement
			// succeeded. Standard room pictures live in standard_room_image and are not touched.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "DELETE FROM room_image WHERE room_id = ?", new __Array(ID), false);
			lReturn = oQuery.Success;
			oQuery.Close();

			return lReturn;
		}
		[ClipperCallingConvention]
		private void ClearEquipmentCache(params Vulcan.__Usual[] p0) {
			// New empty dictionaries make _cacheStandardRoom.Count zero, which is the condition
			// GetRoomEquipmentData tests before querying again.
			_cacheTypeText = new Dictionary<Domain.EquipmentListType, string>();
			_cacheStandardRoom = new Dictionary<Domain.EquipmentListType, int>();
			_cacheType = new Dictionary<Domain.EquipmentListType, int>();
		}


		public virtual void CreateDerivedRoomSurfaceTreatment(Vulcan.__Usual nStdRoomId) {
			Vo.Library.SQLQuery oQuery;

			// Runs create_dependent_room_surface_treatment with the room id as text and the
			// standard room id, then reloads.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT create_dependent_room_surface_treatment(?, ?)",
					new __Array(nID.ToString(), nStdRoomId));
			oQuery.Close();
			Load(null);
		}


		public virtual bool LoadFromFuncNo(string cFuncNo) {
			bool lSuccess;
			Vo.Library.SQLQuery SQLSelect;

			// Looks the room up by room_func_no within this project, joining its level to reach
			// project_id. No match or several matches return false before any field changes.
			SQLSelect = new Vo.Library.SQLQuery(oProject.Connection, "SELECT r.*, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists  FROM room r JOIN room_function_structure f ON (r.level=f.id) WHERE room_func_no=? AND f.project_id=?",
					new __Array(cFuncNo, oProject.Number));
			if (!SQLSelect.Success) {
				SQLSelect.Close();
				return false;
			}
			if (SQLSelect.RowCount != 1) {
				SQLSelect.Close();
				return false;
			}

			lSuccess = _DoLoad(SQLSelect);
			// _DoLoad does not read id, so it is copied from the row here. Clearing lHasChanged
			// makes the freshly loaded values count as saved.
			this.nID = (int)SQLSelect.FieldGetByName("id");
			this.lHasChanged = false;

			SQLSelect.Close();
			return lSuccess;
		}


		public virtual void CreateStandardEquipment(int nStdRoomId, Domain.EquipmentListType oListType) {
			Vo.Library.SQLQuery oQuery;

			// create_inherited_equipment takes the room id as text, the standard room id and the
			// list type id, in that order; the reload then resets the equipment cache.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection,
					"SELECT create_inherited_equipment(?, ?, ?)",
					new __Array(new Vulcan.__Usual[] { nID.ToString(), nStdRoomId, oListType.Id }));
			oQuery.Close();
			Load(null);
		}


		public virtual void LoadSqms(bool lForce) {
			SQLQuery oQuery;

			// Queries on the first call or when lForce is true. A failed query returns after the
			// flag is set, so aSqm keeps its previous content until a forced reload.
			if ((!lSqmLoaded) || (lForce)) {
				lSqmLoaded = true;
				oQuery = new Vo.Library.SQLQuery(oProject.Connection,
						"SELECT name, sqm FROM room_sqm WHERE room=?",
						new __Array(nID));
				if (!oQuery.Success) {
					oQuery.Close();
					return;
				}

				// A new array replaces the old one, so parts removed in the database disappear on
				// a forced reload.
				aSqm = new Vulcan.__Array();
				while (!oQuery.EOF) {
					aSqm.AAdd(new __Array(	oQuery.FieldGetByName("name").FromDBToString(),
										oQuery.FieldGetByName("sqm").FromDBToFloat()));
					oQuery.Skip();
				}
				oQuery.Close();
			}
		}


		public virtual void CreateStandardRFP(int nStdRoomId) {
			Vo.Library.SQLQuery oQuery;

			// Runs create_inherited_rfp for this room and standard room, then reloads the RFP type
			// fields.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT create_inherited_rfp(?, ?)", new __Array(new Vulcan.__Usual[] { nID.ToString(), nStdRoomId }));
			oQuery.Close();
			Load(null);
		}


		/// <summary>
		/// Loads when and by whom the room was last changed
		/// Prerequisites:
		/// None
		/// Returns:
		/// No return value. Uses the following variables:
		/// cChanged - The date and time the room was last changed (creation time if not changed after creation)
		/// cChangedBy - The user who last changed the room (creator if not changed after creation)
		/// </summary>
		[ClipperCallingConvention]
		public override void GetLastChanged(params Vulcan.__Usual[] p0) {
			SQLQuery oQuery;

			// Selects the log_room rows at the latest time for this room. If several rows share
			// that time, the first row returned supplies the values.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT username, time FROM log_room WHERE time=(SELECT MAX(time) FROM log_room WHERE room=?) AND room=?",
					new __Array(nID, nID));
			if (!oQuery.Success) {
				oQuery.Close();
				return;
			}

			if (!oQuery.EOF) {
				cChanged = ((CSQLQuery)oQuery).FieldGetDateTimeByName("time").FormatDateTimeString();
				cChangedBy = oQuery.FieldGetByName("username").FromDBToString();
			} else {
				// With no log rows, the creation time and user stand in as the last change.
				cChanged = cCreated;
				cChangedBy = cCreatedBy;
			}

			oQuery.Close();
		}


		public virtual void CreateStandardRoomSurfaceTreatment(int nStdRoomId) {
			Vo.Library.SQLQuery oQuery;

			// Runs create_inherited_room_surface_treatment for this room and standard room, then
			// reloads.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT create_inherited_room_surface_treatment(?, ?)", new __Array(new Vulcan.__Usual[] { nID.ToString(), nStdRoomId }));
			oQuery.Close();
			Load(null);
		}


		public virtual bool CreateUniqueEquipment(Domain.EquipmentListType oListType) {
			Vo.Library.SQLQuery oQuery;
			Room oRetVar = this;

			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT create_unique_equipment(?, ?)", new __Array(new Vulcan.__Usual[] { nID.ToString(), oListType.Id }));
			// On success Load reloads the fields and clears the equipment cache. On failure only
			// the cache is cleared, so the next lookup reads room_equipment_type again.
			if (oQuery.Success) {
				Load(null);
				oQuery.Close();
				return true;
			} else {
				oQuery.Close();
				oRetVar.ClearEquipmentCache();
				return false;
			}
		}

		/// <summary>
		/// Returns -1 for an empty list type or one missing from the cache. Otherwise it returns
		/// that list's type value, which is 0 for a project list the room has no row for.
		/// HasEquipmentList counts only values above 0, so both -1 and 0 mean no list.
		/// </summary>
		public override int EquipmentTypeFor(Domain.EquipmentListType oListType) {
			Room oRetVar = this;
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oListType))) {
				return -1;
			} else {
				oRetVar.GetRoomEquipmentData();
				if (!_cacheType.ContainsKey(oListType)) {
					return -1;
				}
				return _cacheType[oListType];
			}
		}


		[ClipperCallingConvention]
		public virtual void CreateUniqueRFP(params Vulcan.__Usual[] p0) {
			Vo.Library.SQLQuery oQuery;

			// create_unique_rfp takes only the room id as text, with no standard room; the reload
			// picks up the new RFP type.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT create_unique_rfp(?)",
					new __Array(nID.ToString()));
			oQuery.Close();
			Load(null);
		}


		[ClipperCallingConvention]
		public override FileRecord NewFile(params Vulcan.__Usual[] p0) {
			FileRecord oReturn;
			RoomFile oNewRoomFile;
			FileServiceManager oFileServiceManager = oProject.FileServiceManager;

			// Id 0 marks a RoomFile with no stored row yet. It is wired to the project's file
			// service, and nothing is written here.
			oNewRoomFile = new RoomFile(0, this, oProject);
			oNewRoomFile.FileServiceManager = oFileServiceManager;
			oReturn = oNewRoomFile;

			return oReturn;
		}


		[ClipperCallingConvention]
		public virtual bool DeleteRFP(params Vulcan.__Usual[] p0) {
			bool lReturn;
			SQLQuery oQuery;

			// A RoomRights value above 2 shows an error box and returns false with no database
			// call. Otherwise delete_rfp runs and the room reloads whatever the result, so
			// nRFPType follows the database.
			if ((int)this.oProject.User.RoomRights > 2) {
				((Vulcan.VO.TextBox)new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL, global::Languages.Language.GetLang("LANG_NO_RFP_RIGHTS_ADMIN"))).Show();
				return false;
			}
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT delete_rfp(?)", new __Array(ID), false);
			lReturn = oQuery.Success;
			oQuery.Close();
			Load(null);

			return lReturn;
		}


		public virtual string Label {
			get {
				string Label = "";
				// Joins the function number and FullName: '1.02' with 'Office, north' gives '1.02
				// - Office, north'.
				Label = RoomFunctionNumber + " - " + FullName;
				return Label;
			}
		}


		[ClipperCallingConvention]
		public virtual void CreateUniqueRoomSurfaceTreatment(params Vulcan.__Usual[] p0) {
			Vo.Library.SQLQuery oQuery;

			// create_unique_room_surface_treatment takes only the room id as text, followed by a
			// reload.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT create_unique_room_surface_treatment(?)",
					new __Array(nID.ToString()));
			oQuery.Close();
			Load(null);
		}


		public virtual bool DeleteEquipment(Domain.EquipmentListType oListType) {
			bool lReturn;
			SQLQuery oQuery;
			// Same rights check as DeleteRFP but on EquipmentRights. After the call, the reload
			// also clears the equipment cache so per-list data is re-read.
			if ((int)this.oProject.User.EquipmentRights > 2) {
				((Vulcan.VO.TextBox)new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL,
						global::Languages.Language.GetLang("LANG_NO_EQUIPMENT_RIGHTS_ADMIN"))).Show();
				return false;
			}
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT delete_equipment(?, ?)", new __Array(ID, oListType.Id), false);
			lReturn = oQuery.Success;
			oQuery.Close();
			Load(null);

			return lReturn;
		}


		[ClipperCallingConvention]
		public virtual bool DeleteRoomSurfaceTreatment(params Vulcan.__Usual[] p0) {
			bool lReturn;
			SQLQuery oQuery;

			// Same rights check on RoomSurfaceTreatmentRights; delete_room_surface_treatment runs
			// and the room reloads either way.
			if ((int)this.oProject.User.RoomSurfaceTreatmentRights > 2) {
				((Vulcan.VO.TextBox)new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL,
						global::Languages.Language.GetLang("LANG_NO_RST_RIGHTS_ADMIN"))).Show();
				return false;
			}
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT delete_room_surface_treatment(?)", new __Array(ID), false);
			lReturn = oQuery.Success;
			oQuery.Close();
			Load(null);

			return lReturn;
		}


		public virtual bool HasAnyEquipmentLists {
			get {
				return lHasAnyEquipmentList;
			}
		}


		public virtual string Description {
			get {
				return cDescription;
			}
			set {
				// FullName includes the description, so its change event is raised too. This
				// setter raises events but does not set lHasChanged.
				if (!Functions.StrEquals(value, cDescription)) {
					cDescription = value;

					OnPropertyChanged("Description");
					OnPropertyChanged("FullName");
				}
			}
		}

		public virtual int EquipmentStandardRoomFor(Domain.EquipmentListType oListType) {
			Room oRetVar = this;
			// Returns the cached standard room id for the list, or 0 when the room has no row for
			// it. There is no key check here, so oListType must be one of the project's
			// EquipmentListTypes, which GetRoomEquipmentData seeds as keys.
			oRetVar.GetRoomEquipmentData();
			return _cacheStandardRoom[oListType];
		}


		public virtual string DrawingName {
			get {
				return cDrawingName;
			}
			set {
				if (!Functions.StrEquals(value, cDrawingName)) {
					lHasChanged = true;
					cDrawingName = value;
				}
			}
		}
		[ClipperCallingConvention]
		private void GetRoomEquipmentData(params Vulcan.__Usual[] p0) {
			// Runs only while _cacheStandardRoom is empty. Every project list type is first seeded
			// with 0, 0 and '' so lookups for lists the room lacks still find a key. Rows from
			// room_equipment_type then overwrite their list's entries. Rows whose list type id the
			// project does not know are skipped.
			if (_cacheStandardRoom.Count == 0) {
				SQLQuery oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT *, room_equipment_type(room_id, equipment_list_type_id) as type_text FROM room_equipment_type WHERE room_id = ?", new __Array(ID), false);
				foreach (Domain.EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes) {
					_cacheStandardRoom[oListType] = 0;
					_cacheType[oListType] = 0;
					_cacheTypeText[oListType] = string.Empty;
				}
				if (oQuery.Success) {
					lHasAnyEquipmentList = (oQuery.RowCount > 0);
					while (!oQuery.EOF) {
						EquipmentListType oListType = oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id"));
						if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oListType))) {
							_cacheStandardRoom[oListType] = oQuery.FieldGetIntByName("standard_room_id");
							_cacheType[oListType] = oQuery.FieldGetIntByName("type");
							_cacheTypeText[oListType] = oQuery.FieldGetStringByName("type_text");
						}
						oQuery.Skip();
					}
				}
				oQuery.Close();
			}
		}

		public override string EquipmentTypeTextFor(Domain.EquipmentListType oListType) {
			Room oRetVar = this;
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oListType))) {
				return "";
			} else {
				oRetVar.GetRoomEquipmentData();
				// All three dictionaries share keys, so checking _cacheType is enough before
				// reading _cacheTypeText; an empty or unknown list type gives ''.
				if (!_cacheType.ContainsKey(oListType)) {
					return "";
				}
				return _cacheTypeText[oListType];
			}
		}


		/// <summary>
		/// The wizard needs a 4-digit +NO+NAME, so return the correct ordering (with name)
		/// </summary>
		public virtual string FullName {
			get {
				string cReturn;
				// The description follows a comma only when it is non-empty: 'Office' with ''
				// gives 'Office', and with 'north' gives 'Office, north'.
				cReturn = cName + ((VulcanRTFuncs.Functions.Empty(cDescription))?"":", " + cDescription);

				return cReturn;
			}
		}


		public virtual int RoomSurfaceTreatmentStandardRoom {
			get {
				return nRoomSurfaceTreatmentStandardRoom;
			}
		}

		public override string Name {
			get {
				return cName;
			}
			set {
				// FullName is derived from cName, so its change event is raised too. Like
				// Description, this setter does not set lHasChanged.
				if (!(Functions.StrEquals(cName, value))) {
					cName = value;

					OnPropertyChanged("Name");
					OnPropertyChanged("FullName");
				}
			}
		}

		public override void GetLastChangedEquipment(Domain.EquipmentListType oListType) {
			Vo.Library.SQLQuery oQuery;

			// The inner query reads the room's row for the list plus the newest
			// article_room_quantity_version entry for the same room and list. COALESCE falls back
			// to the creation time and user when no version exists. Room id and list id are passed
			// three times, one pair per subquery, in placeholder order.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT created, COALESCE(modified, created) as modified, created_by, COALESCE(modified_by, created_by) as modified_by FROM (SELECT created, created_by, (select version_start FROM article_room_quantity_version where room_id=? AND equipment_list_type_id=? ORDER BY version_start DESC LIMIT 1) as modified, (select username FROM article_room_quantity_version where room_id=? AND equipment_list_type_id=? ORDER BY version_start DESC LIMIT 1) as modified_by FROM room_equipment_type where room_id=? and equipment_list_type_id=?) as foo",
					 new __Array(nID, oListType.Id, nID, oListType.Id, nID, oListType.Id));
			if (!oQuery.Success) {
				oQuery.Close();
				return;
			}

			// No row means the room has no such list, and the four fields keep their previous
			// values.
			if (oQuery.RowCount != 0) {
				cEquipmentCreated = ( (CSQLQuery)oQuery).FieldGetDateTimeByName("created").FormatDateTimeString();
				cEquipmentCreatedBy = oQuery.FieldGetByName("created_by").FromDBToString();
				cEquipmentChanged = ((CSQLQuery)oQuery).FieldGetDateTimeByName("modified").FormatDateTimeString();
				cEquipmentChangedBy = oQuery.FieldGetByName("modified_by").FromDBToString();
			}

			oQuery.Close();
			return;
		}


		[ClipperCallingConvention]
		public override void GetLastChangedRFP(params Vulcan.__Usual[] p0) {
			Vo.Library.SQLQuery oQuery;

			// Same scheme as GetLastChanged, but read from get_rfp_room_log with the id as text.
			// An empty log falls back to the RFP creation time and user.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection,
					"SELECT username, time FROM get_rfp_room_log(?) WHERE time=(SELECT MAX(time) FROM get_rfp_room_log(?))",
					new __Array(ID.ToString(), ID.ToString()));
			if (!oQuery.Success) {
				oQuery.Close();
				return;
			}
			if (!oQuery.EOF) {
				cRFPChanged = ( (CSQLQuery)oQuery).FieldGetDateTimeByName("time").FormatDateTimeString();
				cRFPChangedBy = oQuery.FieldGetByName("username").FromDBToString();
			} else {
				cRFPChanged = cRFPCreated;
				cRFPChangedBy = cRFPCreatedBy;
			}
			oQuery.Close();
		}


		/// <summary>
		/// Retrieves the status for the requested zone
		/// </summary>
		public virtual bool GetZoneEditableStatus(string cType) {
			int i;

			// Zone types that are not present count as editable. Otherwise it returns the stored
			// flag, which is false for zones taken from the standard room.
			LoadZoneInfo();

			i = (int)aZones.AScanExact(r => ((__Array)r)[0] == cType);
			if (i > 0) {
				return (bool)aZones[i - 1, 2];
			} else {
				return true;
			}
		}


		[ClipperCallingConvention]
		public override void GetLastChangedRoomSurfaceTreatment(params Vulcan.__Usual[] p0) {
			Vo.Library.SQLQuery oQuery;

			// Same scheme for the surface treatment log. This method tests RowCount instead of
			// EOF; an empty log likewise falls back to the creation values.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection,
					"SELECT username, time FROM get_room_surface_treatment_room_log(?) WHERE time=(SELECT MAX(time) FROM get_room_surface_treatment_room_log(?))",
					new __Array(ID.ToString(), ID.ToString()));
			if (!oQuery.Success) {
				oQuery.Close();
				return;
			}
			if (oQuery.RowCount > 0) {
				cRoomSurfaceTreatmentChanged = ( (CSQLQuery)oQuery).FieldGetDateTimeByName("time").FormatDateTimeString();
				cRoomSurfaceTreatmentChangedBy = oQuery.FieldGetByName("username").FromDBToString();
			} else {
				cRoomSurfaceTreatmentChanged = cRoomSurfaceTreatmentCreated;
				cRoomSurfaceTreatmentChangedBy = cRoomSurfaceTreatmentCreatedBy;
			}
			oQuery.Close();
		}


		[ClipperCallingConvention(new string[] { "cType" })]
		public virtual string GetLevelsAboveRoom(params Vulcan.__Usual[] _p) {
			// CType = Level Name
			__Usual cType = (_p != null && _p.Length > 0) ? _p[0] : Vulcan.__Usual._NIL;
			string cReturn;
			SQLQuery oQuery;
			
			// Load only once
			if (VulcanRTFuncs.Functions.Empty(aLevelsAboveRoom)) {
				oQuery = new SQLQuery(oProject.Connection, "SELECT a.name as name, b.no as no, b.name as value FROM room_function_structure_name a, room_function_structure b WHERE a.project_id = b.project_id AND room_level_depth(b.id) = a.no AND levels_above_room(?, b.id)", new __Array(nID), false);
				
				if (!oQuery.Success) {
					oQuery.Close();
					return "";
				}
			
				aLevelsAboveRoom = new __Array();
				while (!oQuery.EOF) {
					// Each entry pairs the level's name with 'no - name' of the node above the
					// room, for example {'Building', 'B1 - Main'}.
					aLevelsAboveRoom.AAdd(new __Array(oQuery.FieldGetByName("name").FromDBToString(), oQuery.FieldGetByName("no").FromDBToString() + " - " + oQuery.FieldGetByName("value").FromDBToString()));
					oQuery.Skip();
				}
				oQuery.Close();
			} 

			// An unknown or empty cType finds no entry and returns ''.
			int i = (int)aLevelsAboveRoom.AScanExact(r => ((__Array)r)[0] == cType);
			if (i > 0) {
				cReturn = aLevelsAboveRoom[i - 1, 1].AsString();
			}
			else {
				cReturn = "";
			}
			
			return cReturn;
		}


		public virtual __VOFloat GetMeasurementValue(int nTypeId) {
			__VOFloat nReturn;
			Roommeasurement pMeasurement = GetMeasurement(nTypeId);
			// An unknown type id yields 0.0 rather than null, so callers can use the result
			// directly.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(pMeasurement))) {
				nReturn = new __VOFloat(0.0);
			} else {
				nReturn = pMeasurement.Value;
			}
			return nReturn;
		}

		/// <summary>
		/// Get a list of equipmentlists with content
		/// </summary>
		/// <returns>A list of equipmentlist types containing content.</returns>
		[ClipperCallingConvention]
		public virtual System.Collections.Generic.List<Domain.EquipmentListType> GetEquipmentLists(params Vulcan.__Usual[] p0) {
			System.Collections.Generic.List<Domain.EquipmentListType> oReturn;
			System.Collections.Generic.List<Domain.EquipmentListType> oList = new System.Collections.Generic.List<Domain.EquipmentListType>();
			// Keeps the project's list-type order and includes a type only when EquipmentTypeFor
			// returns a value above 0. The first check fills the equipment cache, and the rest
			// read from it.
			foreach(Domain.EquipmentListType equipmentList in oProject.RoomPreferencesManager.EquipmentListTypes) {
				if (HasEquipmentList(equipmentList)) {
					oList.Add(equipmentList);
				}
			}
			oReturn = oList;
			return oReturn;
		}

		/// <summary>
		/// Check if this room has an equipmentlist of this type
		/// </summary>
		/// <param name="equipmentList">the equipmentlist type</param>
		/// <returns>true if the equipmentlist is present</returns>
		public virtual bool HasEquipmentList(Domain.EquipmentListType equipmentList) {
			return EquipmentTypeFor(equipmentList) > 0;
		}


		/// <summary>
		/// Return info about the pictures for the ownerobject
		/// </summary>
		public override __Array Images {
			get {
				__Array aReturn;
				SQLQuery oQuery;
				__Array aImages = new __Array();
				__Array aParams = new __Array();

				string cTime = "";
				string cSql = "";
				DBItemPicture pRoomPicture;
				
				// The room's own pictures have std_image FALSE. For RFP types 2 and 3, the
				// standard room's pictures are added with TRUE. Sorting std_image DESC puts the
				// standard room's pictures first, then orders by position and time. A failed query
				// returns null.
				cSql = "SELECT id, room_id, time, username, last_name ||', '||first_name AS full_name, note, position, FALSE as std_image FROM room_image LEFT JOIN users USING (username) WHERE room_id=?";
				aParams.AAdd(nID);

				if(nRFPType == 2 || nRFPType == 3) {
					cSql += " UNION ALL SELECT id, room_id, time, username, last_name ||', '||first_name AS full_name, note, position, TRUE as std_image FROM standard_room_image LEFT JOIN users USING (username) WHERE room_id=?";
					aParams.AAdd(RFPStandardRoom);
				}
				cSql += " ORDER BY std_image DESC, position, time";

				oQuery = new Vo.Library.SQLQuery(oProject.Connection, cSql, aParams, false);
				if (!oQuery.Success) {
					oQuery.Close();
					return null;
				}

				while (!oQuery.EOF) {
					// Rows for this room become editable RoomPicture objects. The others become
					// read-only StandardRoomPicture objects whose author text gets a
					// from-standard-room note.
					if (oQuery.FieldGetByName("room_id") == nID) {
						cTime = ((CSQLQuery)oQuery).FieldGetDateTimeByName("time").FormatDateTimeString();
						pRoomPicture = new RoomPicture(oProject, 
							  oQuery.FieldGetIntByName("id"), 
							  cTime,	// Changed
							  oQuery.FieldGetStringByName("full_name"), 
							  oQuery.FieldGetStringByName("note"),
							  oQuery.FieldGetIntByName("position"));  
						pRoomPicture.Editable = true;   
					} else {
						cTime = ((CSQLQuery)oQuery).FieldGetDateTimeByName("time").FormatDateTimeString();
						pRoomPicture = new StandardRoomPicture(oProject, 
								  oQuery.FieldGetIntByName("id"), 
								  cTime,
								  oQuery.FieldGetStringByName("full_name") + " (" + global::Languages.Language.GetLang("LANG_FROM_STD_ROM") + ")", 
								  oQuery.FieldGetStringByName("note"),
								  oQuery.FieldGetIntByName("position"));  
						pRoomPicture.Editable = false;   
					}
					aImages.AAdd(__Usual.op_Implicit(pRoomPicture));
					oQuery.Skip();
				}
				oQuery.Close();
				aReturn = aImages;
				return aReturn;
			}
		}

		/// <summary>
		/// Sets defaults and fresh caches, then loads only when lLoad is true. An empty oQuery with
		/// lLoad makes Load run its own query by id. cZoneTable must be set here because SetZone
		/// builds its SQL from it.
		/// </summary>
		public Room(int nId, Project oProject, Vo.Library.SQLQuery oQuery, bool lLoad)
					: base(nId, oProject) {
			cDrawingName = "";
			cDrawingNumber = "";
			cArcitectNumber = "";
			cRFPTypeText = "";
			cUserRoomNumber = "";
			cDescription = "";
			cRoomSurfaceTreatmentTypeText = "";
			cProjectNo = "";
			cProjectName = "";

			lSqmLoaded = false;
			lMeasurementsRead = false;
			lMarked = false;

			_cacheStandardRoom = new Dictionary<Domain.EquipmentListType, int>();
			_cacheType = new Dictionary<Domain.EquipmentListType, int>();
			_cacheTypeText = new Dictionary<Domain.EquipmentListType, string>();

			cZoneTable = "zone_room_map";
			cRoomDescriptionTable = "room_description";

			if(lLoad) {
				Load(oQuery);
			}
		}

		public virtual bool IsMarked {
			get {
				return lMarked;
			}
		}
		/// <summary>
		/// Always loads by id from the database; Create relies on this to read back the row it has
		/// just inserted.
		/// </summary>
		public Room(int nId, Project oProject)
					 : base(nId, oProject) 
		{
			cDrawingName = "";
			cDrawingNumber = "";
			cArcitectNumber = "";
			cRFPTypeText = "";
			cUserRoomNumber = "";
			cDescription = "";
			cRoomSurfaceTreatmentTypeText = "";
			cProjectNo = "";
			cProjectName = "";

			lSqmLoaded = false;
			lMeasurementsRead = false;
			lMarked = false;

			_cacheStandardRoom = new Dictionary<Domain.EquipmentListType, int>();
			_cacheType = new Dictionary<Domain.EquipmentListType, int>();
			_cacheTypeText = new Dictionary<Domain.EquipmentListType, string>();

			cZoneTable = "zone_room_map";
			cRoomDescriptionTable = "room_description";

			this.Load(null);
		}


		/// <summary>
		/// Retrieve level number
		/// </summary>
		public virtual int Level {
			get {
				return nLevel;
			}
		}


		public virtual string LevelsAboveRoomText  {
			get {
				string cReturn; 
				cReturn = "";

				// Called with '' only to make sure the cache is loaded; its return value is not
				// used.
				GetLevelsAboveRoom("");

				// With cached entries A, B and C, the loop yields 'C: … / B: … / A: …'; ' / ' goes
				// only between entries.
				int index = (int)aLevelsAboveRoom.ALen();

				// We read them backwards so that the default level (building, site) is last in the list
				for (; index >= 1; index--) {
					if (!VulcanRTFuncs.Functions.Empty(cReturn)) {
						cReturn += " / ";
					}

					cReturn += aLevelsAboveRoom[index - 1, 0] + ": " + aLevelsAboveRoom[index - 1, 1];
				}

				return cReturn;
			}
		}

		/// <summary>
		/// With no cursor passed, Load runs its own SELECT by id, requires exactly one row and
		/// closes it afterwards. A passed-in cursor is read at its current row and left open for
		/// its owner. The equipment cache is then cleared; the sqm, zone, level and measurement
		/// caches stay as they are.
		/// </summary>
		public override bool Load(SQLQuery oQueryIn) {
			Room oRetVar = this;
			bool lMakeNewQuery = true;
			SQLQuery oQuery;

			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQueryIn))) {
				oQuery = new SQLQuery(oProject.Connection, "SELECT r.*, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists  FROM room r WHERE r.id=?",
						new __Array(nID));
				if ((!oQuery.Success) || (oQuery.RowCount != 1)) {
					oQuery.Close();
					return false;
				}
			} else {
				oQuery = oQueryIn;
				lMakeNewQuery = false;
			}

			bool lDidLoad = _DoLoad(oQuery);
			
			if (lMakeNewQuery) {
				oQuery.Close();
			}

			oRetVar.ClearEquipmentCache();

			return lDidLoad;
		}


		#region Measurements

		/// <summary>
		/// Builds a new list on every call: programmed sqm, one entry per room_sqm part, actual
		/// sqm, height, circumference, then the project's own measurement types. When parts exist,
		/// the programmed entry is labelled as a total and made read-only; SetSqm sets it to the
		/// parts' sum.
		/// </summary>
		public virtual __Array Measurements {
			get {
				var aReturn = new __Array();
				SQLQuery oQuery;

				LoadSqms(false);

				Roommeasurement measurement;
				uint i, j = aSqm.ALen();

				if (j != 0) {
					measurement = new RoommeasurementProgrammedSqm(Language.GetLang("LANG_TOTAL_PROG_SQM_LONG") + ":", this);
					measurement.Editable = false;
				} else {
					measurement = new RoommeasurementProgrammedSqm(Language.GetLang("LANG_PROG_SQM_LONG") + ":", this);
				}

				aReturn.AAdd(__Usual.op_Implicit(measurement));

				for (i = 1; i <= j; i++) {
					measurement = new RoommeasurementSqm(aSqm[(int)i - 1, 0], this);
					aReturn.AAdd(__Usual.op_Implicit(measurement)); 
				}

				aReturn.AAdd(__Usual.op_Implicit(new RoommeasurementActualSqm(this)));
				aReturn.AAdd(__Usual.op_Implicit(new RoommeasurementHeight(this)));
				aReturn.AAdd(__Usual.op_Implicit(new RoommeasurementCircumference(this)));

				// Custom types are read only when the project defines any. The LEFT JOIN returns
				// every type even when the room has no stored value for it.
				if( oProject.RoomPreferencesManager.RoomMeasurementTypes.ALen() != 0){
					oQuery = new SQLQuery(oProject.Connection, "SELECT id, value, name FROM room_measurement_type t LEFT JOIN room_measurement m ON (t.id=m.type AND room_id=?) ORDER BY position,name", new __Array(nID), false);
					if (oQuery.Success) {
						while (!oQuery.EOF) {
							aReturn.AAdd(__Usual.op_Implicit(new Roommeasurement(oQuery.FieldGetByName("id").FromDBToInt(), oQuery.FieldGetByName("name").FromDBToString(), oQuery.FieldGetByName("value").FromDBToFloat(), this)));
							oQuery.Skip();
						}
					}
					oQuery.Close();
				}
				return aReturn;
			}
		}

		#endregion


		public override DBItemPicture NewImageObject {
			get {
				return new RoomPicture(this.oProject, 0, "", "", "", 0);
			}
		}


		public virtual DBItemPicture NewImageObjectInFront {
			get {
				// Returns an unsaved picture at position 1. Every existing room_image position is
				// shifted up by one at once, so the database change is made here, independent of
				// the new picture being saved.
				DBItemPicture pRoomPicture = this.NewImageObject;

				pRoomPicture.Position = 1;

				SQLQuery oQuery = new SQLQuery(oProject.Connection, "UPDATE room_image SET position = position + 1 WHERE room_id=?", new __Array(ID), false);
				oQuery.Close();
				return pRoomPicture;
			}
		}


		public override Vulcan.__Array Occurrences {
			get {
				Vulcan.__Array oReturn;

				// All lists, including sub-articles, with no extra query parts.
				oReturn = GetArticleOccurrences(true, null, null);
				return oReturn;
			}
		}


		public Vulcan.__Array GetOccurrences(FieldQueryParts oQueryParts, Domain.EquipmentListType oListType) {
			Vulcan.__Array oReturn;

			oReturn = GetArticleOccurrences(false, oQueryParts, oListType);
			return oReturn;
		}


		public Vulcan.__Array GetOccurrencesWithSubArticles(FieldQueryParts oQueryParts, Domain.EquipmentListType oListType) {
			Vulcan.__Array oReturn;

			oReturn = GetArticleOccurrences(true, oQueryParts, oListType);
			return oReturn;
		}

		public virtual System.Collections.Generic.IList<RoomArticleOccurrence> GetOccurrencesWithSubArticles2(Domain.EquipmentListType oListType) {
			System.Collections.Generic.IList<RoomArticleOccurrence> oReturn;

			// Converts the VO array to a typed list of RoomArticleOccurrence; every element is of
			// that type because GetArticleOccurrences only adds such objects.
			var eo = (object[])GetArticleOccurrences(true, null, oListType).ToDotNetArray();
			oReturn = Infrastructure.Utils.ObjectArrayToList<RoomArticleOccurrence>(eo);
			return oReturn;
		}


		public virtual string ProjectName {
			get {
				return cProjectName;
			}
			set {
				cProjectName = value;
			}
		}


		public virtual string ProjectNo {
			get {
				return cProjectNo;
			}
			set {
				cProjectNo = value;
			}
		}


		[ClipperCallingConvention]
		public virtual Vulcan.__Array PurhcaseSummaryOccurrence(params Vulcan.__Usual[] p0) {
			Vulcan.__Array aReturn;
			Vo.Library.SQLQuery oQuery;
			Vulcan.__Array aRowColl = new Vulcan.__Array();
			PurchaseSummaryOccurrence oRow;

			var cString = "";

			// Reads purchase_occurrence in 'room-with-moved' mode for this room and project. It
			// adds article and supplier names and the function numbers of the planned,
			// was-planned, agreement, ordered and addition-order rooms.
			cString = "SELECT occurrence_id, pa.article_func_no, pa.name AS planned_article_name, ta.name AS purchase_article_name, oa.article_no AS supplier_article_no, oa.article_name AS supplier_article_name, oa.supplier_id AS supplier_id, s1.name as supplier_name, po.*, pr.room_func_no as pr_room_func_no, wr.room_func_no as wr_room_func_no, ar.room_func_no as ar_room_func_no, odr.room_func_no AS ordered_room_func_no, aor.room_func_no as aor_room_func_no FROM purchase_occurrence('room-with-moved',?,?) po LEFT JOIN article pa ON (po.article_id=pa.article_id) LEFT JOIN tender_article ta ON (ta.tender_id=po.tender_id AND ta.article_id=po.article_id) LEFT JOIN offered_article_limited oa ON (po.offered_article_id=oa.offered_article_id) LEFT JOIN supplier s1 ON (s1.supplier_id=oa.supplier_id) LEFT JOIN room pr ON (pr.id=po.planned_room) LEFT JOIN room wr ON (wr.id=po.was_planned_room) LEFT JOIN room ar ON (ar.id=po.agreement_room) LEFT JOIN room odr ON (odr.id=po.ordered_room) LEFT JOIN room aor ON (aor.id=po.addition_order_room) ORDER BY pa.article_func_no";


			// Rows are loaded only when the query succeeds; a failure returns an empty array.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, cString, new __Array(nID, oProject.Number), false);
			if (oQuery.Success) {
				while (!oQuery.EOF) {
					oRow = new PurchaseSummaryOccurrence(null, this, oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id")), oProject);
					oRow.Load(oQuery);

					aRowColl.AAdd(__Usual.op_Implicit(oRow));
					oQuery.Skip();
				}
			}
			oQuery.Close();
			aReturn = aRowColl;
			return aReturn;
		}


		[ClipperCallingConvention]
		public virtual void Unmark(params Vulcan.__Usual[] p0) {
			Vo.Library.SQLQuery oQuery;

			// Restores a room flagged by Mark; lMarked is cleared only when the update succeeds.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE room SET deleted=FALSE WHERE id=?", new __Array(nID.ToString()));

			if(oQuery.Success) {
				lMarked = false;
			}

			oQuery.Close();
		}


		public virtual int RFPStandardRoom {
			get {
				return nRFPStandardRoom;
			}
		}


		public override int RFPType {
			set {
				Vo.Library.SQLQuery oQuery;

				// Only a switch from 2 to 3 or from 3 to 2 is applied; any other pair returns with
				// nothing changed. Going from 3 to 2 first deletes the room's rfp_data_room rows.
				// Clearing cRFPTypeText leaves the text empty until the next load.
				if ( (nRFPType == 2) && (value == 3) ) {
				
				} else if ( (nRFPType == 3) && (value == 2) ) {
					oQuery = new Vo.Library.SQLQuery(oProject.Connection,
							"DELETE FROM rfp_data_room WHERE room=?",
							new __Array(nID), false);
					oQuery.Close();
				
				} else {
					return;
				}

				oQuery = new Vo.Library.SQLQuery(oProject.Connection,
						"UPDATE room SET rfp_type=? WHERE id=?",
						new __Array(value.ToString(), nID), false);
				oQuery.Close();
				nRFPType = value;
				cRFPTypeText = "";
			}
		}


		public override int RoomSurfaceTreatmentType {
			set {
				Vo.Library.SQLQuery oQuery;

				// Same rule as RFPType: only 2 to 3 or 3 to 2 is applied, and 3 to 2 first deletes
				// room_surface_treatment_data_room rows. Clearing the text makes
				// RoomSurfaceTreatmentTypeText query it again.
				if ((nRoomSurfaceTreatmentType == 2) && (value == 3)) {

				} else if ((nRoomSurfaceTreatmentType == 3) && (value == 2)) {
					oQuery = new Vo.Library.SQLQuery(oProject.Connection, "DELETE FROM room_surface_treatment_data_room WHERE room=?", new __Array(nID), false);
					oQuery.Close();
				} else {
					return;
				}

				oQuery = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE room SET room_surface_treatment_type=? WHERE id=?", new __Array(value.ToString(), nID), false);
				oQuery.Close();
				nRoomSurfaceTreatmentType = value;
				cRoomSurfaceTreatmentTypeText = "";
			}
		}


		public virtual string RoomSurfaceTreatmentTypeTextShort {
			get {
				string cReturn;

				// Maps codes to language texts: 0 not created, 1 and 4 unique, 2 from standard, 3
				// derived, anything else ''. RFPTypeTextShort uses the same mapping.
				if (nRoomSurfaceTreatmentType == 0) {
					cReturn = Language.GetLang("LANG_STATUS_NOT_CREATED");
				} else if ((nRoomSurfaceTreatmentType == 1) || (nRoomSurfaceTreatmentType == 4)) {
					cReturn = Language.GetLang("LANG_STATUS_UNIQUE");
				} else if (nRoomSurfaceTreatmentType == 2) {
					cReturn = Language.GetLang("LANG_STATUS_FROM_STANDARD");
				} else if (nRoomSurfaceTreatmentType == 3) {
					cReturn = Language.GetLang("LANG_DERIVED");
				} else {
					cReturn = "";
				}
				return cReturn;
			}
		}


		public virtual string RFPTypeTextShort {
			get {
				string cReturn;

				if (nRFPType == 0) {
					cReturn = Language.GetLang("LANG_STATUS_NOT_CREATED");
				} else if ((nRFPType == 1) || (nRFPType == 4)) {
					cReturn = Language.GetLang("LANG_STATUS_UNIQUE");
				} else if (nRFPType == 2) {
					cReturn = Language.GetLang("LANG_STATUS_FROM_STANDARD");
				} else if (nRFPType == 3) {
					cReturn = Language.GetLang("LANG_DERIVED");
				} else {
					cReturn = "";
				}
				return cReturn;
			}
		}


		public virtual string RoomSurfaceTreatmentTypeText {
			get {
				string cReturn;
				SQLQuery oQuery;

				// The text is empty after the type setter runs, so the next read asks
				// room_surface_treatment_type again. A failed query returns '' and keeps the field
				// empty for a later retry.
				if (VulcanRTFuncs.Functions.Empty(cRoomSurfaceTreatmentTypeText)) {
					oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "select room_surface_treatment_type(?)", new __Array(nID.ToString()));
					if (!oQuery.Success) {
						oQuery.Close();
						return "";
					}
					cRoomSurfaceTreatmentTypeText = (string)oQuery.FieldGet(1);
					oQuery.Close();
				}
				cReturn = cRoomSurfaceTreatmentTypeText;
				return cReturn;
			}
		}


		public override bool Save() {
			bool lReturn;
			Vo.Library.SQLQuery oQuery;

			// Unchanged rooms report success without a query.
			if (!lHasChanged) {
				return true;
			}

			// The second array has one flag per parameter in the same order, true at each text
			// column and false at each number and the id. Both arrays must stay aligned when a
			// column is added.
			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection,
					"UPDATE ROOM SET name=?, drawing_no=?, drawing_name=?, arcitect_no=?, user_room_no=?, programmed_sqm=?, actual_sqm=?, description=?, room_note=?, treatment_circumference=?, treatment_height=? WHERE id=?",
					new __Array(cName, cDrawingNumber, cDrawingName, cArcitectNumber, cUserRoomNumber, nProgrammedSqm, nActualSqm, cDescription, cNote, nTreatmentCircumference, nTreatmentHeight, nID),
					new __Array(true, true, true, true, true, false, false, true, true, false, false, false));

			// Refreshes cChanged and cChangedBy before the result is read. lHasChanged is cleared
			// even when the update failed.
			GetLastChanged();

			lReturn = oQuery.Success;
			oQuery.Close();
			lHasChanged = false;
			return lReturn;
		}


		public virtual bool SetSqm(string cType, __VOFloat nVal) {
			__VOFloat sqm;
			SQLQuery oQuery;
			uint i;

			// LoadSqms is not called here, so aSqm must already be loaded, as GetSqm and
			// Measurements do. A part name not found logs a debug line and returns false.
			i = aSqm.AScanExact(r => ((__Array)r)[0].AsString().AllTrim() == cType.AllTrim());
			if (i < 1) {
				Functions.DebugOutput("ERROR: WRONG SQM TYPE ", cType);
				return false;
			} else {
				// The cached value is replaced before the UPDATE. A failed update returns false
				// with the cache already holding nVal.
				if (aSqm[(int)i - 1, 1] != nVal) {
					aSqm[(int)i - 1, 1] = nVal;
					oQuery = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE room_sqm SET sqm=? WHERE room=? AND name=?",
							new __Array(nVal, nID, cType), false);
					if (!oQuery.Success) {
						oQuery.Close();
						return false;
					}
					oQuery.Close();
				}
				// update programmed sqm
				sqm = 0;
				// Sums every part into ProgrammedSqm: parts 10, 5.5 and 4.5 give 20. That setter
				// also moves the parent level's total by the difference.
				aSqm.AEval(r => sqm = (__VOFloat)(sqm + ((__Array)r)[1]));
				ProgrammedSqm = sqm;
				return true;
			}
		}


		/// <summary>
		/// Save changes done by tab forms
		/// 
		/// Description:
		/// Sets a zone to the given value. Will update or insert into the DB what is needed. If the zone type
		/// has been emptied it will delete the entry. If the zone type did not exist it will be added.
		/// 
		/// Prerequisites:
		/// cZoneTable has been set to the right zone table (room or galley or something else for subclasses).
		/// 
		/// </summary>
		public override bool SetZone(string cType, string cName) {
			bool lReturn = false;
			SQLQuery oQuery;
			uint i;

			LoadZoneInfo();

			// Handles three cases on the cached aZones entries {type, zone, editable}. Clearing an
			// existing zone deletes its row, a new type with a name inserts one, and a new name
			// for an existing type updates it. Inherited, read-only zones refuse both clearing and
			// renaming with an error box. Anything else, such as clearing an absent zone or
			// repeating the same name, returns false with no query.
			i = aZones.AScanExact(r => ((__Array)r)[0] == cType);
			if ( (i != 0) && (VulcanRTFuncs.Functions.Empty(cName)) && (!VulcanRTFuncs.Functions.Empty(aZones[(int)i - 1, 1])) ) {
				// When emptying a required zone type we show warnings about having to select furnitures again
				if (!aZones[(int)i - 1, 2]) {
					new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL, Language.GetLang("LANG_ERROR_211")).Show();
					return false;
				}

				// Delete now that has been emptied
				oQuery = new Vo.Library.SQLQuery(oProject.Connection, "DELETE FROM " + cZoneTable + " WHERE room=? AND zone_type=?", new __Array(nID, cType));
				if (oQuery.Success) {
					// ADel shifts later entries down and leaves an empty slot at the end, which
					// ASize then trims.
					aZones.ADel(i);
					aZones.ASize(aZones.ALen() - 1);
					lReturn = true;
				}
				oQuery.Close();
			} else if ((i < 1) && (!VulcanRTFuncs.Functions.Empty(cName))) {
				// If this is a new zone, check that no existing furnitures has been selected
				// If this is a new zone we ask if current rfp furnitures should be removed
				oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT count(*)  FROM rfp_zone_view v JOIN rfp_data_room d USING (flag_no, group_no, group_element_no) WHERE d.room=? AND v.type=?", new __Array(nID, cType));
				if (!oQuery.Success) {
					oQuery.Close();
					return false;
				}
				// A positive count of RFP items tied to this zone type asks the user first.
				// Answering no returns false before anything is deleted or inserted.
				if (oQuery.FieldGet(1) > 0) {
					if (!Functions.YesNoBox(Language.GetLang("LANG_WARNING"), Functions.StringMerge(Language.GetLang("LANG_SOLVE_ERROR_212"), cRoomFunctionNumber), oProject.ShellWindow)) {
						oQuery.Close();
						return false;
					}
					oQuery.Close();

					// Remove current rfp articles
					oQuery = new Vo.Library.SQLQuery(oProject.Connection, "DELETE FROM rfp_data_room USING rfp_zone_view WHERE rfp_data_room.flag_no=rfp_zone_view.flag_no AND rfp_data_room.group_no=rfp_zone_view.group_no AND rfp_data_room.group_element_no=rfp_zone_view.group_element_no AND rfp_data_room.room=? AND rfp_zone_view.type=?", new __Array(nID, cType));
					if (!oQuery.Success) {
						oQuery.Close();
						return false;
					}
				}
				oQuery.Close();

				oQuery = new Vo.Library.SQLQuery(oProject.Connection, "INSERT INTO " + cZoneTable + " (room, zone_type, zone) VALUES (?,?,?) ", new __Array(nID, cType, cName));
				if (oQuery.Success) {
					// New entries are editable because they are inserted into the room's own zone
					// table.
					aZones.AAdd(new __Array(cType, cName, true));
					lReturn = true;
				}
				oQuery.Close();
			} else if ( (i != 0) && (!VulcanRTFuncs.Functions.Empty(cName)) && (!Functions.StrEquals(cName, (string)aZones[(int)i - 1, 1])) ) {
				if (!aZones[(int)i - 1, 2]) {
					new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL, Language.GetLang("LANG_ERROR_211")).Show();
					return false;
				}

				// The cache is updated only after the UPDATE succeeds, so a failure leaves aZones
				// matching the database.
				oQuery = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE " + cZoneTable + " SET zone=? WHERE room=? AND zone_type=?", new __Array(cName, nID, cType));
				if (oQuery.Success) {
					aZones[(int)i - 1, 1] = cName;
					lReturn = true;
				}
				oQuery.Close();
			}
			return lReturn;
		}


		public virtual __Array Sqm {
			get {
				return null;
			}
			set {
				uint i, j;

				j = value.ALen();
				for (i = 1; i <= j; i++) {
				}
			}
		}


		/// <summary>
		/// Check if this tab is opened/updated/deleted by another user
		/// Only one level is checked, since new rfps are created even par sublevels are updated
		/// </summary>
		[ClipperCallingConvention]
		public override string TabWindowUpdatedByOtherUser(params Vulcan.__Usual[] p0) {
			string cReturn;
			SQLQuery oQuery;

			string cThisValue = "";
			string cSystemValue = "";
			string cSystemValueBy = "";

			// Reads the latest log_rfp_data_room entry for this room and compares its formatted
			// time, as a string, with the RFPChanged value this object holds. A newer log entry
			// returns its username; otherwise, or with an empty log, it returns ''.
			oQuery = new SQLQuery(this.Project.Connection,
					"SELECT username, time FROM log_rfp_data_room WHERE room = ? AND time=(SELECT MAX(time) FROM log_rfp_data_room WHERE room = ? )",
					new Vulcan.__Array(new Vulcan.__Usual[] { this.ID.ToString(), this.ID.ToString() }));
			if (!oQuery.Success) {
				oQuery.Close();
				return "";
			}

			cSystemValue = "";
			cSystemValueBy = "";
			if (!oQuery.EOF) {
				cSystemValue = ((CSQLQuery)oQuery).FieldGetDateTimeByName("time").FormatDateTimeString();
				cSystemValueBy = oQuery.FieldGetByName("username").FromDBToString();
			}
			cThisValue = RFPChanged;
			oQuery.Close();

			// An empty log leaves cSystemValue as '', which never compares above cThisValue, so
			// the result is ''.
			if (string.Compare(cSystemValue, cThisValue) > 0) {
				cReturn = cSystemValueBy;
			} else {
				cReturn = "";
			}
			return cReturn;
		}


		public virtual __VOFloat TreatmentCircumference {
			get {
				return nTreatmentCircumference;
			}
			set {
				// Only real changes set lHasChanged; Save writes treatment_circumference together
				// with the other columns.
				if (value != nTreatmentCircumference) {
					lHasChanged = true;
					nTreatmentCircumference = value;
				}
			}
		}


		public virtual __VOFloat TreatmentHeight {
			get {
				return nTreatmentHeight;
			}
			set {
				// Same pattern as TreatmentCircumference; Save writes treatment_height.
				if (value != nTreatmentHeight) {
					lHasChanged = true;
					nTreatmentHeight = value;
				}
			}
		}


		public virtual string UserRoomNumber {
			get {
				return cUserRoomNumber;
			}
			set {
				// A real change sets lHasChanged, so Save writes user_room_no.
				if (!Functions.StrEquals(value, cUserRoomNumber)) {
					lHasChanged = true;
					cUserRoomNumber = value;
				}
			}
		}
	
	}
}
