/*
 * Represents a diagram picture that is only read. It loads image bytes from the diagram table by
 * id, reports itself as not editable, and treats Save and Delete as successful without touching
 * the database.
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
	public class FunctionProgramDiagramPicture
	: DBItemPicture
	{
		public FunctionProgramDiagramPicture( Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition) : base(oProject, nID, cTime, cUser, cNote, nPosition)
		{
			this.oProject = oProject;
			// An nID of 0 counts as empty, which leaves uID and the other fields as the base
			// constructor set them.
			if ((Empty(nID) ? 0 : 1) != 0)
			{
				uID = nID;
				this.cUser = cUser;
				this.cTime = cTime;
				this.cNote = cNote;
			}
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
		public override bool Delete( params Usual[] aArgs)
		{
			bool lRet;
			lRet = true;
			return lRet;
		}

		public override bool Editable
		{ 
			get
			{
				bool retVal;
				retVal = false;
				return retVal;
			}
		}

		public override bool Save()
		{
			bool lRet;
			lRet = true;
			return lRet;
		}

		protected override byte[] GetBytesFromDb()
		{
			byte[] oFile;
			byte[] oRet = null;
			// Returns null when there is no id, when the query fails or when no row matches.
			// Otherwise the first column is cast to a byte array.
			if ((Empty(uID)) ? false : true)
			{
				SQLQuery oQuery = new SQLQuery(oProject.Connection,"SELECT image FROM diagram WHERE id=?",new Array(new Usual[]{uID}),false);
				if (((!(oQuery.Success)) ? 0 : ((oQuery.EOF) ? 0 : 1)) != 0)
				{
					oRet = ( byte[] ) Usual.ToObject(oQuery.FieldGet(1));
				}
				oQuery.Close();
			}
			oFile = oRet;
			return oFile;
		}
	}
}
