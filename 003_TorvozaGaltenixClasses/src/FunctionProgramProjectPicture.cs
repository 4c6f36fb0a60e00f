/*
 * Saves project-level images, along with their cache element key, in
 * function_program_project_image under project_no. _GetItemId ignores the item it is given and
 * always returns the project's Number, so every picture of this kind belongs to the project
 * itself.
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
	public class FunctionProgramProjectPicture
	: DBItemPictureWithGUICacheElement
	{
		// Properties section
		public override Usual _GetItemId(DBItem oItem)
		{
			return oProject.Number;
		}

		public FunctionProgramProjectPicture(Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition, string cFlagNo, string cGroupNo, string cGroupElementNo) : base(oProject, nID, cTime, cUser, cNote, nPosition, cFlagNo, cGroupNo, cGroupElementNo)
		{
			_cTable = "function_program_project_image";
			_cItemAtt = "project_no";
		}
	}
}
