/*
 * Note for a cache element owned by a room level. Rows go to
 * function_program_function_structure_element_note with level_id as the owner column. The level's
 * ID is read once, when the note is built, by casting oRoomLevel to DBRecord.
 */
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
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix.View;
using Vo.Library;
namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class FunctionProgramRoomLevelElementNote : FunctionProgramElementNote
	{
		public FunctionProgramRoomLevelElementNote( int nId, Project oProject, string cFlagNo, string cGroupNo, string cGroupElementNo, RoomLevel oRoomLevel) : base(nId, oProject, cFlagNo, cGroupNo, cGroupElementNo)
		{
			cNoteTable = "function_program_function_structure_element_note";
			cRoomLevelIdAttribute = "level_id";
			Array aLevelParams = new Array(new Usual[]{((DBRecord) oRoomLevel).ID});
			aRoomLevelIdParams = aLevelParams;
		}
	}
}
