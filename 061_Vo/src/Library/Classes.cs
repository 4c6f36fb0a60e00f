/*
 * Describes list items that accept or reject item type codes, and a list window that builds list
 * view columns from parallel arrays and fills its rows from an SQL query. The column names,
 * fields, widths and type codes are assigned through properties. BuildListView then creates one
 * column per name, and FillListView walks the query, reading each cell's field through that
 * column's NameSym. Type codes decide alignment, price formatting and whether a cell stores a
 * numeric value. The owner window, or the list window itself, can supply descriptions, image
 * indexes and status-bar info through late-bound calls when it has those methods.
 */
using System;
using System.IO.Compression;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Threading.Tasks;
using System.Drawing.Printing;
using System.ServiceModel;
using System.Windows;
using System.Linq;
using Vulcan;
using Vulcan.Internal;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;
using VO = Vulcan.VO;
using Torvoza.Galtenix.Language;
using VulcanRTFuncs;
using __VO = VulcanRTFuncs.VOGlobals;
using __Core = VulcanRTFuncs.Core;
using __Functions = VulcanRTFuncs.Functions;
using Npgsql;
using Exception = System.Exception;
using System.Net.NetworkInformation;
using Torvoza.Galtenix.Library;
using System.ServiceModel.Description;
using Resources;
using VulcanVOWin32APILibrary;
using Task = System.Threading.Tasks.Task;
namespace Library;

/// <summary>
/// A descriptor whose IncludeItem accepts every type code, where the base class rejects every one.
/// </summary>
[StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = CharSet.Auto)]
public class AllListItemDesc : ListItemDesc
{
	public override bool IncludeItem(int nType)
	{
		bool result;
		result = true;
		return result;
	}
}

/// <summary>
/// Holds an item's name, index and occurrence index; the base IncludeItem returns false for any
/// type, so subclasses override it to select which item types to include.
/// </summary>
[StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ListItemDesc
{
	public virtual bool IncludeItem(int nType)
	{
		bool result;
		result = false;
		return result;
	}

	public virtual int Index
	{
		get
		{
			int result = this.nIndex;
			return result;
		}
		set
		{
			this.nIndex = value;
		}
	}

	public virtual string Name
	{
		get
		{
			string result = this.cName;
			return result;
		}
	}

	public virtual uint OccurrenceIndex
	{
		get
		{
			uint result = this.nOccurrenceIndex;
			return result;
		}
		set
		{
			this.nOccurrenceIndex = value;
		}
	}

	/// <summary>
	/// The optional first argument is cast to a string and becomes cName, replacing the empty
	/// default set just before.
	/// </summary>
	[ClipperCallingConvention(new string[] { "cName" })]
	public ListItemDesc(params __Usual[] args)
	{
		__Usual uCol = default(__Usual);
		if (args != null && args.Length >= 1)
		{
			uCol = args[0];
		}
		this.cName = "";
		this.cName = (string)uCol;
	}

	protected string cName;

	protected int nIndex;

	protected uint nOccurrenceIndex;
}

[StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ListWindow : ListWindowCommon
{
	public ListWindow(params __Usual[] args) : base(args) { }

	public override bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle)
	{
		bool result;
		try
		{
			// The header text is cListHeader when that is not empty, otherwise the window caption.
			oWriter.AppendHeader((string)((!__Functions.Empty((__Usual)this.cListHeader)) ? (__Usual)this.cListHeader : this.Caption), nHeaderStyle);
			oWriter.FillGeneratedInfo();
			oWriter.WriteListWindow(this, this.ListViewColumNames, this.ListViewColumType);
			result = true;
		}
		catch (ExcelWrapperException ex)
		{
			new Vulcan.VO.ErrorBox(__Usual._NIL, ex.Message).Show();
			result = false;
		}
		return result;
	}

	public override __Array ListViewColumNames
	{
		get
		{
			__Array result = this.aListViewColumNames;
			return result;
		}
		set
		{
			this.aListViewColumNames = value;
		}
	}

	/// <summary>
	/// Write-only; the stored field and width arrays are read only by BuildListView.
	/// </summary>
	public override __Array ListViewColumFields
	{
		set
		{
			this.aListViewColumFields = value;
		}
	}

	public override __Array ListViewColumWidth
	{
		set
		{
			this.aListViewColumWidth = value;
		}
	}

	public override __Array ListViewColumType
	{
		get
		{
			__Array result = this.aListViewColumType;
			return result;
		}
		set
		{
			this.aListViewColumType = value;
		}
	}

	protected __Array aListViewColumNames;

	protected __Array aListViewColumFields;

	protected __Array aListViewColumWidth;

	protected __Array aListViewColumType;

	[ClipperCallingConvention(new string[] { })]
	public override void BuildListView(params __Usual[] args)
	{
		// The column count comes from the names array, so the fields and widths arrays must have
		// at least as many elements.
		uint nColumnCount = __Functions.ALen(this.aListViewColumNames);
		for (uint nCol = 1u; nCol <= nColumnCount; nCol++)
		{
			// Columns are numbered from 1 but __GetElement indexes from 0, so column 1 reads
			// element 0.
			int nPos = (int)nCol - 1;
			Vulcan.VO.ListViewColumn oCol = new Vulcan.VO.ListViewColumn();
			__Usual uField = this.aListViewColumFields.__GetElement(nPos);
			if (__Functions.IsString(uField))
			{
				oCol.NameSym = (__Usual)__Functions.String2Symbol((string)uField);
			}
			else if (__Functions.IsArray(uField))
			{
				string cFirst = __Functions.AsString(this.aListViewColumFields.__GetElement(new int[] { nPos, 0 }));
				string cSecond = __Functions.AsString(this.aListViewColumFields.__GetElement(new int[] { nPos, 1 }));
				oCol.NameSym = (__Usual)__Functions.String2Symbol(string.Concat(cFirst, cSecond));
			}
			oCol.Caption = this.aListViewColumNames.__GetElement(nPos);
			oCol.Width = this.aListViewColumWidth.__GetElement(nPos);
			// The type array is optional; when it is empty, every column keeps its default
			// alignment.
			if (!__Functions.Empty((__Usual)this.aListViewColumType))
			{
				__Usual uType = this.aListViewColumType.__GetElement(nPos);
				if (uType == (__Usual)"N" || uType == (__Usual)"Price" || uType == (__Usual)"R" || uType == (__Usual)"I" || uType == (__Usual)"IP")
				{
					oCol.Alignment = (__Usual)1u;
				}
			}
			this.oListView.AddColumn(oCol);
		}
	}

	[ClipperCallingConvention(new string[] { "oQueryIn", "lClear" })]
	public override __Usual FillListView(params __Usual[] args)
	{
		__Usual result;
		__Usual oQueryIn = default(__Usual);
		__Usual lClear = default(__Usual);
		if (args != null && args.Length >= 1)
		{
			oQueryIn = args[0];
			if (args.Length >= 2)
			{
				lClear = args[1];
			}
		}
		SQLQuery oSQLQuery = (SQLQuery)__Usual.ToObject(oQueryIn);
		__Functions.Default(ref lClear, true);
		// With an empty query, or an object that is not an SQLQUERY, the method returns NIL and
		// leaves the list untouched.
		if (__Functions.Empty(oSQLQuery) || !__Functions.IsInstanceOf(oSQLQuery, "SQLQUERY"))
		{
			result = __Usual._NIL;
		}
		else
		{
			Vulcan.VO.ListViewItem oLVItem;
			int nItemCount = (int)this.oListView.ItemCount;
			// lClear defaults to true, so existing rows are deleted unless false is passed, in
			// which case new rows are appended after them.
			if (nItemCount > 0 && (bool)lClear)
			{
				this.oListView.DeleteAll(new __Usual[0]);
			}
			// The count comes from the list view's columns, so those columns must be built before
			// rows are filled.
			uint nColumnCount = (uint)this.oListView.ColumnCount;
			while (!oSQLQuery.EOF)
			{
				oLVItem = new Vulcan.VO.ListViewItem();
				__Symbol symField;
				__Usual uValue;
				uint nCol;
				for (nCol = 1u; nCol <= nColumnCount; nCol++)
				{
					symField = (__Symbol)__Functions.IVarGet(__Usual.ToObject(this.oListView.GetColumn(nCol)), "NameSym");
					uValue = oSQLQuery.FieldGetByName(__Functions.Symbol2String(symField));
					// A Price column shows the value as a float formatted with "999,999,999"; a
					// NIL or blank value shows a single space.
					if (!__Functions.Empty((__Usual)this.aListViewColumType) && __Functions.ALen(this.aListViewColumType) >= nCol && this.aListViewColumType.__GetElement((int)nCol - 1) == (__Usual)"Price")
					{
						if (__Usual.__InexactNotEquals(uValue, __Usual._NIL) && __Functions.Trim(__Functions.AsString(uValue)).Length != 0)
						{
							oLVItem.SetText(__Functions.Transform(Library.Functions.FromDBToFloat(uValue), "999,999,999"), symField);
						}
						else
						{
							oLVItem.SetText(" ", symField);
						}
					}
					else
					{
						// Dates are formatted, logicals become the localized yes or no, and any
						// other value becomes a string with CRLF replaced by ";" to keep it on one
						// line.
						if (__Functions.IsDate(uValue))
						{
							oLVItem.SetText(Library.Functions.FormatDateString(uValue), symField);
						}
						else
						{
							if (__Functions.IsLogic(uValue))
							{
								oLVItem.SetText((bool)uValue ? Torvoza.Galtenix.Language.Language.GetLang("LANG_YES") : Torvoza.Galtenix.Language.Language.GetLang("LANG_ANSWER_NO"), symField);
							}
							else
							{
								oLVItem.SetText(__Functions.StrTran(Library.Functions.FromDBToString(uValue), "\r\n", ";"), symField);
							}
						}
					}
					// The stored value is first the string form; for N and Price columns it is
					// overwritten with the float form.
					oLVItem.SetValue(Library.Functions.FromDBToString(oSQLQuery.FieldGetByName(__Functions.Symbol2String(symField))), symField);
					if (!__Functions.Empty((__Usual)this.aListViewColumType) && __Functions.ALen(this.aListViewColumType) >= nCol && (this.aListViewColumType.__GetElement((int)nCol - 1) == (__Usual)"N" || this.aListViewColumType.__GetElement((int)nCol - 1) == (__Usual)"Price"))
					{
						oLVItem.SetValue(Library.Functions.FromDBToFloat(oSQLQuery.FieldGetByName(__Functions.Symbol2String(symField))), symField);
					}
				}
				// When this window defines GETLISTITEMDESC, the first column's value is replaced
				// by the description it returns for the current row, and an empty text becomes a
				// space.
				if (__Functions.IsMethod(this, "GETLISTITEMDESC"))
				{
					if (nColumnCount != 0u)
					{
						symField = (__Symbol)__Functions.IVarGet(__Usual.ToObject(this.oListView.GetColumn(1)), "NameSym");
						oLVItem.SetValue(__Functions.Send(this, new __Symbol("GETLISTITEMDESC"), oSQLQuery, Library.Functions.FromDBToString(oSQLQuery.FieldGetByName(__Functions.Symbol2String(symField)))), symField);
						if (__Functions.Empty(oLVItem.GetText(symField)))
						{
							oLVItem.SetText(" ", symField);
						}
					}
				}
				// When a checkbox field is named, each row's checked state comes from that field
				// as a logical.
				if (!__Functions.Empty((__Usual)this.cCheckBoxValueField))
				{
					oLVItem.Checked = Library.Functions.FromDBToLogic(oSQLQuery.FieldGetByName(this.cCheckBoxValueField));
				}
				if (__Functions.IsMethod(__Usual.ToObject(this.Owner), "GETIMAGEINDEX"))
				{
					oLVItem.ImageIndex = __Functions.__InternalSend(this.Owner, "GetImageIndex", oSQLQuery);
				}
				// Checked after the owner, so when both define GETIMAGEINDEX the window's own
				// result wins.
				if (__Functions.IsMethod(this, "GETIMAGEINDEX"))
				{
					oLVItem.ImageIndex = __Functions.Send(this, new __Symbol("GETIMAGEINDEX"), oSQLQuery);
				}
				// The owner receives status-bar info once per row and is flushed once after the
				// loop.
				if (__Functions.IsMethod(__Usual.ToObject(this.Owner), "GENERATESTATUSBARINFO"))
				{
					__Functions.__InternalSend(this.Owner, "GenerateStatusBarInfo", oSQLQuery, this);
				}
				// ItemIndex receives the row position the item takes when appended.
				oLVItem.ItemIndex = (int)this.oListView.ItemCount + 1;
				this.oListView.AddItem(oLVItem);
				// Advances the query to the next row; the loop ends when the query reaches EOF.
				oSQLQuery.Skip(1);
			}
			// After filling, the first row is selected and focused when the list has any rows.
			if (this.oListView.ItemCount > (__Usual)0)
			{
				oLVItem = (Vulcan.VO.ListViewItem)__Usual.ToObject(this.oListView.GetItemAttributes(1));
				oLVItem.Selected = true;
				oLVItem.Focused = true;
				this.oListView.SetItemAttributes(oLVItem);
			}
			if (__Functions.IsMethod(__Usual.ToObject(this.Owner), "FLUSHSTATUSBARINFO"))
			{
				__Functions.__InternalSend(this.Owner, "FlushStatusBarInfo", this);
			}
			result = __Usual._NIL;
		}
		return result;
	}
}
