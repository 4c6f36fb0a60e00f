/*
 * Abstract base for tree items. It holds description, guid and number, each with a setter that
 * sets lHasChanged only when the new string differs. Load fills these three from a query row and
 * rejects a null query or one already at EOF. Several members are placeholders that log a debug
 * message or return fixed values until a subclass overrides them.
 */
namespace Torvoza.Galtenix.Classes
{
	using System;

	using Vulcan;
	using Vo.Library;

	using global::Library;
	using Torvoza.Galtenix.Library;
	using Languages;

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public abstract class TdbLevelItem : LevelItem
	{
		protected TdbLevelItem(int nId, string cName, Project oProject) : base(nId, cName, oProject)
		{
		}


		protected string cDescription;
		protected string cGuid;
		protected string cNumber;


		/// <summary>
		/// Logs that the concrete class lacks an implementation and returns an empty array instead
		/// of failing.
		/// </summary>
		public override __Array ContextMenuAIDs
		{
			get
			{
				global::Library.Functions.DebugOutput(VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.ClassName(this)) + " must be implemented");
				return new __Array(new __Usual[0]);
			}
		}


		public override string TypeText
		{
			get
			{
				return "TdbLevelItem:TypeText overwrite this!";
			}
		}

		public virtual string Description
		{
			get
			{
				return this.cDescription;
			}
			set
			{
				if (!global::Library.Functions.StrEquals(cDescription, value))
				{
					this.lHasChanged = true;
					cDescription = value;
				}
			}
		}

		public virtual string Guid
		{
			get
			{
				return this.cGuid;
			}
			set
			{
				if (!global::Library.Functions.StrEquals(cGuid, value))
				{
					this.lHasChanged = true;
					cGuid = value;
				}
			}
		}

		public override LevelItemFactory Factory
		{
			get
			{
				// Writes a debug message and returns null; callers get no factory unless a
				// subclass overrides this.
				global::Library.Functions.DebugOutput(VulcanRTFuncs.Functions.AsString(__Usual.op_Implicit(this)) + "NA");
				return null;
			}
		}

		public override string Label
		{
			get
			{
				return oProject.Name;
			}
		}

		/// <summary>
		/// Returns false for a null query or one with no current row. The number is read from the
		/// system_number column.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)) || oQuery.EOF)
			{
				global::Library.Functions.DebugOutput("Empty query - aborting load");
				return false;
			}

			cDescription = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description"));
			cGuid = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("guid"));
			cNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("system_number"));

			return true;
		}

		public virtual string Number
		{
			get
			{
				return this.cNumber;
			}
			set
			{
				if (!global::Library.Functions.StrEquals(cNumber, value))
				{
					this.lHasChanged = true;
					cNumber = value;
				}
			}
		}

		/// <summary>
		/// Every item returns this same fixed id unless a subclass overrides it.
		/// </summary>
		public override string StrId
		{
			get
			{
				return "TdbRootItem";
			}
		}


		public override int TreeImageIndex
		{
			get
			{
				return 1;
			}
		}


	}
}
