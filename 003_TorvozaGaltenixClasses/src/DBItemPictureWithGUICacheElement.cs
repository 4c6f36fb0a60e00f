/*
 * Stores a picture row that also carries a three-part key tying it to a dynamic GUI cache element:
 * flag number, group number and group element number. The key is set through the constructor or
 * the GroupElementCache setter, read back joined as CacheElementNo, and written to the flag_no,
 * group_no and group_element_no columns when _SaveImage inserts the image row. Subclasses set
 * _cTable and _cItemAtt to pick the table and the owning item column.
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
	public class DBItemPictureWithGUICacheElement
	: DBItemPicture
	{
		// Properties section
		protected string cFlagNo = "";
		protected string cGroupNo = "";
		protected string cGroupElementNo = "";

		public DBItemPictureWithGUICacheElement(Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition, string cFlagNo, string cGroupNo, string cGroupElementNo) : base(oProject, nID, cTime, cUser, cNote, nPosition)
		{
			// Values that Empty reports as empty are stored as "", so CacheElementNo and the
			// insert get a string.
			this.cFlagNo = !Empty(cFlagNo) ? cFlagNo : "";
			this.cGroupNo = !Empty(cGroupNo) ? cGroupNo : "";
			this.cGroupElementNo = !Empty(cGroupElementNo) ? cGroupElementNo : "";
		}

		public override bool _SaveImage(byte[] oFile, Usual uItemID)
		{
			bool lRet;
			// The new id comes from a sequence named after the table plus _id_seq. uID takes that
			// value even if the insert below then fails.
			Array aSeqParams = new Array(new Usual[]{( Usual )$"{_cTable}_id_seq"});
			SQLQuery oQuery = new SQLQuery(oProject.Connection,"SELECT nextval(?)",aSeqParams,false);
			if ((!(oQuery.Success) ? 1 : 0) != 0)
			{
				oQuery.Close();
				lRet = false;
			}
			else
			{
				uID = oQuery.FieldGet(1);
				oQuery.Close();
				Array aInsertParams = new Array(new Usual[]{uID,uItemID,new Usual(( object )oFile),nPosition,cNote,cFlagNo,cGroupNo,cGroupElementNo});
				Array aInsertFlags = new Array(new Usual[]{false,false,false,false,false,true,true,true});
				oQuery = new SQLQuery(oProject.Connection,$"INSERT INTO {_cTable} (id,{_cItemAtt}, {_cImageAtt}, position, note, flag_no, group_no, group_element_no) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",aInsertParams,aInsertFlags);
				if ((!(oQuery.Success) ? 1 : 0) != 0)
				{
					oQuery.Close();
					lRet = false;
				}
				else
				{
					oQuery.Close();
					lRet = true;
				}
			}
			return lRet;
		}

		public virtual string CacheElementNo
		{ 
			get
			{
				string cCacheElementNo;
				// The parts are joined without a separator, so flag "A", group "1" and element
				// "02" give "A102".
				cCacheElementNo = cFlagNo + cGroupNo + cGroupElementNo;
				return cCacheElementNo;
			}
		}

		public virtual global::Domain.DynGui.GroupElementCache GroupElementCache
		{ 
			set
			{
				// An empty cache clears all three key parts. Otherwise they are copied from the
				// cache's group flag, its group and the element itself.
				if ((Empty(new Usual(( object )value)) ? 1 : 0) != 0)
				{
					cFlagNo = "";
					cGroupNo = "";
					cGroupElementNo = "";
				}
				else
				{
					cFlagNo = value.Group.Flag.FlagNo;
					cGroupNo = value.Group.GroupNo;
					cGroupElementNo = value.GroupElementNo;
				}
			}
		}
	}
}
