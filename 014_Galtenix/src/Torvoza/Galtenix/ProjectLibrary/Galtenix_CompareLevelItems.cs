using System;
using Vulcan;
using Vulcan.VO;

using Schema = Torvoza.Galtenix.Schema;
using Project = Torvoza.Galtenix.Classes.Project;
using Data = Torvoza.Galtenix.Data;
using Language = Torvoza.Galtenix.Language.Language;
using Torvoza.Galtenix.Enum;
using Vo = VO;

using Torvoza.Galtenix.ProjectLibrary.IFC;
using Torvoza.Galtenix.ProjectLibrary.Helpers;

using Vo.ProjectLibrary;
using Vo.Library;
using Vo.Classes;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Exceptions;
using Torvoza.Galtenix.Handle.WPF;
using Torvoza.Galtenix.Domain.Entity;
using Torvoza.Galtenix.ProjectLibrary;
using GaltenixSchema = Torvoza.Galtenix.Schema;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Utils.Misc;
using Torvoza.Galtenix.Utils.Geo;
using Torvoza.Galtenix.Integration.Model;
using Torvoza.Galtenix.Integration.Excel.Source;
using Torvoza.Galtenix.Domain.Dto.CompareSource;
using Torvoza.Galtenix.Integration.Model.Services;
using Torvoza.Galtenix.Utils.List;

namespace Torvoza.Galtenix.ProjectLibrary
{
	/// <summary>
	/// Lists planned rooms that have no matching space in the imported model, as reported by
	/// IfcRoomReader.GetRoomsWithNoSpaces.
	/// </summary>
	public class RoomsInDbNotInModel : IfcCompareLevelItem
	{
		public override Vulcan.Array Items
		{
			// A new reader is built on every get, so each read of Items queries the project again
			// rather than returning a cached array.
			get
			{
				var oReader = new IfcRoomReader(this.oProject);
				var aIfcSpaces = oReader.GetRoomsWithNoSpaces();
				return aIfcSpaces;
			}
		}
	}

	/// <summary>
	/// Lists spaces in the imported model that match no planned room.
	/// </summary>
	public class SpacesInModelNotInDb : IfcCompareLevelItem
	{
		public override Vulcan.Array Items
		{
			get
			{
				var oReader = new IfcRoomReader(this.oProject);
				var aIfcSpaces = oReader.GetSpacesWithNoRooms();
				return aIfcSpaces;
			}
		}
	}

	/// <summary>
	/// Lists model spaces whose names occur more than once, which keeps a space from being matched
	/// to a single room by name.
	/// </summary>
	public class SpacesInModelWithDupicateNames : IfcCompareLevelItem
	{
		public override Vulcan.Array Items
		{
			get
			{
				var oReader = new IfcRoomReader(this.oProject);
				var aIfcSpaces = oReader.GetSpacesWithDuplicateNames();
				return aIfcSpaces;
			}
		}
	}
}
