using System;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
using Symbol = Vulcan.__Symbol;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Data;
using Torvoza.Galtenix.GUI;
using Torvoza.Galtenix.Languages;
using Torvoza.Galtenix.Content;
using Torvoza.Galtenix.Environment;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.TempData;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.Modules;
using Vo.Library;
using Vo.Library.TabPane;
using Vo.Library.Attribute;
using Torvoza.Galtenix.Library.GUI;
using Vo.Library.GUI;
using Vo.Library.Classes;
using Vo.Library.Document;
using Vo.Library.Attach;
using Vo.Library.Print;
using Vo.Library.Res;
using Vo.Library.Crm;
using Vo.Library.DataConnector;
using Vo.Library.Browser;
namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Note on a function-structure level, stored by level_id.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class FunctionProgramRoomLevelElementNote : FunctionProgramElementNote
	{
		public FunctionProgramRoomLevelElementNote( int nId, Project oProject, string cFlagNo, string cGroupNo, string cGroupElementNo, RoomLevel oRoomLevel) : base(nId, oProject, cFlagNo, cGroupNo, cGroupElementNo)
		{
			cNoteTable = "function_program_function_structure_element_note";
			cRoomLevelIdAttribute = "level_id";
			// The level ID is taken once at construction; a level not yet saved may give an empty
			// ID here.
			Array aLevelParams = new Array(new Usual[]{((DBRecord) oRoomLevel).ID});
			aRoomLevelIdParams = aLevelParams;
		}
	}
}
