/*
 * Note for a cache element owned by the current project. It uses the
 * function_program_project_element_note table, with project_no as the owner column and the
 * project's Number, taken when the note is constructed, as the owner value.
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
	public class FunctionProgramProjectElementNote : FunctionProgramElementNote
	{
		public FunctionProgramProjectElementNote( int nId, Project oProject, string cFlagNo, string cGroupNo, string cGroupElementNo) : base(nId, oProject, cFlagNo, cGroupNo, cGroupElementNo)
		{
			cNoteTable = "function_program_project_element_note";
			cRoomLevelIdAttribute = "project_no";
			Array aProjectParams = new Array(new Usual[]{this.oProject.Number});
			aRoomLevelIdParams = aProjectParams;
		}
	}
}
