/*
 * Stores function-structure level images in function_program_function_structure_image, keyed by
 * level_id. _GetItemId uses the item set through ItemToGetIdFor when there is one, and otherwise
 * the item it is given. This lets a caller store a picture under a different level than the one
 * passed in.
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
	public class FunctionProgramLevelPicture
	: DBItemPictureWithGUICacheElement
	{
		// Properties section
		protected DBItem oItemToGetIdFor;
		public override Usual _GetItemId(DBItem oItem)
		{
			Usual nItemId;
			// Either item is cast to DBRecord, so it must be one for the ID to be read.
			if ((!(Empty(new Usual(( object )oItemToGetIdFor))) ? 1 : 0) != 0)
			{
				nItemId = ((DBRecord) oItemToGetIdFor).ID;
			}
			else
			{
				nItemId = ((DBRecord) oItem).ID;
			}
			return nItemId;
		}

		public FunctionProgramLevelPicture(Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition, string cFlagNo, string cGroupNo, string cGroupElementNo) : base(oProject, nID, cTime, cUser, cNote, nPosition, cFlagNo, cGroupNo, cGroupElementNo)
		{
			_cTable = "function_program_function_structure_image";
			_cItemAtt = "level_id";
		}

		public virtual DBItem ItemToGetIdFor
		{ 
			set
			{
				oItemToGetIdFor = value;
			}
		}
	}
}
