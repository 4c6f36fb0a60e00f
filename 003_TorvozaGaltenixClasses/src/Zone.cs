/*
 * Builds and persists a tree of zones grouped under zone types below one root item, backed by the
 * zone table. ZoneTopItemFactory.GetAll reads every zone type first and appends each to a new
 * ZoneTopItem. It then reads every zone and attaches it to the zone type whose Name matches the
 * zone's type text, so the types must be loaded before the zones. Zone.Save picks an insert,
 * delete or update from its new, deleted and changed flags. After a successful insert or update it
 * stamps the root's LastChanged; after a delete it only remembers the root, which
 * HandleLevelItemRemoved stamps.
 */
using System;
using System.Linq;
using Vulcan.VO;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix;
using Torvoza.Galtenix.SQL;
using Library;
using Vo.Library;
using Languages;

namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
	#region Zone

	public class Zone : AbstractZone
	{
		/// <summary>
		/// Set only by a successful delete in Save; HandleLevelItemRemoved stamps it if present.
		/// </summary>
		private ZoneTopItem oZoneTopItem;
		protected string cDescription = "";
		protected string cZoneType = "";

		public Zone(int nId, string cName, string cZoneType, Project oProject)
			: base(nId, cName, oProject)
		{
			// Fallback type text, used by TypeText while no zone type parent is attached; Load
			// overwrites it from the zone_type column.
			this.cZoneType = cZoneType;
		}


		public virtual string Description
		{
			get
			{
				return this.cDescription;
			}
			set
			{
				// Only a real change marks the zone dirty, so assigning the same text does not
				// cause an UPDATE in Save.
				if (!global::Library.Functions.StrEquals( value, this.cDescription  ))
				{
					this.lHasChanged = true;
					this.cDescription = value;
				}
						
			}
		}

		

		/// <summary>
		/// Add a room to this zone
		/// </summary>
		public virtual bool AddRoom(AbstractRoom oRoom)
		{
			// The room is linked by the parent zone type's name plus this zone's name, so the zone
			// needs a ZoneType parent first.
			return oRoom.SetZone(this.ZoneType.Name, this.cName);
		}

		public override LevelItemFactory Factory
		{
			get 
			{
				return null;
			}
		}
		public override string Label
		{
			get
			{
				return this.PostGetLabel ( this.cName   );
			}
		}

		protected override void HandleLevelItemRemoved()
		{
			if ( this.oZoneTopItem != null )		
			{
				this.oZoneTopItem.UpdateLastChanged();
			}
		}



		public override bool Load(SQLQuery oQuery)
		{
			this.cCreated = global::Library.Functions.FromDBToString(  oQuery.FieldGetByName(  "created"   )   );
			this.cCreatedBy = global::Library.Functions.FromDBToString(  oQuery.FieldGetByName(  "created_by"   )   );
			this.cDescription = global::Library.Functions.FromDBToString(  oQuery.FieldGetByName(  "description"   )   );
			this.cZoneType = global::Library.Functions.FromDBToString(  oQuery.FieldGetByName(  "zone_type"   )   );
			// cPKEY keeps the name as stored, so Save's UPDATE can find the row after Name changes
			// in memory: renaming "A" to "B" runs WHERE name='A', sets name='B', then cPKEY
			// becomes "B".
			this.cPKEY = global::Library.Functions.FromDBToString(  oQuery.FieldGetByName(  "name"   )   );
			this.cColor = global::Library.Functions.FromDBToString(  oQuery.FieldGetByName(  "color"   )   );
			this.cClassificationReference = global::Library.Functions.FromDBToString(  oQuery.FieldGetByName(  "classification_reference"   )   );
					
			return true;
		}
		

		public virtual bool AddRooms(__Array aRooms)
		{
			return false;
		}

		public override __Array ContextMenuAIDs
		{
			get
			{
				var aEntries = new __Array(new __Usual[0]);
				// Each entry is an array of action id, localized caption and enabled flag.
				VulcanRTFuncs.Functions.AAdd(  aEntries, new __Array( new __Usual[] { 1340, Languages.Language.GetLang("LANG_EDIT_ZONE"), true } )  );
				VulcanRTFuncs.Functions.AAdd(  aEntries, new __Array( new __Usual[] { 1339, Languages.Language.GetLang("LANG_DELETE_ZONE"), true } )  );
				return aEntries;
			}

		}

		public override string TypeText
		{
			get
			{
				// While a zone is only loaded and not yet appended, as in GetAll, this returns the
				// zone_type column; once attached it returns the parent's name.
				return VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oParent)) ? this.cZoneType : this.oParent.Name;
			}
		}

		/// <summary>
		/// Get the zone type of this 
		/// </summary>
		public virtual ZoneType ZoneType
		{
			get
			{
				// Gives null with no parent, and throws InvalidCastException if the parent is a
				// LevelItem of another type.
				return (ZoneType ) oParent;
			}
		}

		/// <summary>
		/// Remove a room from this zone
		/// </summary>
		public virtual bool RemoveRoom(AbstractRoom oRoom)
		{
			// Keeps the type but passes an empty zone name, detaching the room from this zone.
			return oRoom.SetZone(this.cZoneType, "");
		}

		

		public override bool Save()
		{
			var lSaved = true;
			SQLQuery oQuery;
			// Without a parent there is no zone_type key to write, so nothing is sent and Save
			// reports failure.
			if ( VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oParent)) )		
			{
				lSaved = false;
			}
			else if ( this.lNew )		
			{
				// The row key is the parent zone type's name plus this zone's name.
				oQuery=new SQLQuery ( this.oProject.Connection,"INSERT INTO zone (zone_type, name, description, color, classification_reference) VALUES (?, ?, ?, ?, ?)",new __Array(new __Usual[] { this.oParent.Name, this.cName, this.cDescription, this.cColor, this.cClassificationReference }),new __Array(new __Usual[] { false, false, true, true, true })   );
				if ( ! oQuery.Success )		
				{
					oQuery.Close();
					lSaved = false;
				}
				else
				{
					this.lNew = false;
					oQuery.Close();
					// After an insert, the stored key equals the current name.
					this.cPKEY = this.cName;
					if ( this.Parent != null && this.Parent.Parent != null )						
					{
						((ZoneTopItem)this.Parent.Parent).UpdateLastChanged();
					}
					lSaved = true;
				}
			}
			else if ( this.lDeleted )		
			{
				
				// Counts this zone's rooms whose structure belongs to a project other than the
				// current one.
				oQuery = new SQLQuery( this.oProject.Connection, "SELECT count(*) FROM room_function_structure f JOIN room r ON (f.id=r.level) JOIN rooms_in_zone(?,?) ON (r.id=rooms_in_zone) WHERE f.project_id <> ?", new __Array(new __Usual[] { this.oParent.Name, this.cName, this.oProject.Number }), false);
				// If the count query fails, the code falls through to the DELETE.
				if ( oQuery.Success && oQuery.FieldGet(1) > 0  )						
				{
					global::Library.Functions.ErrorMsgBox("", Languages.Language.GetLang("LANG_ZONE_HAS_ROOMS_IN_OTHER_PROJECTS"), null);
					// Clearing lDeleted keeps the zone as a live item, so a later Save goes to the
					// update branch or does nothing.
					this.lDeleted = false;
					lSaved = false;
				}
				else
				{
					oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM zone WHERE zone_type=? AND name=?", new __Array(new __Usual[] { this.oParent.Name, this.cName }), false);
					if ( ! oQuery.Success )		
					{
						oQuery.Close();
						lSaved = false;
					}
					else
					{	
						oQuery.Close();
						if ( this.Parent != null && this.Parent.Parent != null )						
						{
							// The root is remembered rather than stamped here;
							// HandleLevelItemRemoved stamps it.
							this.oZoneTopItem = ((ZoneTopItem)this.Parent.Parent);
						}
						lSaved = true;
					}
				}
			}
			else if (this.lHasChanged)				
			{	
				// WHERE uses cPKEY, the name as last loaded or saved, so a rename updates the
				// existing row.
				oQuery = new SQLQuery(this.oProject.Connection, "UPDATE zone SET description=?, name=?, color=?, classification_reference=? WHERE zone_type=? AND name=?", new __Array(new __Usual[] { this.cDescription, this.cName, this.cColor, this.cClassificationReference, this.oParent.Name, this.cPKEY }), new __Array(new __Usual[] { true, false, true, true, false, false }));
				if ( ! oQuery.Success )		
				{
					oQuery.Close();
					lSaved = false;
				}
				else
				{
					oQuery.Close();
					this.lHasChanged = false;
					this.cPKEY = this.cName;
					if ( this.Parent != null && this.Parent.Parent != null )						
					{
						((ZoneTopItem)this.Parent.Parent).UpdateLastChanged();
					}
					lSaved = true;
				}
			}
			// Also true when no flag is set and nothing was written.
			return lSaved;
		}
		

		public virtual string ZoneTypeName
		{
			get
			{
				return this.TypeText;
			}
		}



		public virtual string ClassificationReference
		{
			get
			{
				return this.cClassificationReference;
			}
			set
			{
				if (!global::Library.Functions.StrEquals( this.cClassificationReference, value ))
				{
					// Like Description, this setter sets the changed flag; it also raises a
					// property change.
					this.lHasChanged = true;
					this.cClassificationReference = value;
					this.OnPropertyChanged("ClassificationReference");
				}	
			}
		}
	}
	#endregion

	#region ZoneFactory

	public class ZoneFactory : LevelItemFactory
	{
		public ZoneFactory(Project oProject) : base(oProject)
		{
		}

		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			// Created with id 0 and an empty type; Load then fills the type and the other columns.
			// IsNew is false because the row already exists.
			var oResult = new Zone(0, global::Library.Functions.FromDBToString(  oQuery.FieldGetByName(  "name"   )   ), "", this.oProject);
			oResult.IsNew = false;
			oResult.Load( oQuery );
			return oResult;
		}

		public override string Query
		{
			get
			{
				// Sorted by type, then name, so zones come out grouped by their zone type.
				return "SELECT * FROM zone ORDER BY zone_type, name";
			}
		}
		
	}

	#endregion

	#region ZoneTopItem

	public partial class ZoneTopItem : LevelItem
	{
		public ZoneTopItem(int nId, string cName, Project oProject) : base(nId, cName, oProject)
		{
		}



		/// <summary>
		/// Holds DateTime.MinValue until the first UpdateLastChanged.
		/// </summary>
		private System.DateTime oLastChanged;

		public override __Array ContextMenuAIDs
		{
			get
			{
				var aEntries = new __Array(new __Usual[0]);
				VulcanRTFuncs.Functions.AAdd(  aEntries, new __Array( new __Usual[] { 1338, Language.GetLang("LANG_NEW_ZONETYPE"), true } )  );
				return aEntries;
			}

		}

		public override string StrId
		{
			get
			{
				// Fixed identifier for the single root item.
				return "ZoneRootItem";
			}
		}

		public override LevelItemFactory Factory
		{
			get
			{
				// A new factory is built on every access.
				return new ZoneTopItemFactory(this.oProject);
			}
		}
		
		

		
	
		public override string Label
		{
			get
			{
				return Language.GetLang("LANG_ZONES");
			}
		}
		

		public override bool Load(SQLQuery oQuery)
		{
			return false;
		}
		

		public virtual System.DateTime LastChanged
		{
			get
			{
				return this.oLastChanged;

			}
			set
			{
				// The change event is raised only when the value actually differs.
				if (this.oLastChanged != value )
				{
					this.oLastChanged = value;
					this.OnPropertyChanged("LastChanged");
				}
			}		
		}

		public override bool Save()
		{
			return false;
		}

		public virtual void UpdateLastChanged()
		{
			// Uses local time.
			this.LastChanged = System.DateTime.Now;
		}

	}
	#endregion

	#region ZoneTopItemFactory

	public class ZoneTopItemFactory : LevelItemFactory
	{
		public ZoneTopItemFactory(Project oProject) : base(oProject)
		{
		}

		[ClipperCallingConvention(new string[] { "oParent", "oProject", "nType" })]
		public override LevelItem CreateChild(params __Usual[] a)
		{
			LevelItem oResult;
			// Arguments are positional, per the attribute: a[0] is the parent and a[1] the
			// project; missing ones become a default usual. nType is not read.
			var oParent = a?.Length >0 ? a[0] : default(__Usual);
			var oProject = a?.Length >1 ? a[1] : default(__Usual);
			if ( ! VulcanRTFuncs.Functions.IsInstanceOfUsual( oParent, "LEVELITEM" ))
			{
				global::Library.Functions.DebugOutput(  "ERROR - unable to add create child. parent is not LevelItem", oParent   );
				oResult = null;
			}
			else
			{
				LevelItem oLevelItem = (LevelItem) __Usual.ToObject(oParent);
				var oChild = new ZoneType(0, "", (Project)__Usual.ToObject(oProject));
				// The parent derives a child name from the localized caption.
				oChild.Name = oLevelItem.GetValidChildName( Language.GetLang("LANG_NEW_ZONETYPE") );
				oLevelItem.AppendChild( oChild );
				// Flags are reset after Name is set, so the child counts as new rather than
				// changed.
				oChild.HasChanged =false;
				oChild.IsNew =true;
				oResult = oChild;
			}
			return oResult;
		}

		[ClipperCallingConvention(new string[] { })]
		public override LevelItem GetAll(params __Usual[] a)
		{
			LevelItem oResult;
			SQLQuery oQuery;
			var oZoneFactory = new ZoneFactory(this.oProject);
			var oZoneTypeFactory = new ZoneTypeFactory(this.oProject);
			var oZoneType = (ZoneType)null;
			var oZone = (Zone)null;
			var oTopItem = new ZoneTopItem(0, Languages.Language.GetLang("LANG_ZONES"), this.oProject);
					
			oQuery = new SQLQuery(this.oProject.Connection, oZoneTypeFactory.Query, (__Array)null, false);
			if ( ! oQuery.Success )		
			{
				oQuery.Close();
				// On query failure an empty root is returned rather than null.
				oResult = oTopItem;
			}
			else
			{
				while (! oQuery.EOF )				
				{
					oZoneType = (ZoneType) oZoneTypeFactory.Create(oQuery,this.oProject);
					oTopItem.AppendChild( oZoneType );
					oQuery.Skip(1);
				}
				oQuery.Close();
				oQuery = new SQLQuery(this.oProject.Connection, oZoneFactory.Query, (__Array)null, false);
				if ( ! oQuery.Success )		
				{
					oQuery.Close();
					oResult = oTopItem;
				}
				else
				{
					while (! oQuery.EOF )					
					{
						oZone = (Zone) oZoneFactory.Create(oQuery,this.oProject);
						// AScan returns a 1-based position, or 0 when no type matches; hence
						// nPos-1 below.
						var nPos = (int) VulcanRTFuncs.Functions.AScan(  oTopItem.Children, new ZoneTypeNameBlock( oZone )  );
						if ( nPos == 0 )	
						{
							// A single zone whose type is not among the loaded zone types aborts
							// the whole load.
							throw new ApplicationException(string.Format( "Unable to get get parent for zone {0}, type {1}", oZone.Name, oZone.ZoneTypeName ) );
						}
						oZoneType = (ZoneType) __Usual.ToObject( oTopItem.Children.__GetElement(nPos-1) );
						oZoneType.AppendChild( oZone );
						oQuery.Skip(1);
					}
					oQuery.Close();
					oResult = oTopItem;
				}
			}
			return oResult;
		}

		/// <summary>
		/// Codeblock that matches a child by comparing its Name with the zone's ZoneTypeName.
		/// </summary>
		private sealed class ZoneTypeNameBlock : Codeblock
		{
			private readonly Zone oZone;

			internal ZoneTypeNameBlock(Zone oZone)
				: base(1)
			{
				this.oZone = oZone;
			}

			public override __Usual Eval(params __Usual[] a)
			{
				var x = Codeblock._BlockArg(a, 0);
				// The zone is not yet appended, so ZoneTypeName yields its zone_type column.
				return global::Library.Functions.StrEquals(  (string) VulcanRTFuncs.Functions.IVarGet(  __Usual.ToObject(x), "Name" ), this.oZone.ZoneTypeName );
			}
		}

	}

	#endregion


}
