/*
 * Holds one zone type row and writes it back; its factory reads all types and creates new zones
 * under a type. The name is also the row key. cPKEY keeps the name as last loaded or saved, so
 * Save can still find the row after Name changes. Every successful save moves cPKEY to the current
 * name and tells a ZoneTopItem parent that something changed.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vo.Library;
using Library;
using RT = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;

	/// <summary>
	/// A zone type (table zone_type) in the zone tree: child of ZoneTopItem, parent of its zones.
	/// Zones and rooms name their type by its name, so the name is the key, as with Zone.
	/// </summary>
	public class ZoneType : LevelItem
	{
		/// <summary>
		/// Holds the name the row has in the table. It is set from cName at construction, in Load
		/// and after each successful save.
		/// </summary>
		protected string cPKEY = "";
		protected string cDescription = "";

		public ZoneType(int nId, string cName, Project oProject)
			: base(nId, cName, oProject)
		{
			this.cPKEY = cName;
		}

		public virtual string Description
		{
			get { return this.cDescription; }
			set
			{
				// A value equal by StrEquals leaves both the text and the changed flag as they
				// are.
				if (!global::Library.Functions.StrEquals(value, this.cDescription))
				{
					this.lHasChanged = true;
					this.cDescription = value;
				}
			}
		}

		public override string Label
		{
			get { return this.PostGetLabel(this.cName); }
		}

		public override string StrId
		{
			get { return "ZoneType" + RT.AsString(this.nID); }
		}

		public override string ChildType
		{
			get { return Language.GetLang("LANG_ZONE"); }
		}

		public override LevelItemFactory Factory
		{
			// A new factory is created on every read.
			get { return new ZoneTypeFactory(this.oProject); }
		}

		public override bool Load(SQLQuery oQuery)
		{
			this.nID = oQuery.FieldGetByName("id").FromDBToInt();
			this.cName = oQuery.FieldGetByName("name").FromDBToString();
			this.cPKEY = this.cName;
			this.cDescription = oQuery.FieldGetByName("description").FromDBToString();
			return true;
		}

		/// <summary>
		/// Inserts, deletes or renames the type; a rename or delete keys on the name as last saved.
		/// </summary>
		public override bool Save()
		{
			SQLQuery oQuery;
			// New items are handled first, before the deleted and changed flags are looked at.
			if (this.lNew)
			{
				oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO zone_type (name, description, created, created_by) VALUES (?, ?, now(), ?) RETURNING id",
					new __Array(new __Usual[] { this.cName, this.cDescription, this.oProject.User.UserName }), new __Array(new __Usual[] { false, true, true }));
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
				// The id the database assigned is read from the first field of the RETURNING row.
				this.nID = oQuery.FieldGet(1).FromDBToInt();
				oQuery.Close();
				this.lNew = false;
				this.lHasChanged = false;
				this.cPKEY = this.cName;
				this.UpdateTopItem();
				return true;
			}
			// Deletes and renames find the row by cPKEY, the name as last saved, not by id.
			if (this.lDeleted)
			{
				oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM zone_type WHERE name=?", new __Array(new __Usual[] { this.cPKEY }), false);
			}
			else if (this.lHasChanged)
			{
				oQuery = new SQLQuery(this.oProject.Connection, "UPDATE zone_type SET name=?, description=? WHERE name=?",
					new __Array(new __Usual[] { this.cName, this.cDescription, this.cPKEY }), new __Array(new __Usual[] { false, true, false }));
			}
			else
			{
				// When nothing changed, no query runs and the save counts as successful.
				return true;
			}
			bool lSaved = oQuery.Success;
			oQuery.Close();
			if (lSaved)
			{
				this.lHasChanged = false;
				// After a rename, the new name becomes the key for later saves.
				this.cPKEY = this.cName;
				this.UpdateTopItem();
			}
			return lSaved;
		}

		private void UpdateTopItem()
		{
			// Only a ZoneTopItem parent is told; any other parent, or no parent, is skipped.
			if (this.Parent is ZoneTopItem)
			{
				((ZoneTopItem)this.Parent).UpdateLastChanged();
			}
		}
	}

	/// <summary>
	/// Reads the zone types (ZoneTopItemFactory puts the zones under them) and creates a new zone
	/// under a type.
	/// </summary>
	public class ZoneTypeFactory : LevelItemFactory
	{
		public ZoneTypeFactory(Project oProject) : base(oProject)
		{
		}

		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			// The type is built with id 0; Load then fills the id, name and description from the
			// same row.
			var oResult = new ZoneType(0, oQuery.FieldGetByName("name").FromDBToString(), this.oProject);
			oResult.IsNew = false;
			oResult.Load(oQuery);
			return oResult;
		}

		[ClipperCallingConvention(new string[] { "oParent", "oProject", "nType" })]
		public override LevelItem CreateChild(params __Usual[] a)
		{
			// A null or empty argument array gives the default __Usual.
			var oParent = a?.Length > 0 ? a[0] : default(__Usual);
			// Only a ZoneType parent gets a child; any other argument returns null.
			if (!RT.IsInstanceOfUsual(oParent, "ZONETYPE"))
			{
				return null;
			}
			var oZoneType = (ZoneType)__Usual.ToObject(oParent);
			var oChild = new Zone(0, "", oZoneType.Name, this.oProject);
			// The new zone gets the localized default name, passed through GetValidChildName on
			// the type.
			oChild.Name = oZoneType.GetValidChildName(Language.GetLang("LANG_NEW_ZONE"));
			oZoneType.AppendChild(oChild);
			// The flags are set after AppendChild, so the zone ends up marked as new but not as
			// changed.
			oChild.HasChanged = false;
			oChild.IsNew = true;
			return oChild;
		}

		public override string Query
		{
			// Types are read in name order.
			get { return "SELECT * FROM zone_type ORDER BY name"; }
		}
	}
}
