/*
 * Keeps a project's room lookup lists and reads each one from the database only on first use:
 * description attribute fields, standard description fields, sqm names, measurement types and the
 * zone tree, each guarded by its own Read flag. Room names, and the descriptions allowed for each
 * name, live in an ObservableCollection and a Hashtable of ObservableCollections. These are loaded
 * together, extended in alphabetical position, and renamed in both database and memory.
 * InvalidateRoomNamesAndDescriptions empties them so the next read reloads, and signals
 * CollectionChanged subscribers with a Reset. Equipment list types come from the project cache
 * instead.
 */
using System;
using System.Collections;  //Hashtable
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Vo.Library;
using Library;
using Torvoza.Galtenix.Library;
using Languages;
using Torvoza.Galtenix.SQL;
using Domain;

namespace Torvoza.Galtenix.Classes
{
	public class RoomPreferencesManager
	{
		protected Project oProject;
		//Vector for the list of description attributes
		protected Vulcan.__Array aRoomDescriptionAttributeNames;
		//Vector for the list of standard description attributes
		protected Vulcan.__Array aStandardRoomDescriptionAttributeNames;
		protected Vulcan.__Array aRoomSqmNames;
		protected Vulcan.__Array aRoomMeasurementTypes;
		protected Boolean lRoomDescriptionAttributeNamesRead;
		protected Boolean lStandardRoomDescriptionAttributeNamesRead;
		protected Boolean lRoomSqmNamesRead;
		protected Boolean lRoomMeasurementTypesRead;
		protected Boolean lZonesRead;
		protected ZoneTopItem oZoneTopItem;

		/// <summary>
		/// Set by LoadRoomNameAndDescription and cleared by ClearRoomNamesAndDescriptions.
		/// RoomNames, RoomNamesCollection and ReplaceRoomDescription load on demand while it is
		/// false.
		/// </summary>
		private Boolean lRoomNameAndDescriptionsLoaded;
		/// <summary>
		/// Assigned only in the constructor and cleared and refilled in place afterwards, so
		/// observers bound through RoomNamesCollection keep seeing changes.
		/// </summary>
		private ObservableCollection<String> oRoomNames;
		/// <summary>
		/// Maps each room name to its own ObservableCollection of descriptions. Keys are compared
		/// case-sensitively by the default Hashtable.
		/// </summary>
		private Hashtable oRoomNameToDescriptionMap;
		/// <summary>
		/// Backs the CollectionChanged event and is raised only by
		/// InvalidateRoomNamesAndDescriptions.
		/// </summary>
		private NotifyCollectionChangedEventHandler oRoomNamesChangedEventHandler;

		internal RoomPreferencesManager(Project oProject)
		{
			lRoomNameAndDescriptionsLoaded = false;
			this.oProject = oProject;
			this.lRoomDescriptionAttributeNamesRead = this.lRoomSqmNamesRead = this.lRoomMeasurementTypesRead = this.lZonesRead = false;
			this.oRoomNames = new ObservableCollection<String>();
			this.oRoomNameToDescriptionMap = new Hashtable();
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void ClearEquipmentLists(params __Usual[] a)
		{
            
			// Calls the project cache's ClearCache for EquipmentListType. EquipmentListTypes reads
			// its list from that same cache.
			oProject.Cache.ClearCache<Domain.EquipmentListType>();
		}

		public virtual __Array StandardRoomDescriptionAttributeNames
		{
			get
			{
				if (!this.lStandardRoomDescriptionAttributeNamesRead)
				{
					// The flag is set before the query runs, so a failed read is not retried. This
					// call returns null, and later calls return the field without querying again.
					this.lStandardRoomDescriptionAttributeNamesRead = true;
					SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM standard_room_description_field ORDER BY position,name", new __Array(new __Usual[0]), false);
					//Convert sql data to cache data
					if (!oQuery.Success)
					{
						oQuery.Close();
						return null;
					}
					aStandardRoomDescriptionAttributeNames = new __Array(new __Usual[0]);
					while (!oQuery.EOF)
					{
						// Each row becomes a one-field group element named after the row: a string
						// field whose read-only state comes from read_only. The array holds
						// {element, id} pairs in position-then-name order.
						var oElementCache = new Domain.DynGui.GroupElementCache(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")));
						var oField = new Domain.DynGui.FieldCache(oElementCache);
                        
						oField.ReadOnly = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("read_only"));
						oField.OwnerAlignment = 1152;
						oField.Type = Infrastructure.FieldDataType.String;
						oElementCache.AddField(oField);
						VulcanRTFuncs.Functions.AAdd(aStandardRoomDescriptionAttributeNames, new __Array(new __Usual[] { __Usual.op_Implicit(oElementCache), oQuery.FieldGetByName("id") }));
						oQuery.Skip(1);
					}
					oQuery.Close();
				}
				return aStandardRoomDescriptionAttributeNames;
			}
		}

		public virtual IList<Domain.EquipmentListType> EquipmentListTypes
		{
			get
			{
				// Builds a new list from the cache on each call, so each lookup below walks the
				// full set.
				return oProject.Cache.Items<Domain.EquipmentListType>().ToList();
			}
		}

		/// <summary>The project's equipment list type with this id; null when there is none.</summary>
		public virtual Domain.EquipmentListType EquipmentListTypeByID(int nId)
		{
			return EquipmentListTypes.FirstOrDefault(t => t.Id == nId);
		}

		/// <summary>The project's equipment list type of this name (the importers read it from a column or a
		/// choice); null when there is none.</summary>
		public virtual Domain.EquipmentListType EquipmentListTypeByName(string cName)
		{
			// The match is exact and case-sensitive, and the first match wins when names repeat.
			return EquipmentListTypes.FirstOrDefault(t => t.Name == cName);
		}

		public virtual __Array RoomDescriptionAttributeNames
		{
			get
			{
				if (this.lRoomDescriptionAttributeNamesRead)
					return aRoomDescriptionAttributeNames;
				// Same flag rule as the standard fields: a failed query returns null and is not
				// run again.
				this.lRoomDescriptionAttributeNamesRead = true;
				SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM room_description_field ORDER BY position,name", new __Array(new __Usual[0]), false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					return null;
				}
				aRoomDescriptionAttributeNames = new __Array(new __Usual[0]);
				while (!oQuery.EOF)
				{
					VulcanRTFuncs.Functions.AAdd(aRoomDescriptionAttributeNames, new __Array(new __Usual[] { global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")), global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("read_only")), oQuery.FieldGetByName("id") })/*{cAttributeName,lReadOnly,nAttributeID}*/);
					oQuery.Skip(1);
				}
				oQuery.Close();
				return aRoomDescriptionAttributeNames;
			}
		}

		//-------------------- QUANTITIES -------------------------------

		//Returns array with info about room measurement types ({cText,nID,lReadOnly})
		public virtual Vulcan.__Array RoomMeasurementTypes
		{
			get
			{
				if (this.lRoomMeasurementTypesRead)
					return aRoomMeasurementTypes;
				this.lRoomMeasurementTypesRead = true;
				SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT id, name, read_only FROM room_measurement_type ORDER BY position, name", new __Array(new __Usual[0]), false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					global::Library.Functions.DebugOutput("Error getting room measurement types");
					return null;
				}
				aRoomMeasurementTypes = new __Array(new __Usual[0]);
				while (!oQuery.EOF)
				{
					VulcanRTFuncs.Functions.AAdd(aRoomMeasurementTypes, new __Array(new __Usual[] { (__Usual)oQuery.FieldGetByName("name"), (__Usual)oQuery.FieldGetByName("id"), (__Usual)oQuery.FieldGetByName("read_only") })/*{cText,nID,lReadOnly}*/);
					oQuery.Skip(1);
				}
				oQuery.Close();
				return aRoomMeasurementTypes;
			}
		}

		//-------------------- ROOM NAMES and ROOM DESCRIPTIONS -------------------------------

		public virtual __Array PossibleDescriptions(String cRoomName)
		{
			// Does not trigger loading. Before the names are loaded, or for an unknown name, it
			// returns null. Otherwise it returns a copy of the descriptions in their stored order,
			// which is empty when the name has none.
			if (oRoomNameToDescriptionMap.ContainsKey(cRoomName))
			{
				var colDescriptions = (ObservableCollection<String>)oRoomNameToDescriptionMap[cRoomName];
				var descriptionList = new __Array(new __Usual[0]);
				if (colDescriptions.Count > 0) {
					for (int i = 0; i <= colDescriptions.Count - 1; i++) {
						VulcanRTFuncs.Functions.AAdd(descriptionList, colDescriptions[i]);
					}
				}
				return descriptionList;
			}

			return null;
		}

		//return array of strings with room names
		public virtual __Array RoomNames {
			get
			{
				RoomPreferencesManager oThis = this;
				// A new array is filled on each read, so changes made to it do not reach the
				// manager.
				Vulcan.__Array aRoomNames = new __Array(new __Usual[0]);
				if (!lRoomNameAndDescriptionsLoaded)
				{
					oThis.LoadRoomNameAndDescription();
				}

				for (int i = 0; i <= oRoomNames.Count - 1; i++)
				{
					aRoomNames.Add(oRoomNames[i]);
				}

				return aRoomNames;
			}
		}

		[ClipperCallingConventionAttribute(new string[] { })]
		private void ClearRoomNamesAndDescriptions(params __Usual[] a)
		{
			// oRoomNames is emptied in place, so anything bound to RoomNamesCollection sees a
			// clear before the reload.
			lRoomNameAndDescriptionsLoaded = false;
			oRoomNames.Clear();
			oRoomNameToDescriptionMap.Clear();
		}

		//return observable collection of strings with room names
		public virtual ObservableCollection<String> RoomNamesCollection {
			get
			{
				RoomPreferencesManager oThis = this;
				if (!lRoomNameAndDescriptionsLoaded)
					oThis.LoadRoomNameAndDescription();

				// Returns the live collection, unlike RoomNames, which returns a copy.
				return oRoomNames;
			}
		}

		public virtual Vulcan.__Array RoomSqmAttributeNames
		{
			get
			{
				if (lRoomSqmNamesRead)
					return aRoomSqmNames;
				lRoomSqmNamesRead = true;
				// There is no ORDER BY, so entries come in database order as {nID, cAttributeName}
				// pairs. Caching follows the same flag rule as the other lists.
				SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM sqm_name", new __Array(new __Usual[0]), false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					return null;
				}
				aRoomSqmNames = new __Array(new __Usual[0]);
				while (!oQuery.EOF)
				{
					VulcanRTFuncs.Functions.AAdd(aRoomSqmNames, new __Array(new __Usual[] { oQuery.FieldGetByName("id"), oQuery.FieldGetByName("name") })/*{nID,cAttributeName}*/);
					oQuery.Skip(1);
				}
				oQuery.Close();
				return aRoomSqmNames;
			}
		}

		public virtual event NotifyCollectionChangedEventHandler CollectionChanged
		{
			add { oRoomNamesChangedEventHandler += value; }
			remove { oRoomNamesChangedEventHandler -= value; }
		}

		//Adds a room description combination
		public virtual void AddRoomDescription(String cRoomName, String cDescription)
		{
			new SQLQuery(oProject.Connection, "INSERT INTO room_name_description (name, description) VALUES (?,?)",
				new __Array(new __Usual[] {
					cRoomName,
					cDescription}), false).Close();

			ObservableCollection<String> colDescriptions;
			// A name not yet in the map gets a new empty collection registered under it.
			if (oRoomNameToDescriptionMap.ContainsKey(cRoomName))
			{
				colDescriptions = (ObservableCollection<String>)oRoomNameToDescriptionMap[cRoomName];
			}
			else
			{
				colDescriptions = new ObservableCollection<String>();
				((IDictionary)oRoomNameToDescriptionMap).Add(cRoomName, colDescriptions);
			}

			//sort alphabetically
			int iInsertAt = 0;
			// Inserts before the first entry that sorts after the new one, keeping the list in
			// CompareTo order. For example, {"a", "c"} plus "b" stops at index 1, while "d" finds
			// no such entry and is appended at Count. Equal entries stay ahead of the new one.
			if (colDescriptions.Count > 0)
			{
				iInsertAt = -1;
				for (int i = 0; i <= colDescriptions.Count - 1; i++)
				{
					if (colDescriptions[i].CompareTo(cDescription) > 0)
					{
						iInsertAt = i;
						break;
					}
				}
				if (iInsertAt == -1)
				{
					iInsertAt = colDescriptions.Count;
				}
			}
			colDescriptions.Insert(iInsertAt, cDescription);
		}

		//Adds a room to the Room Names list
		public virtual void AddRoomName(String cRoomName)
		{
			new SQLQuery(oProject.Connection, "INSERT INTO room_name VALUES (?)", new __Array(new __Usual[] { cRoomName }), false).Close();

			//sort alphabetically
			int iInsertAt = 0;
			if (oRoomNames.Count > 0)
			{
				iInsertAt = -1;
				for (int i = 0; i <= oRoomNames.Count - 1; i++)
				{
					if (oRoomNames[i].CompareTo(cRoomName) > 0)
					{
						iInsertAt = i;
						break;
					}
				}
				if (iInsertAt == -1)
				{
					iInsertAt = oRoomNames.Count;
				}
			}
			// Uses the same ordered insert as descriptions. The name must not already be a map
			// key, because Hashtable.Add throws ArgumentException for a duplicate; RoomNameExists
			// lets a caller check this first.
			oRoomNames.Insert(iInsertAt, cRoomName);
			((IDictionary)oRoomNameToDescriptionMap).Add(cRoomName, new ObservableCollection<String>());
		}

		public virtual Boolean RoomNameExists(String cRoomName)
		{
			// Checks only the loaded list, exactly and case-sensitively, without triggering a
			// load.
			return oRoomNames.IndexOf(cRoomName) > -1;
		}

		public virtual ZoneTopItem GetZoneTopItem(Boolean lUseCachedVersionIfPossible)
		{
			// Passing false always rebuilds the zone tree through ZoneTopItemFactory and replaces
			// the cached one.
			if (lUseCachedVersionIfPossible && lZonesRead)
				return oZoneTopItem;

			oZoneTopItem = (ZoneTopItem)new ZoneTopItemFactory(oProject).GetAll();
			lZonesRead = true;
			return oZoneTopItem;
		}

		public virtual Boolean RoomNameDescriptionExists(String cRoomName, String cDescription)
		{
			if (oRoomNameToDescriptionMap.ContainsKey(cRoomName))
			{
				var colDescriptions = (ObservableCollection<String>)oRoomNameToDescriptionMap[cRoomName];

				for (int i = 0; i <= colDescriptions.Count - 1; i++)
				{
					// Descriptions are compared ignoring case, so "Office" matches a stored
					// "office".
					if (String.Compare(cDescription, colDescriptions[i], true) == 0)
					{
						return true;
					}
				}
			}

			return false;
		}
		public virtual ObservableCollection<String> GetRoomDescriptions(String cRoomName)
		{
			if (oRoomNameToDescriptionMap.ContainsKey(cRoomName))
				return (ObservableCollection<String>)oRoomNameToDescriptionMap[cRoomName];

			return null;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void InvalidateRoomNamesAndDescriptions(params __Usual[] a)
		{
			RoomPreferencesManager oThis = this;
			oThis.ClearRoomNamesAndDescriptions();

			//make all objects reload room names (match button)
			if (oRoomNamesChangedEventHandler != null)
			{
				// Reset tells subscribers to re-read from scratch rather than apply a single
				// change.
				oRoomNamesChangedEventHandler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		//Renames the current Room Description
		public virtual Boolean ReplaceRoomDescription(Room oRoom, String cNewDescription)
		{
			RoomPreferencesManager oThis = this;
			var nCurrentIndex = -1;
			String cRoomName;
			ObservableCollection<String> colDescriptions;
			String cOldDescription = "";
			cRoomName = "";
			//use oRoom room name, since combobox text may already have been changed by user
			cRoomName = oRoom.Name;

			// An empty name or empty new description ends the call with false before anything is
			// loaded.
			if (VulcanRTFuncs.Functions.Empty(cRoomName) || VulcanRTFuncs.Functions.Empty(cNewDescription))
				return false;

			if (!lRoomNameAndDescriptionsLoaded)
			{
				oThis.LoadRoomNameAndDescription();
			}

			//find observable collection with possible replacements
			if (!oRoomNameToDescriptionMap.ContainsKey(cRoomName))
				return false;

			//get room colDescriptions
			colDescriptions = (ObservableCollection<String>)oRoomNameToDescriptionMap[cRoomName];

			//find index of id corresponding to RoomDescription
			for (int i = 0; i <= colDescriptions.Count - 1; i++)
			{
				// Looks for the new text among the name's current descriptions, ignoring case.
				// With {"office"} and new text "Office" it finds index 0. Text not already present
				// gives -1 and a false result.
				if (String.Compare(colDescriptions[i], cNewDescription, true) == 0)
				{
					nCurrentIndex = i;
					break;
				}
			}

			//handle new
			if (nCurrentIndex < 0)
				return false;

			cOldDescription = colDescriptions[nCurrentIndex];
			// Continuing that example, "office" and "Office" differ case-sensitively, so the
			// rename proceeds. Identical text returns false with no query.
			if (String.Compare(cOldDescription, cNewDescription, false) == 0)
				return false;

			var oQuery = new SQLQuery(oProject.Connection, "UPDATE room_name_description SET description =? WHERE name = ? AND description = ?", new __Array(new __Usual[] { cNewDescription, cRoomName, cOldDescription }), false);
			if (!oQuery.Success)
			{
				oQuery.Close();
				return false;
			}
			oQuery.Close();

			// Rooms that used the old text are updated too. If this second update fails, false is
			// returned although room_name_description already holds the new text.
			oQuery = new SQLQuery(oProject.Connection, "UPDATE room SET description = ? WHERE name = ? AND description = ?", new __Array(new __Usual[] { cNewDescription, cRoomName, cOldDescription }), false);
			if (!oQuery.Success)
			{
				oQuery.Close();
				return false;
			}
			oQuery.Close();

			//update room colDescriptions
			colDescriptions[nCurrentIndex] = cNewDescription;

			return true;
		}

		//Loads the room namelist and roomdescriptionlist from the database
		[ClipperCallingConvention(new string[] { })]
		private void LoadRoomNameAndDescription(params __Usual[] a)
		{
			RoomPreferencesManager oThis = this;
			SQLQuery oQuery;
			String cRoomName = "";
			String cRoomDescription = "";
			// Clearing first makes a reload replace the existing lists rather than append to them.
			oThis.ClearRoomNamesAndDescriptions();

			// The LEFT JOIN keeps names without descriptions, and ordering by name puts all rows
			// of one name next to each other for the grouping loop.
			oQuery = new SQLQuery(oProject.Connection, "SELECT name, description FROM room_name LEFT JOIN room_name_description USING (name) ORDER BY name, description", (__Array)null);
			if (!oQuery.Success)
			{
				oQuery.Close();
				return;
			}

			while (!oQuery.EOF)
			{
				cRoomName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));

				var colDescriptions = new ObservableCollection<String>();

				// Consumes the consecutive rows that share this name. For example, rows (Lab, a),
				// (Lab, b), (Office, c) give Lab {a, b} and then Office {c}.
				while (!oQuery.EOF && global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")) == cRoomName)
				{
					cRoomDescription = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description"));
					colDescriptions.Add(cRoomDescription);
					oQuery.Skip(1);
				}

				// The name is added to the list before the duplicate check. A name met in two
				// separate groups therefore appears twice in oRoomNames, while the map keeps only
				// its first collection and an error box is shown.
				oRoomNames.Add(cRoomName);
				if (!oRoomNameToDescriptionMap.Contains(cRoomName))
					oRoomNameToDescriptionMap.Add(cRoomName, colDescriptions);
				else
					global::Library.Functions.ErrorMsgBox("Error reading room names", "\"" + cRoomName + "\" already exists. May be caused by some different new line characters. Please remove it in the room name editor", null);
			}
			oQuery.Close();

			// Set only after a successful read. After a failed query the flag stays false, and the
			// next reader tries again.
			lRoomNameAndDescriptionsLoaded = true;
		}
	}
}
