/*
 * Models one level of a project's room function structure as a tree node that loads from, saves to
 * and deletes from the project's database connection. Load fills the fields from a query row.
 * Property setters flag changes through OnPropertyChanged. Save then picks INSERT, delete or
 * UPDATE from the lNew, lDeleted and lHasChanged flags, and on insert or update reads the stored
 * name and full number back. Area properties switch between the level's own planner figures and
 * the summed room figures, depending on whether the level has rooms. A static name cache is shared
 * by every instance until RemoveCachedRoomFunctionStructureNames clears it.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Runtime.InteropServices;
using __VOFloat = Vulcan.__VOFloat;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using Functions = VulcanRTFuncs.Functions;
using SQLQuery = Vo.Library.SQLQuery;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class RoomLevel : AbstractRoomLevel
	{
		
		/// <summary>
		/// Static cache of structure names shared across all instances and projects; it is filled
		/// on demand by GetRoomFunctionStructureNames and reset to null by
		/// RemoveCachedRoomFunctionStructureNames.
		/// </summary>
		private static string[] aRoomFunctionStructureNames = null;
		
		/// <summary>
		/// Floating-point sums read by Load from the sum_programmed column; ProgrammedAreaAsDecimal
		/// converts this value to decimal.
		/// </summary>
		private __VOFloat nProgrammedArea;
		
		/// <summary>
		/// Read by Load from the sum_aqtual column; DesignedNetArea and the designed gross/net
		/// factor are derived from it.
		/// </summary>
		private __VOFloat nDesignedArea;
		
		private __VOFloat nBimArea;
		
		private Array aSpaces = null;
		
		/// <summary>
		/// The level's own planner gross area, written to the gross_area column;
		/// ProgrammedGrossArea falls back to it when the level has no rooms.
		/// </summary>
		private decimal nFunctionPlannerGrossArea;
		
		private decimal nFunctionPlannerNetArea;
		
		private decimal nProgrammedGrossNetFactor;
		
		/// <summary>
		/// Sums loaded from sum_gross_area and sum_net_area; they replace the planner values
		/// whenever RoomCount is above zero.
		/// </summary>
		private decimal nSumProgrammedGrossArea;
		
		private decimal nSumProgrammedNetArea;
		
		private decimal nDesignedGrossArea;
		
		private decimal nSumDesignedGrossArea;
		
		private int nDiagramCount;
		
		/// <summary>
		/// Cached full number; FullNo queries the database only while this is empty.
		/// </summary>
		private string cNumber = "";
		
		private string cFullNo = "";
		
		public RoomLevel(int nID, string cName, Project oProject, string cNo, int nParent) : 
				base(nID, cName, oProject)
		{
			// Functions.Empty treats an empty string and an integer zero as empty, so cNumber
			// stays "" and nParentID keeps its inherited value unless real values are passed.
			if (!Functions.Empty(cNo))
			{
				this.cNumber = cNo;
			}
			if (!Functions.Empty(nParent))
			{
				this.nParentID = nParent;
			}
		}
		
		public virtual string AreaUnit
		{
			get
			{
				string result;
				// Without a project there is no unit to read, so a visible "??" placeholder is
				// returned instead.
				if (this.oProject == null)
				{
					result = "??";
				}
				else
				{
					result = this.oProject.AreaUnit;
				}
				return (string)result;
			}
		}
		
		public virtual __VOFloat BimArea
		{
			get
			{
				// Applies a FloatFormat display format of 12 digits with 2 decimals to the stored
				// value; the setter stores the raw value unformatted.
				__VOFloat result = Functions.FloatFormat(this.nBimArea, 12, 2);
				return (__VOFloat)result;
			}
			set
			{
				this.nBimArea = value;
			}
		}
		
		public virtual decimal BimAreaAsDecimal
		{
			get
			{
				decimal result = global::Library.Functions.FromFloatToSystemDecimal(this.BimArea.Value);
				return (decimal)result;
			}
		}
		
		public override string ChildType
		{
			get
			{
				string result;
				// The level names come from the room manager through late-bound IVarGet. The child
				// type is the entry one past this level's depth; if the array is too short, the
				// level has no child type. For example, ClassDepth 1 requires at least 3 names and
				// passes index 2 to __GetElement.
				Array aLevelNames = (Array)Functions.IVarGet(this.oProject.RoomManager, "LevelNames");
				if ((int)Functions.ALen(aLevelNames) < checked(this.ClassDepth + 2))
				{
					result = "";
				}
				else
				{
					result = (string)aLevelNames.__GetElement(checked(this.ClassDepth + 2 - 1));
				}
				return (string)result;
			}
		}
		
		public override bool Save()
		{
			SQLQuery oQuery;
			// Nothing pending means nothing to write, and that counts as success.
			if (!this.lNew && !this.lDeleted && !this.lHasChanged)
			{
				return true;
			}
			if (this.lNew)
			{
				// A new level cannot be inserted without a number, so Save fails before it touches
				// the database.
				if (Functions.Empty(this.cNumber))
				{
					return false;
				}
				// The id is drawn from the sequence first, so the INSERT can supply it explicitly
				// along with the other values.
				oQuery = new SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new Array(new Usual[]
				{
					"room_function_structure_id_seq"
				}));
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
				this.nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
				oQuery.Close();
				string qry = "INSERT INTO room_function_structure (id, project_id, no, name, parent, gross_area, net_area, gross_net_factor, color, designed_gross_area) VALUES (?,?,?,?,?,?,?,?,?,?) RETURNING name, full_room_level_no(id) as full_no";
				// The second array holds one boolean flag per parameter, in the same order as the
				// ten values. The RETURNING clause lets LoadNameAndNumber pick up the stored name
				// and computed full number.
				oQuery = new SQLQuery(this.oProject.Connection, qry, new Array(new Usual[]
				{
					this.nID,
					this.oProject.Number,
					this.cNumber,
					this.cName,
					this.nParentID,
					this.nFunctionPlannerGrossArea,
					this.nFunctionPlannerNetArea,
					this.nProgrammedGrossNetFactor,
					this.cColor,
					this.nDesignedGrossArea
				}), new Array(new Usual[]
				{
					false,
					false,
					true,
					true,
					true,
					false,
					false,
					false,
					true,
					false
				}));
				this.LoadNameAndNumber(oQuery);
			}
			else if (this.lDeleted)
			{
				// The room-count check and confirmation only run for users with write admin
				// rights. Everyone else goes straight to the plain DELETE further down.
				if (this.oProject.User.AdmRights == Domain.PermissionLevel.Write)
				{
					// Counts rooms that sit on this level or on any descendant listed in the tree
					// helper table for this parent.
					oQuery = new SQLQuery(this.oProject.Connection, "SELECT count(*) FROM room where level in (SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id=?) OR level=?", new Array(new Usual[]
					{
						this.nID,
						this.nID
					}), false);
					// Children or rooms trigger a yes/no prompt. On yes, the delete_room_level
					// function runs and its success is returned directly, which skips the flag
					// reset at the end. On no, execution falls through to the plain DELETE.
					if (this.HasChildren || (oQuery.Success && oQuery.FieldGet(1) > 0))
					{
						if (global::Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_DELETE"), Languages.Language.GetLang("LANG_DELETE_LEVEL_WITH_ROOM_OR_SUBLEVELS"), null))
						{
							oQuery.Close();
							oQuery = new SQLQuery(this.oProject.Connection, "SELECT delete_room_level(?)", new Array(new Usual[]
							{
								this.nID
							}), false);
							bool lSuccess = oQuery.Success;
							oQuery.Close();
							return lSuccess;
						}
					}
					oQuery.Close();
				}
				oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM room_function_structure WHERE id = ?", new Array(new Usual[]
				{
					this.nID
				}));
			}
			else
			{
				// The parameter order must match the placeholders: the id comes last for the WHERE
				// clause. The flag array has the same length and order.
				oQuery = new SQLQuery(this.oProject.Connection, "UPDATE room_function_structure SET no = ?, name = ?, gross_area=?, net_area=?, gross_net_factor=?, color=?, designed_gross_area=?, parent=?, project_id=? WHERE id = ? RETURNING name, full_room_level_no(id) as full_no", new Array(new Usual[]
				{
					this.cNumber,
					this.cName,
					this.nFunctionPlannerGrossArea,
					this.nFunctionPlannerNetArea,
					this.nProgrammedGrossNetFactor,
					this.cColor,
					this.nDesignedGrossArea,
					this.nParentID,
					this.oProject.Number,
					this.nID
				}), new Array(new Usual[]
				{
					false,
					true,
					false,
					false,
					false,
					true,
					false,
					true,
					false,
					false
				}));
				this.LoadNameAndNumber(oQuery);
			}
			if (!oQuery.Success)
			{
				oQuery.Close();
				return false;
			}
			// Clearing all three flags after a successful statement makes the next Save a no-op
			// until something changes again.
			this.lNew = false;
			this.lDeleted = false;
			this.lHasChanged = false;
			oQuery.Close();
			return true;
		}
		
		public static void RemoveCachedRoomFunctionStructureNames()
		{
			RoomLevel.aRoomFunctionStructureNames = null;
		}
		
		public override Array ContextMenuAIDs
		{
			get
			{
				Array result;
				// Each entry is a three-element array of numeric id, localized caption and
				// boolean. The integer -1 is added between groups.
				Array aActions = new Array(new Usual[0]);
				// A "new" entry is offered only when ChildType names a deeper level.
				if (!Functions.Empty(this.ChildType))
				{
					Functions.AAdd(aActions, new Array(new Usual[]
					{
						1032,
						Languages.Language.GetLang("LANG_NEW") + " " + Functions.Lower(this.ChildType),
						true
					}));
				}
				Functions.AAdd(aActions, new Array(new Usual[]
				{
					1033,
					Languages.Language.GetLang("LANG_EDIT") + " " + Functions.Lower(base.TypeText),
					true
				}));
				Functions.AAdd(aActions, new Array(new Usual[]
				{
					1062,
					Languages.Language.GetLang("LANG_DELETE") + " " + Functions.Lower(base.TypeText),
					Functions.ALen(this.aChildren) == 0u || this.oProject.User.AdmRights == Domain.PermissionLevel.Write
				}));
				Functions.AAdd(aActions, -1);
				Functions.AAdd(aActions, new Array(new Usual[]
				{
					1393,
					Languages.Language.GetLang("LANG_MOVE"),
					true
				}));
				Functions.AAdd(aActions, new Array(new Usual[]
				{
					1394,
					Languages.Language.GetLang("LANG_COPY"),
					true
				}));
				// The extra -1 divider is added only for users with write room rights; the final
				// entry, with its empty caption, is added regardless.
				if (this.oProject.User.RoomRights == Domain.PermissionLevel.Write)
				{
					Functions.AAdd(aActions, -1);
				}
				Functions.AAdd(aActions, new Array(new Usual[]
				{
					1090,
					"",
					true
				}));
				result = aActions;
				return (Array)result;
			}
		}
		
		public virtual int DiagramCount
		{
			get
			{
				int result = this.nDiagramCount;
				return (int)result;
			}
			set
			{
				// Raises the change notification only when the value actually differs, so
				// assigning the same count is silent.
				if (this.nDiagramCount == value)
				{
				}
				else
				{
					this.nDiagramCount = value;
					this.OnPropertyChanged("DiagramCount", false);
				}
			}
		}
		
		public virtual string FullNo
		{
			get
			{
				// A failed lookup returns "" without caching anything, so the next read tries the
				// database again.
				if (Functions.Empty(this.cFullNo))
				{
					SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT full_room_level_no(?)", new Array(new Usual[]
					{
						this.nID
					}), false);
					if (!oQuery.Success)
					{
						oQuery.Close();
						return "";
					}
					this.cFullNo = (string)oQuery.FieldGet(1);
					oQuery.Close();
				}
				return this.cFullNo;
			}
			set
			{
				this.cFullNo = value;
			}
		}

		public override Array GetFiles(params Usual[] args)
		{
			Array result;
			FileServiceManager manager = this.oProject.FileServiceManager;
			Array aFiles = new Array(new Usual[0]);
			// Joins file records with their level mapping and uploader, ordered by document name;
			// a failed query yields null rather than an empty array.
			SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM room_function_structure_file JOIN room_function_structure_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE level_id = ? ORDER BY document_name", new Array(new Usual[]
			{
				this.nID
			}), false);
			if (!oQuery.Success)
			{
				oQuery.Close();
				result = null;
			}
			else
			{
				while (!oQuery.EOF)
				{
					// Each file is built from the current row and given the project's file service
					// manager before being added.
					RoomLevelFile oFile = new RoomLevelFile(oQuery.FieldGetIntByName("fileid"), this, this.oProject);
					oFile.Load(oQuery);
					oFile.FileServiceManager = manager;
					Functions.AAdd(aFiles, Vulcan.__Usual.op_Implicit(oFile));
					oQuery.Skip(1);
				}
				oQuery.Close();
				result = aFiles;
			}
			return (Array)result;
		}
		
		public override string Label
		{
			get
			{
				string result;
				string cLabel = "";
				// Reads the cFullNo field directly rather than the FullNo property, so building a
				// label never queries the database. For full number "1.2" and name "Office", the
				// label text is "1.2 - Office" before PostGetLabel.
				cLabel = Functions.AsString(this.cFullNo) + " - " + this.cName;
				result = this.PostGetLabel(cLabel);
				return (string)result;
			}
		}
		
		public virtual decimal ProgrammedGrossNetFactor
		{
			get
			{
				decimal result = this.nProgrammedGrossNetFactor;
				return (decimal)result;
			}
			set
			{
				if (this.nProgrammedGrossNetFactor == value)
				{
				}
				else
				{
					this.nProgrammedGrossNetFactor = value;
					this.OnPropertyChanged("ProgrammedGrossNetFactor");
				}
			}
		}
		
		public override bool Load(SQLQuery oQuery)
		{
			int nNewQuery = 0;
			// Passing no query makes Load fetch its own single-row query. nNewQuery records that
			// ownership so only that query is closed here; a caller's query is left open and is
			// not advanced.
			if (Functions.Empty(Vulcan.__Usual.op_Implicit(oQuery)))
			{
				RoomLevelItemFactory oFactory = new RoomLevelItemFactory(this.oProject);
				oQuery = new SQLQuery(this.oProject.Connection, oFactory.QuerySingle, new Array(new Usual[]
				{
					this.nID
				}), false);
				nNewQuery = 1;
				if (!oQuery.Success || oQuery.EOF)
				{
					oQuery.Close();
					return false;
				}
			}
			this.cName = oQuery.FieldGetStringByName("name");
			// The number is trimmed of surrounding spaces as it is read.
			this.cNumber = Functions.AllTrim(oQuery.FieldGetStringByName("no"));
			this.nParentID = oQuery.FieldGetIntByName("parent");
			this.nNoMembers = oQuery.FieldGetIntByName("no_rooms");
			this.cFullNo = oQuery.FieldGetStringByName("full_no");
			this.cColor = oQuery.FieldGetStringByName("color");
			this.nDiagramCount = oQuery.FieldGetIntByName("diagram_count");
			this.nFunctionPlannerGrossArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("programmed_gross_area"));
			this.nFunctionPlannerNetArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("programmed_net_area"));
			this.nProgrammedGrossNetFactor = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("gross_net_factor"));
			this.nSumProgrammedGrossArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("sum_gross_area"));
			this.nSumProgrammedNetArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("sum_net_area"));
			this.nDesignedGrossArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("designed_gross_area"));
			this.nSumDesignedGrossArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("sum_designed_gross_area"));
			this.nDesignedArea = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_aqtual"));
			this.nProgrammedArea = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_programmed"));
			if (nNewQuery != 0)
			{
				oQuery.Close();
			}
			// Freshly loaded values match the database, so the change flag is cleared.
			this.lHasChanged = false;
			return true;
		}
		
		public override FileRecord NewFile(params Usual[] args)
		{
			FileServiceManager manager = this.oProject.FileServiceManager;
			// An id of 0 gives a file record that is not yet stored.
			return new RoomLevelFile(0, this, this.oProject) { FileServiceManager = manager };
		}
		
		public override DBItemPicture NewImageObject
		{
			get
			{
				// A picture with id 0 and empty fields serves as a blank template. ItemToGetIdFor
				// ties it back to this level.
				FunctionProgramLevelPicture oPicture = new FunctionProgramLevelPicture(this.oProject, 0, "", "", "", 0, "", "", "");
				oPicture.ItemToGetIdFor = this;
				return oPicture;
			}
		}
		
		public virtual int NoSpaces
		{
			get
			{
				int result = checked((int)Functions.ALen(this.aSpaces));
				return (int)result;
			}
		}
		
		public virtual string Number
		{
			get
			{
				string result = this.cNumber;
				return (string)result;
			}
			set
			{
				// Label and FullNo notifications fire too, but cFullNo itself is only replaced
				// when Save reads the stored value back through LoadNameAndNumber.
				if (this.cNumber != value)
				{
					this.cNumber = value;
					this.OnPropertyChanged("Number");
					this.OnPropertyChanged("Label", false);
					this.OnPropertyChanged("FullNo", false);
				}
			}
		}
		
		public virtual decimal DesignedNetArea
		{
			get
			{
				decimal result = global::Library.Functions.FromFloatToSystemDecimal(this.DesignedArea);
				return (decimal)result;
			}
		}
		
		public override string ParentStrId
		{
			get
			{
				string result;
				// Parents are keyed the same way as StrId, so parent id 7 gives "RoomLevel7". An
				// id below 1 points at the project's root item instead.
				if (this.nParentID >= 1)
				{
					result = "RoomLevel" + Functions.AsString(this.nParentID);
				}
				else
				{
					result = "RoomRootItem" + this.oProject.Number;
				}
				return (string)result;
			}
		}
		
		public virtual decimal RoomCount
		{
			get
			{
				// RoomCount is the no_rooms value from the last Load, widened to decimal.
				decimal result = this.nNoMembers;
				return (decimal)result;
			}
		}
		
		public virtual Array Spaces
		{
			get
			{
				Array result = this.aSpaces;
				return (Array)result;
			}
			set
			{
				this.aSpaces = value;
			}
		}
		
		public virtual decimal DesignedGrossNetFactor
		{
			get
			{
				int nZero = 0;
				decimal result;
				// A zero net area returns 0 instead of dividing. For example, gross 250 and net
				// 200 give Math.Round(1.25, 2) = 1.25.
				if (this.DesignedNetArea == nZero)
				{
					result = nZero;
				}
				else
				{
					result = Math.Round(this.DesignedGrossArea / this.DesignedNetArea, 2);
				}
				return (decimal)result;
			}
		}
		
		public virtual decimal FunctionPlannerNetArea
		{
			get
			{
				decimal result = this.nFunctionPlannerNetArea;
				return (decimal)result;
			}
			set
			{
				if (this.nFunctionPlannerNetArea == value)
				{
				}
				else
				{
					this.nFunctionPlannerNetArea = value;
					this.OnPropertyChanged("FunctionPlannerNetArea");
				}
			}
		}
		
		public override string StrId
		{
			get
			{
				string result = "RoomLevel" + Functions.AsString(this.nID);
				return (string)result;
			}
		}
		
		public static string[] GetRoomFunctionStructureNames(Project oProject)
		{
			// The cache is refilled when it is null or holds no names. Once filled, it is returned
			// for any project passed in until it is cleared.
			if (RoomLevel.aRoomFunctionStructureNames == null || RoomLevel.aRoomFunctionStructureNames.Length == 0)
			{
				SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT name FROM room_function_structure_name WHERE project_id=? ORDER BY no", new Array(new Usual[]
				{
					oProject.Number
				}));
				if (!oQuery.Success)
				{
					oQuery.Close();
					return null;
				}
				// The array is sized from RowCount; i is 1-based, so each row lands at i - 1 in
				// the zero-based array.
				RoomLevel.aRoomFunctionStructureNames = new string[oQuery.RowCount];
				int i = 1;
				while (!oQuery.EOF)
				{
					RoomLevel.aRoomFunctionStructureNames[checked(i - 1)] = oQuery.FieldGetStringByName("name");
					i = checked(i + 1);
					oQuery.Skip(1);
				}
				oQuery.Close();
			}
			return RoomLevel.aRoomFunctionStructureNames;
		}
		
		public virtual __VOFloat DesignedArea
		{
			get
			{
				__VOFloat result = this.nDesignedArea;
				return (__VOFloat)result;
			}
			set
			{
				this.nDesignedArea = value;
			}
		}
		
		public virtual decimal DesignedGrossArea
		{
			get
			{
				decimal result = this.nDesignedGrossArea;
				return (decimal)result;
			}
			set
			{
				if (this.nDesignedGrossArea == value)
				{
				}
				else
				{
					this.nDesignedGrossArea = value;
					this.OnPropertyChanged("DesignedGrossArea");
				}
			}
		}
		
		public override sealed Array GetAllFunctionProgramElementNotes()
		{
			Array result;
			// Notes are ordered by flag, group and group element numbers. Unlike GetFiles, a
			// failed query returns an empty array rather than null.
			SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM function_program_function_structure_element_note WHERE level_id = ? ORDER BY flag_no, group_no, group_element_no", new Array(new Usual[]
			{
				this.ID
			}), false);
			if (!oQuery.Success)
			{
				result = new Array(new Usual[0]);
			}
			else
			{
				Array a = new Array(new Usual[0]);
				while (!oQuery.EOF)
				{
					FunctionProgramElementNote note = new FunctionProgramRoomLevelElementNote((int)oQuery.FieldGetByName("id"), this.oProject, (string)oQuery.FieldGetByName("flag_no"), (string)oQuery.FieldGetByName("group_no"), (string)oQuery.FieldGetByName("group_element_no"), this);
					note.Load(oQuery);
					Functions.AAdd(a, Vulcan.__Usual.op_Implicit(note));
					oQuery.Skip(1);
				}
				oQuery.Close();
				result = a;
			}
			return (Array)result;
		}
		
		public virtual decimal FunctionPlannerGrossArea
		{
			get
			{
				decimal result = this.nFunctionPlannerGrossArea;
				return (decimal)result;
			}
			set
			{
				if (this.nFunctionPlannerGrossArea == value)
				{
				}
				else
				{
					this.nFunctionPlannerGrossArea = value;
					this.OnPropertyChanged("FunctionPlannerGrossArea");
				}
			}
		}
		
		public virtual decimal SumDesignedGrossArea
		{
			get
			{
				decimal result = this.nSumDesignedGrossArea;
				return (decimal)result;
			}
		}
		
		public virtual decimal SumDesignedNetArea
		{
			get
			{
				decimal result = this.DesignedNetArea;
				return (decimal)result;
			}
		}
		
		public virtual decimal FunctionPlannerGrossNetFactor
		{
			get
			{
				int nZero = 0;
				decimal result;
				// The numerator is always the planner gross field, but the denominator is
				// ProgrammedNetArea, which switches to the room sum when rooms exist. With no
				// rooms, gross 120 and net 100 give 1.2.
				decimal nNetArea = this.ProgrammedNetArea;
				if (nNetArea == nZero)
				{
					result = nZero;
				}
				else
				{
					result = Math.Round(this.nFunctionPlannerGrossArea / nNetArea, 2);
				}
				return (decimal)result;
			}
		}
		
		public virtual __VOFloat ProgrammedArea
		{
			get
			{
				__VOFloat result = this.nProgrammedArea;
				return (__VOFloat)result;
			}
			set
			{
				this.nProgrammedArea = value;
			}
		}
		
		private bool LoadNameAndNumber(SQLQuery oQuery)
		{
			bool result;
			// A failed statement or an empty result closes the query and returns false; Save does
			// not check this return value.
			if (!oQuery.Success || oQuery.EOF)
			{
				oQuery.Close();
				result = false;
			}
			else
			{
				this.cName = oQuery.FieldGetStringByName("name");
				this.cFullNo = oQuery.FieldGetStringByName("full_no");
				// The query is closed here, so callers must not read further rows from it.
				oQuery.Close();
				this.OnPropertyChanged("Number", false);
				this.OnPropertyChanged("Label", false);
				this.OnPropertyChanged("FullNo", false);
				result = true;
			}
			return (bool)result;
		}
		
		protected override sealed Array GetImages(bool lAssignedToGroupElement, Domain.DynGui.GroupElementCache oLimitToGroupElementCache)
		{
			Array aImages = new Array(new Usual[0]);
			string cQuery = "";
			Array aParams = new Array(new Usual[]
			{
				this.nID
			});
			// GetImagesQuery builds the image query around the level filter, using the given
			// parameters and optional group element limits.
			cQuery = this.GetImagesQuery("function_program_function_structure_image", "level_id = ? ", aParams, lAssignedToGroupElement, oLimitToGroupElementCache);
			SQLQuery oQuery = new SQLQuery(this.oProject.Connection, cQuery, aParams, false);
			if (!oQuery.Success)
			{
				oQuery.Close();
				return null;
			}
			while (!oQuery.EOF)
			{
				FunctionProgramLevelPicture image = new FunctionProgramLevelPicture(this.oProject, oQuery.FieldGetIntByName("id"), global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time")), oQuery.FieldGetStringByName("full_name"), oQuery.FieldGetStringByName("note"), oQuery.FieldGetIntByName("position"), oQuery.FieldGetStringByName("flag_no"), oQuery.FieldGetStringByName("group_no"), oQuery.FieldGetStringByName("group_element_no"));
				Functions.AAdd(aImages, Vulcan.__Usual.op_Implicit(image));
				oQuery.Skip(1);
			}
			oQuery.Close();
			// Diagrams are appended only when results are not restricted to one group element
			// cache. A failure here returns null, discarding the images already collected.
			if (oLimitToGroupElementCache == null)
			{
				cQuery = "SELECT id, name, description FROM diagram WHERE level_id=?";
				aParams = new Array(new Usual[]
				{
					this.nID
				});
				oQuery = new SQLQuery(this.oProject.Connection, cQuery, aParams, false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					return null;
				}
				while (!oQuery.EOF)
				{
					string cDescription = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description"));
					// An empty description stays empty; otherwise the caption becomes "name -
					// description".
					if (Functions.Empty(cDescription))
					{
						cDescription = "";
					}
					else
					{
						cDescription = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")) + " - " + cDescription;
					}
					FunctionProgramDiagramPicture image = new FunctionProgramDiagramPicture(this.oProject, (int)oQuery.FieldGetByName("id"), global::Library.Functions.FormatDateTimeString(default(DateTime)), "", cDescription, 0);
					Functions.AAdd(aImages, Vulcan.__Usual.op_Implicit(image));
					oQuery.Skip(1);
				}
				oQuery.Close();
			}
			return aImages;
		}
		
		public virtual decimal ProgrammedAreaAsDecimal
		{
			get
			{
				decimal result = global::Library.Functions.FromFloatToSystemDecimal(this.ProgrammedArea);
				return (decimal)result;
			}
		}
		
		public virtual decimal ProgrammedGrossArea
		{
			get
			{
				int nZero = 0;
				decimal result;
				// When the level has rooms, the summed room gross area wins over the planner
				// figure.
				if (this.RoomCount > nZero)
				{
					result = this.nSumProgrammedGrossArea;
				}
				else
				{
					// Without rooms, the gross area is the planner gross area entered on the level.
					result = this.nFunctionPlannerGrossArea;
				}
				return (decimal)result;
			}
		}
		
		public virtual decimal ProgrammedNetArea
		{
			get
			{
				int nZero = 0;
				decimal result;
				// Same switch as ProgrammedGrossArea: room sums when RoomCount is above zero,
				// otherwise the planner net area.
				if (this.RoomCount > nZero)
				{
					result = this.nSumProgrammedNetArea;
				}
				else
				{
					result = this.nFunctionPlannerNetArea;
				}
				return (decimal)result;
			}
		}
		
		public virtual decimal SumProgrammedGrossArea
		{
			get
			{
				decimal result = this.nSumProgrammedGrossArea;
				return (decimal)result;
			}
			set
			{
				if (this.nSumProgrammedGrossArea == value)
				{
				}
				else
				{
					this.nSumProgrammedGrossArea = value;
					this.OnPropertyChanged("SumProgrammedGrossArea", false);
				}
			}
		}
		
		public static ObservableCollection<string> GetRoomFunctionStructureNamesCollection(Project oProject)
		{
			ObservableCollection<string> result;
			// Calling GetRoomFunctionStructureNames fills the static cache, which the loop then
			// copies in order into a new collection.
			if (RoomLevel.GetRoomFunctionStructureNames(oProject).Length == 0)
			{
				result = new ObservableCollection<string>();
			}
			else
			{
				ObservableCollection<string> coll = new ObservableCollection<string>();
				int nCount = RoomLevel.aRoomFunctionStructureNames.Length;
				int lIndex;
				for (lIndex = 1; lIndex <= nCount; lIndex = checked(lIndex + 1))
				{
					coll.Add(RoomLevel.aRoomFunctionStructureNames[checked(lIndex - 1)]);
				}
				result = coll;
			}
			return (ObservableCollection<string>)result;
		}
		
		public virtual decimal SumProgrammedNetArea
		{
			get
			{
				decimal result = this.nSumProgrammedNetArea;
				return (decimal)result;
			}
			set
			{
				if (this.nSumProgrammedNetArea == value)
				{
				}
				else
				{
					this.nSumProgrammedNetArea = value;
					this.OnPropertyChanged("SumProgrammedNetArea", false);
				}
			}
		}
		
		public virtual Color GetSystemDrawingColor()
		{
			ColorConverter converter = new ColorConverter();
			// ColorConverter parses named or hex colour strings; a string it cannot parse makes it
			// throw.
			return (Color)converter.ConvertFromString(this.Color);
		}
		
		public override sealed FunctionProgramElementNote NewFunctionProgramElementNote(Domain.DynGui.GroupElementCache oNoteForGEC)
		{
			FunctionProgramElementNote result;
			// An empty group element cache writes a debug message and returns null, so callers
			// must handle a null note.
			if (Functions.Empty(Vulcan.__Usual.op_Implicit(oNoteForGEC)))
			{
				Usual[] aOutput = new Usual[1];
				aOutput[0] = "ERROR - Unable to create note for empty group element cache!";
				global::Library.Functions.DebugOutput(aOutput);
				result = null;
			}
			else
			{
				// A note with id 0 is new and unsaved; it takes its flag, group and element
				// numbers from the cache.
				result = new FunctionProgramRoomLevelElementNote(0, this.oProject, oNoteForGEC.Group.Flag.FlagNo, oNoteForGEC.Group.GroupNo, oNoteForGEC.GroupElementNo, this);
			}
			return (FunctionProgramElementNote)result;
		}
	}
}
