/*
 * Three comparison items share one pattern: each subclasses IfcCompareLevelItem and overrides
 * Items to return an array from an IfcRoomReader built over the item's project.
 * RoomsInDbNotInModel returns GetRoomsWithNoSpaces, SpacesInModelNotInDb returns
 * GetSpacesWithNoRooms, and SpacesInModelWithDupicateNames returns GetSpacesWithDuplicateNames.
 * The constructors only pass name, project and id to the base class.
 */
using System;
using Vulcan;
using Vulcan.VO;


using Torvoza.Galtenix.ProjectLibrary.IFC;

using Vo.ProjectLibrary;
using Vo.Library;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Language;
using IfcCompareLevelItem = WindowsLib.ProjectWindows.IfcCompareLevelItem;

namespace Torvoza.Galtenix.ProjectLibrary
{
    using Language = Torvoza.Galtenix.Language.Language;
	public class RoomsInDbNotInModel : IfcCompareLevelItem
	{
		public RoomsInDbNotInModel(__Usual cName, __Usual oProject, __Usual cStrId) : base(cName, oProject, cStrId) { }

		public override Vulcan.__Array Items
		{
			get
			{
				// A new reader is built on every get and nothing is cached, so each read of Items
				// recomputes the list from the project's current state.
				var oReader = new IfcRoomReader(__Usual.op_Implicit(this.oProject));
				var aIfcSpaces = oReader.GetRoomsWithNoSpaces();
				return aIfcSpaces;
			}
		}
	}

	public class SpacesInModelNotInDb : IfcCompareLevelItem
	{
		public SpacesInModelNotInDb(__Usual cName, __Usual oProject, __Usual cStrId) : base(cName, oProject, cStrId) { }

		public override Vulcan.__Array Items
		{
			get
			{
				// As with the other items, the reader is rebuilt per access, so the result
				// reflects the project at the time Items is read.
				var oReader = new IfcRoomReader(__Usual.op_Implicit(this.oProject));
				var aIfcSpaces = oReader.GetSpacesWithNoRooms();
				return aIfcSpaces;
			}
		}
	}

	public class SpacesInModelWithDupicateNames : IfcCompareLevelItem
	{
		public SpacesInModelWithDupicateNames(__Usual cName, __Usual oProject, __Usual cStrId) : base(cName, oProject, cStrId) { }

		public override Vulcan.__Array Items
		{
			get
			{
				// The reader's array is returned unchanged, with no sorting or filtering here.
				var oReader = new IfcRoomReader(__Usual.op_Implicit(this.oProject));
				var aIfcSpaces = oReader.GetSpacesWithDuplicateNames();
				return aIfcSpaces;
			}
		}
	}
}
