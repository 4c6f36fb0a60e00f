/*
 * Shows a dialog tree of one flag's groups, elements and fields of type "l", from which the caller
 * picks one field. FillTreeView must run before the dialog is shown, because it builds the tree
 * and preselects a node. OK then keeps the chosen node in oSelectedItem only when that node sits
 * at field depth. After a result of 1, the caller reads Element, which turns the node's value into
 * three two-character codes. Cancel ends the dialog with 0.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using VulcanVOWin32APILibrary;
using VulcanVOSystemClasses;
using VulcanVOGUIClasses;
using Classes;
using Torvoza.Galtenix.Classes;

#pragma warning disable RCS1036

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class EnableByWindow : Vulcan.VO.DialogWindow
{
	public EnableByWindow(params Vulcan.__Usual[] args) : base(args) { }
	protected Explorer_TreeView oTreeView;

	/// <summary>
	/// Flag whose columns FillTreeView walks; it is stored from the method's argument.
	/// </summary>
	protected FlagCache oFlag;

	/// <summary>
	/// Set by OK. It is null when nothing or a node above field depth was chosen, which makes
	/// Element return an empty array.
	/// </summary>
	protected TreeViewItem oSelectedItem;

	[ClipperCallingConvention(new string[] { })]
	public virtual void Cancel(params __Usual[] _p_args)
	{
		EndDialog(0);
		return;
	}

	public virtual string[] Element
	{
		get
		{
			string[] Element;
			string cTag = "";
			// When nothing qualifying was picked, the result is an empty array, which the caller
			// treats as no choice.
			if (Empty(oSelectedItem))
			{
				Element = new string[0];
			}
			else
			{
				cTag = (string)oSelectedItem.Value;
				// The codes are taken from 1-based positions 7, 5 and 3, so they come out in
				// reverse order. For example, a value of "01020304" gives {"04","03","02"}.
				Element = new string[] { SubStr(cTag, 7, 2), SubStr(cTag, 5, 2), SubStr(cTag, 3, 2) };
			}
			return Element;
		}
	}

	public override void FillTreeView(FlagCache oFlag, FieldCache oCurrentFC)
	{
		TreeViewItem oTVIn;
		TreeViewItem oTVI;
		TreeViewItem oTVII;
		TreeViewItem oTVI2;
		__Symbol sSelectedSymbol = default;
		string cName = "";
		this.oFlag = oFlag;
		if (!(Empty(oFlag) || Empty(oCurrentFC)))
		{
			__Symbol sIndex;
			__Symbol sIndex2;
			__Symbol sToplevel = String2Symbol("top");
			oTVIn = new TreeViewItem(new __Usual[] { sToplevel, this.oFlag.Name, "0" });
			this.oTreeView.AddItem(new __Usual[] { new __Symbol("ROOT"), oTVIn });
			// One counter names the nodes of every level, so symbols stay unique. Nodes deleted
			// later still use up their numbers.
			int iTag = 0;
			uint totalColumns = ALen((__Array)this.oFlag.aColumns);
			for (uint columnCount = 1u; columnCount <= totalColumns; columnCount++)
			{
				__Array aColumn = (__Array)this.oFlag.aColumns.__GetElement((int)columnCount - 1);
				uint totalGroups = ALen(aColumn);
				for (uint groupCount = 1u; groupCount <= totalGroups; groupCount++)
				{
					GroupCache oGroup = (GroupCache)__Usual.ToObject(aColumn.__GetElement((int)groupCount - 1));
					if (oGroup.IsDeleted)
					{
						continue;
					}
					cName = oGroup.Label;
					if (Empty(cName))
					{
						// An unlabelled group shows its flag number followed by its group number.
						cName = this.oFlag.FlagNo + oGroup.GroupNo;
					}
					sIndex = String2Symbol(AsString(iTag++));
					// A group node's value is the column and group position, for example "2 3".
					oTVI = new TreeViewItem(new __Usual[] { sIndex, cName, AsString(columnCount) + " " + AsString(groupCount) });
					this.oTreeView.AddItem(new __Usual[] { sToplevel, oTVI });
					bool lAnyFieldFound = false;
					uint elementCount = ALen((__Array)oGroup.aElements);
					for (uint i = 1u; i <= elementCount; i++)
					{
						GroupElementCache oElement = (GroupElementCache)__Usual.ToObject(oGroup.aElements.__GetElement((int)i - 1));
						if (oElement.IsDeleted)
						{
							continue;
						}
						sIndex2 = String2Symbol(AsString(iTag++));
						// The element node's value is the concatenated flag, group and element
						// numbers.
						oTVII = new TreeViewItem(new __Usual[] { sIndex2, oElement.Label, this.oFlag.FlagNo + oGroup.GroupNo + oElement.GroupElementNo });
						this.oTreeView.AddItem(new __Usual[] { sIndex, oTVII });
						bool lFieldFound2 = false;
						uint fieldCount = ALen((__Array)oElement.aFields);
						for (uint j = 1u; j <= fieldCount; j++)
						{
							FieldCache oField = (FieldCache)__Usual.ToObject(oElement.aFields.__GetElement((int)j - 1));
							if (!oField.IsDeleted && __StringEquals(oField.Type, "l"))
							{
								lFieldFound2 = true;
								lAnyFieldFound = true;
								__Symbol sFieldSymbol = String2Symbol(AsString(iTag++));
								// A field node's value adds the field number, and Element later
								// slices this string.
								oTVI2 = new TreeViewItem(new __Usual[] { sFieldSymbol, oField.Label, this.oFlag.FlagNo + oGroup.GroupNo + oElement.GroupElementNo + oField.FieldNo });
								this.oTreeView.AddItem(new __Usual[] { sIndex2, oTVI2 });
								// Only flag, group and element are compared. Any field in
								// oCurrentFC's element therefore matches, and the last one added
								// is the one selected.
								if (oField.FlagNo == oCurrentFC.FlagNo && oField.GroupNo == oCurrentFC.GroupNo && oField.GroupElementNo == oCurrentFC.GroupElementNo)
								{
									sSelectedSymbol = sFieldSymbol;
								}
							}
						}
						// Element nodes are added before their fields are known, so an element
						// with no qualifying field is removed afterwards.
						if (!lFieldFound2)
						{
							this.oTreeView.DeleteItem(new __Usual[] { sIndex2 });
						}
					}
					// A group is removed when none of its elements kept a qualifying field.
					if (!lAnyFieldFound)
					{
						this.oTreeView.DeleteItem(new __Usual[] { sIndex });
					}
				}
			}
			this.oTreeView.Expand(new __Usual[] { sToplevel });
			if (!Empty(sSelectedSymbol))
			{
				this.oTreeView.EnsureVisible(new __Usual[] { sSelectedSymbol });
				this.oTreeView.SelectItem(new __Usual[] { sSelectedSymbol });
			}
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void OK(params __Usual[] _p_args)
	{
		oSelectedItem = (TreeViewItem)__Usual.ToObject(oTreeView.GetSelectedItem());
		TreeViewItem oTVI = oSelectedItem;
		if (Empty(oTVI))
		{
			return;
		}
		// The loop climbs at most three parents. A field node has element, group and top above it,
		// so it keeps its selection. A node reaching an empty parent sooner is cleared, and the
		// dialog still ends with 1.
		for (int i = 1; i <= 3; i = checked(i + 1))
		{
			TreeViewItem oPar = (TreeViewItem)__Usual.ToObject(oTVI.Parent);
			if (Empty(oPar))
			{
				oSelectedItem = null;
				break;
			}
			oTVI = oPar;
		}
		EndDialog(1);
	}
}
