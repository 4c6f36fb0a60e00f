/*
 * Base for system-like items in the tree. It keeps a run number, a classification id stored as the
 * parent id, and an in-memory array of TdbComponent objects. AddComponent and DeleteComponent move
 * components between systems, and setters set lHasChanged only when a value actually differs. Load
 * extends the base load with system columns. GetLastChanged runs a query that each subclass must
 * supply in cLastChangedQuery.
 */
namespace Torvoza.Galtenix.Classes
{
	using Vulcan;
	using Vo.Library;

	using global::Library;
	using Torvoza.Galtenix.Library;
	using Languages;

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public abstract class TdbAbstractSystem : TdbLevelItem
	{
		protected TdbAbstractSystem(int nId, string cName, Project oProject) : base(nId, cName, oProject)
		{
		}


		protected string cRunNo;
		/// <summary>
		/// Must be set by subclasses. It takes the item's nID as its only parameter and must return
		/// time and username columns.
		/// </summary>
		protected string cLastChangedQuery;
		protected __Array aComponents; // TdbComponents

		protected ListWindowFieldDataManager oListWindowFieldDataManager;

		/// <summary>
		/// The component is first removed from any system it already belongs to, then appended here
		/// and pointed back at this system. This keeps it in one system's list when moved through
		/// this method.
		/// </summary>
		public virtual void AddComponent(TdbComponent oComponent)
		{
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oComponent.System)))
			{
				oComponent.System.DeleteComponent(oComponent);
			}
			VulcanRTFuncs.Functions.AAdd(this.aComponents, __Usual.op_Implicit(oComponent));
			oComponent.System = this;
		}

		public virtual string ClassificationCode
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// Returns an empty string and writes a debug message when no field data manager has been
		/// set; otherwise it asks the manager for the field value of this item.
		/// </summary>
		public virtual __Usual GetDynData(string cFieldId)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oListWindowFieldDataManager)))
			{
				global::Library.Functions.DebugOutput("Empty listWindowFieldDataManager - either set this or overwrite this method");
				return "";
			}
			return oListWindowFieldDataManager.Get(cFieldId, this);
		}

		public virtual int ClassificationId
		{
			get
			{
				return this.nParentID;
			}
			// Assigning the current value does nothing. Example: with nParentID 5 and a loaded
			// parent whose ID is 5, setting 7 removes this item from the parent's children and
			// clears oParent, then stores 7 and marks the item changed.
			set
			{
				if (value != this.nParentID)
				{
					if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oParent)) && value != this.oParent.ID)
					{
						global::Library.Functions.DebugOutput("WARNING: new classification id is different than existing parent - removing parent object");

						this.oParent.RemoveChild(this);
						this.oParent = null;
					}

					this.nParentID = value;
					this.lHasChanged = true;
				}
			}
		}

		public virtual __Array Components
		{
			get
			{
				return this.aComponents;
			}
		}

		public virtual void ClearComponents(params __Usual[] a)
		{
			aComponents = new __Array(new __Usual[0]);
		}

		/// <summary>
		/// AScan is 1-based and returns 0 when the component is absent. ADel shifts later items
		/// left and leaves a trailing NIL, which ASize then trims: deleting B from [A,B,C] gives
		/// [A,C].
		/// </summary>
		public virtual void DeleteComponent(TdbComponent oComponent)
		{
			uint nPos = VulcanRTFuncs.Functions.AScan(aComponents, __Usual.op_Implicit(oComponent));

			if (nPos != 0)
			{
				VulcanRTFuncs.Functions.ADel(aComponents, nPos);
				VulcanRTFuncs.Functions.ASize(aComponents, VulcanRTFuncs.Functions.ALen(aComponents) - 1);
			}
		}

		/// <summary>
		/// Only the first row is read, and the query is closed whether or not it succeeded.
		/// </summary>
		public override void GetLastChanged(params __Usual[] a)
		{
			if (VulcanRTFuncs.Functions.Empty(cLastChangedQuery))
			{
				global::Library.Functions.DebugOutput("ERROR - last changed query must be set by all subclasses");
				return;
			}

			SQLQuery oQuery = new SQLQuery(oProject.Connection, cLastChangedQuery, new __Array(new __Usual[] { nID }), false);
			if (oQuery.Success && !oQuery.EOF)
			{
				cChanged = global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
				cChangedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("username"));
			}

			oQuery.Close();
		}

		public override string Label
		{
			get
			{
				return cNumber + " - " + cName;
			}
		}


		/// <summary>
		/// The extra columns are read only after the base load accepts the query. The
		/// classification_id column becomes the parent id.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			if (base.Load(oQuery))
			{
				cRunNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("no"));
				cCreatedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
				cCreated = global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("created"));
				nParentID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("classification_id"));
				return true;
			}
			else
			{
				return false;
			}
		}

		public virtual ListWindowFieldDataManager ListWindowFieldDataManager
		{
			set
			{
				oListWindowFieldDataManager = value;
			}
		}




		/// <summary>
		/// With nParentID 12 this gives "TdbSystemClassification12".
		/// </summary>
		public override string ParentStrId
		{
			get
			{
				return "TdbSystemClassification" + VulcanRTFuncs.Functions.AsString(this.nParentID);
			}
		}

		public virtual string RunNo
		{
			get
			{
				return this.cRunNo;
			}
			set
			{
				if (!global::Library.Functions.StrEquals(cRunNo, value))
				{
					this.lHasChanged = true;
					cRunNo = value;
				}
			}
		}

	}
}
