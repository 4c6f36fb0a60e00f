/*
 * A dialog for picking fields: items move between a source field tree on the left and a
 * chosen-fields tree on the right, and the chosen tree is then read back as a list of field
 * objects or as SQL columns with matching header rows. Every move goes through AddRemove. It first
 * rebuilds in the target tree any ancestors the item lacks, then copies the subtree with
 * _DoAddRemove, then prunes ancestors left empty in the source. CanRemoveAddField is consulted
 * before each move and can stop it. AddRemove sets lHasChanged, which HasChanged reports.
 */
using Domain.DynGui;
using Infrastructure;
using Languages;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	public class DynamicGUIElemsTreeSelectionWindow : DialogWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject), as the Excel field pickers and the view filter windows create
		/// it: the chosen-fields tree on the right half (what GetSelectedFields reads) with the
		/// add/remove buttons (AddSelected, AddAll, RemoveSelected, RemoveAll) left of it; the subclass
		/// puts its field tree (oFieldTree) on the left half.
		/// </summary>
		public DynamicGUIElemsTreeSelectionWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// The project comes from the second argument; with fewer than two arguments, or one
			// that is not a Project, oProject is null.
			this.oProject = args != null && args.Length > 1 ? __Usual.ToObject(args[1]) as Project : null;
			this.Size = new Dimension(700, 400);
			// The chosen-fields tree fills x 370 to 700 of the 700-wide window, leaving x 0 to 335
			// for the field tree and the 30-wide button column at x 335 to 365.
			this.oSelectedTree = new SelectedAttributeTreeWindow(this, new Point(370, 0), new Dimension(330, 400));
			this.oSelectedTree.BuildTreeView(Language.GetLang("LANG_CHOOSE_FIELDS_TO_INCLUDE"));
			this.oSelectedTree.Show();
			// Each button's hyperlabel symbol matches the name of one of this class's public
			// methods (AddSelected, AddAll, RemoveSelected, RemoveAll).
			this.oPB1 = _AddButton("ADDSELECTED", ">", 240);
			this.oPB2 = _AddButton("ADDALL", ">>", 210);
			this.oPB3 = _AddButton("REMOVESELECTED", "<", 170);
			this.oPB4 = _AddButton("REMOVEALL", "<<", 140);
		}

		/// <summary>
		/// Creates a 30x20 button at x 335 with control ID -1, shows it and returns it. The name
		/// symbol comes from cMethod and the caption from cCaption.
		/// </summary>
		private PushButton _AddButton(string cMethod, string cCaption, int nY)
		{
			PushButton oButton = new PushButton(this, -1, new Point(335, nY), new Dimension(30, 20), cCaption);
			oButton.HyperLabel = new HyperLabel(new __Symbol(cMethod), cCaption);
			oButton.Show();
			return oButton;
		}

		/// <summary>
		/// Source tree that AddAll, AddSelected and RemoveAll move items out of or back into; its
		/// first top-level item is the root that AddRemoveAll drains.
		/// </summary>
		protected FieldTreeWindow oFieldTree;
		protected SelectedAttributeTreeWindow oSelectedTree;
		protected Project oProject;
		/// <summary>
		/// Set to true by AddRemove after a completed move and exposed through HasChanged.
		/// </summary>
		protected bool lHasChanged;
		protected string cHeader;
		protected string cDescription;

		protected PushButton oPB1;
		protected PushButton oPB2;
		protected PushButton oPB3;
		protected PushButton oPB4;

		/// <summary>
		/// Copies oTVI and its whole subtree into oTooTreeWin, then deletes it from oFromTreeWin.
		/// It expects the target tree to already hold oTVI's parent, which AddRemove ensures. It
		/// returns false only when CanRemoveAddField refuses at the start of this call.
		/// </summary>
		public virtual bool _DoAddRemove(TreeViewItem oTVI, Vo.Library.TreeWindow oFromTreeWin, Vo.Library.TreeWindow oTooTreeWin)
		{
			bool lReturn;
			if (!this.CanRemoveAddField(oFromTreeWin))
			{
				lReturn = false;
			}
			else
			{
				TreeViewItem oParent;
				// If the target already has an item with this name symbol, the children are merged
				// into it rather than duplicated.
				oParent = (TreeViewItem)__Usual.ToObject(oTooTreeWin.TreeView.GetItemAttributes(oTVI.NameSym));

				if (oParent == null)
				{
					// A fresh item is built because oTVI itself stays in the source tree until it
					// is deleted below.
					oParent = new TreeViewItem();
					oParent.Bold = oTVI.Bold;
					oParent.NameSym = oTVI.NameSym;
					oParent.Value = oTVI.Value;
					oParent.TextValue = oTVI.TextValue;
					oParent.ImageIndex = oTVI.ImageIndex;
					oParent.SelectedImageIndex = oTVI.SelectedImageIndex;
					oTooTreeWin.TreeView.AddItem(IVarGet(__Usual.ToObject(oTVI.Parent), "NameSym"), oParent);
				}
				bool lContinue;
				lContinue = true;
				// Each successful recursive call deletes the moved child from the source, so
				// FirstChild advances to the next sibling; a refusal breaks out instead.
				while (!Empty(oTVI.FirstChild))
				{
					if (lContinue)
					{
						lContinue = this._DoAddRemove((TreeViewItem)__Usual.ToObject(oTVI.FirstChild), oFromTreeWin, oTooTreeWin);
					}
					else
					{
						break;
					}
				}

				// oTVI is deleted from the source only if every child was moved, so a refused move
				// leaves the partly emptied item in place.
				if (lContinue)
				{
					oFromTreeWin.TreeView.DeleteItem(oTVI);
				}
				lReturn = true;
			}
			return lReturn;
		}

		/// <summary>
		/// Depth-first walk that appends one SQL column per field leaf to the returned string and
		/// fills five parallel arrays. Rows one to three get their entry at the parent level, and
		/// row four and the column format at the leaf level, so each field leaf adds one element to
		/// every array.
		/// </summary>
		public virtual string _DoGetHeaderAndAttributes(TreeViewItem oTVI, string cTablePrefix, __Array aFirstRow, __Array aSecondRow, __Array aThirdRow, __Array aFourthRow, __Array aColFormat)
		{
			string cSQL = "";
			TreeViewItem oTVIChild;
			FieldCache oField;
			string cAttr = "";
			string cLabel = "";
			string cColFormat = "";
			FlagCache oFlag;
			GroupCache oGroup, oGroup_tst;
			GroupElementCache oGroupElement;
			if (!Empty(oTVI.FirstChild))
			{
				// These trackers start at null on every call, so the first field under each parent
				// always writes its flag, group and element labels.
				oFlag = null;
				oGroup_tst = null;
				oGroupElement = null;
				oTVIChild = (TreeViewItem)__Usual.ToObject(oTVI.FirstChild);
				while (oTVIChild != null)
				{
					if (IsInstanceOfUsual(oTVIChild.Value, "FIELDCACHE"))
					{
						oField = (FieldCache)__Usual.ToObject(oTVIChild.Value);
						// Row one gets the flag label only when the flag differs from the previous
						// field's; repeats get "" so the header cell reads as continuing.
						if (oFlag != oField.GroupElement.Group.Flag)
						{
							oFlag = oField.GroupElement.Group.Flag;
							AAdd(aFirstRow, oFlag.Label);
						}
						else
						{
							AAdd(aFirstRow, "");
						}

						oGroup = oField.GroupElement.Group;
						if (oGroup != oGroup_tst)
						{
							// An empty label becomes a single space so that a new group still
							// differs from the "" written for repeats.
							cLabel = Empty(oGroup.Label) ? " " : oGroup.Label;
							if (oGroup_tst == null)
							{
								AAdd(aSecondRow, cLabel);
							}
							else if (oGroup_tst.Flag != oGroup.Flag)
							{
								AAdd(aSecondRow, cLabel);
							}
							else if (oGroup_tst.Label != oGroup.Label)
							{
								AAdd(aSecondRow, cLabel);
							}
							else
							{
								AAdd(aSecondRow, "");
							}
							oGroup_tst = oGroup;
						}
						else
						{
							AAdd(aSecondRow, "");
						}

						if (oGroupElement != oField.GroupElement)
						{
							oGroupElement = oField.GroupElement;
							AAdd(aThirdRow, Empty(oGroupElement.Label) ? " " : oGroupElement.Label);
						}
						else
						{
							AAdd(aThirdRow, "");
						}
					}
					// Recursion happens for every child, field or not, so leaves below non-field
					// items are still reached.
					cSQL = cSQL + this._DoGetHeaderAndAttributes(oTVIChild, cTablePrefix, aFirstRow, aSecondRow, aThirdRow, aFourthRow, aColFormat);
					oTVIChild = (TreeViewItem)__Usual.ToObject(oTVIChild.NextSibling);
				}
			}
			else if (IsInstanceOfUsual(oTVI.Value, "FIELDCACHE"))
			{
				oField = (FieldCache)__Usual.ToObject(oTVI.Value);

				cLabel = oField.Label;
				// When a field has no label, the header falls back to a generic type name, and to
				// "" for any type not listed.
				if (Empty(cLabel))
				{
					if (oField.Type == FieldDataType.YesNo)
					{
						cLabel = Language.GetLang("LANG_YESNO");
					}
					else if (oField.Type == FieldDataType.Numeric)
					{
						cLabel = Language.GetLang("LANG_FIELDTYPES_N");
					}
					else if (oField.Type == FieldDataType.String || oField.Type == FieldDataType.MultiLineText)
					{
						cLabel = Language.GetLang("LANG_FIELDTYPES_C");
					}
					else if (oField.Type == FieldDataType.ComboBox)
					{
						cLabel = Language.GetLang("LANG_FIELDTYPES_R");
					}
					else if (oField.Type == FieldDataType.Date)
					{
						cLabel = Language.GetLang("LANG_DATETIME");
					}
					else
					{
						cLabel = "";
					}
				}
				AAdd(aFourthRow, cLabel);

				// The column name is the prefix followed by the four numbers concatenated. For
				// example, prefix "A" with flag 1, group 2, element 3 and field 4 gives "A1234".
				cAttr = cTablePrefix + oField.GroupElement.Group.Flag.FlagNo + oField.GroupElement.Group.GroupNo + oField.GroupElement.GroupElementNo + oField.FieldNo;

				if (oField.Type == FieldDataType.YesNo)
				{
					// Yes/no columns become a CASE expression aliased back to the column name.
					// Single quotes in the texts are doubled to stay valid SQL literals, and NULL
					// maps to ''.
					cSQL = cSQL + ", CASE WHEN " + cAttr + "=TRUE THEN '" + (Language.GetLang("LANG_YES") ?? "").Replace("'", "''") + "' WHEN " + cAttr + "=FALSE THEN '" + (Language.GetLang("LANG_ANSWER_NO") ?? "").Replace("'", "''") + "' ELSE '' END AS " + cAttr;
				}
				else
				{
					// Every column is prefixed with ", ", so the result starts with a comma and is
					// meant to be appended after other select columns.
					cSQL = cSQL + ", " + cAttr;
				}
				// The format is "N" for numeric and "C" for the three text-like types, including
				// combo boxes; other types get "".
				if (oField.Type == FieldDataType.Numeric)
				{
					cColFormat = "N";
				}
				else if (oField.Type == FieldDataType.String || oField.Type == FieldDataType.MultiLineText || oField.Type == FieldDataType.ComboBox)
				{
					cColFormat = "C";
				}
				else
				{
					cColFormat = "";
				}
				AAdd(aColFormat, cColFormat);
			}
			else
			{
				global::Library.Functions.DebugOutput("ERROR - unable to get fieldobject for ", oTVI, oTVI.TextValue);
			}
			return cSQL;
		}

		/// <summary>
		/// Older move routine. Field and group-element items are moved as single items under the
		/// item named by their flag number. Any other item has its direct children moved under the
		/// symbol taken from its Value.
		/// </summary>
		public virtual void AddRemoveOld(TreeViewItem oTVI, Vo.Library.TreeWindow oFromTreeWin, Vo.Library.TreeWindow oTooTreeWin)
		{
			TreeViewItem oParent;
			__Usual oValue;
			FieldCache oField;
			GroupElementCache oGroupElement;
			__Symbol cNameSym;
			__Symbol cItemNameSym;
			bool lFirst;
			bool lIntoAdded;
			lIntoAdded = true;
			oValue = oTVI.Value;
			if (IsInstanceOfUsual(oValue, "FIELDCACHE") || IsInstanceOfUsual(oValue, "GROUPELEMENTCACHE"))
			{
				if (!this.CanRemoveAddField(oFromTreeWin))
				{
					return;
				}
				if (IsInstanceOfUsual(oValue, "FIELDCACHE"))
				{
					oField = (FieldCache)__Usual.ToObject(oValue);
					cNameSym = String2Symbol(oField.GroupElement.Group.Flag.FlagNo);
				}
				else
				{
					oGroupElement = (GroupElementCache)__Usual.ToObject(oValue);
					cNameSym = String2Symbol(oGroupElement.Group.Flag.FlagNo);
				}
				// If the flag item is missing from the target, the source tree's flag item is
				// added at the top level (parent symbol NULL) and the ROOT item is expanded.
				oParent = (TreeViewItem)__Usual.ToObject(oTooTreeWin.TreeView.GetItemAttributes(cNameSym));

				if (oParent == null)
				{
					oParent = (TreeViewItem)__Usual.ToObject(oFromTreeWin.TreeView.GetItemAttributes(cNameSym));
					if (oParent == null)
					{
						global::Library.Functions.DebugOutput("RFP2ExcelAttributeSelectionWindow:Add() unable to get paretnitem!");
						return;
					}

					oTooTreeWin.TreeView.AddItem(new __Symbol("NULL"), oParent);
					oTooTreeWin.TreeView.Expand(new __Symbol("ROOT"));
				}

				cItemNameSym = (__Symbol)oTVI.NameSym;
				oTVI.Selected = false;
				oTooTreeWin.TreeView.AddItem(cNameSym, oTVI);
				oTooTreeWin.TreeView.EnsureVisible(cItemNameSym);
				oFromTreeWin.TreeView.DeleteItem(oTVI);

				// The flag item is looked up again in the source and deleted there once it has no
				// children left.
				oParent = (TreeViewItem)__Usual.ToObject(oFromTreeWin.TreeView.GetItemAttributes(oParent.NameSym));
				if (Empty(oParent.FirstChild))
				{
					oFromTreeWin.TreeView.DeleteItem(oParent);
				}
			}
			else
			{
				// The first child reuses this check; each later child is checked again inside the
				// loop.
				lFirst = this.CanRemoveAddField(oFromTreeWin);
				if (!lFirst)
				{
					return;
				}
				oParent = (TreeViewItem)__Usual.ToObject(oTooTreeWin.TreeView.GetItemAttributes(oTVI.NameSym));
				if (oParent == null)
				{
					oParent = new TreeViewItem();
					oParent.Bold = oTVI.Bold;
					oParent.NameSym = oTVI.NameSym;
					oParent.Value = oTVI.Value;
					oParent.TextValue = oTVI.TextValue;
					oParent.ImageIndex = oTVI.ImageIndex;
					oParent.SelectedImageIndex = oTVI.SelectedImageIndex;
					oTooTreeWin.TreeView.AddItem(new __Symbol("NULL"), oParent);
				}
				oTooTreeWin.TreeView.EnsureVisible(oTVI.NameSym);
				while (!Empty(oTVI.FirstChild))
				{
					if (lFirst)
					{
						lFirst = false;
					}
					else
					{
						if (!this.CanRemoveAddField(oFromTreeWin))
						{
							// On refusal the parent item stays in the source because some of its
							// children were not moved.
							lIntoAdded = false;
							break;
						}
					}
					oTooTreeWin.TreeView.AddItem(String2Symbol((string)oTVI.Value), oTVI.FirstChild);
					oFromTreeWin.TreeView.DeleteItem(oTVI.FirstChild);
				}
				if (lIntoAdded)
				{
					oFromTreeWin.TreeView.DeleteItem(oTVI);
				}
			}
		}

		/// <summary>
		/// Older two-level reader: for each child of the chosen tree's first item, the first field
		/// writes the child's text to row one and later fields write "". The second array receives
		/// each field's display text, not a format code.
		/// </summary>
		public virtual __Array GetHeaderAndAttributesOld(string cTablePrefix)
		{
			__Array aReturn;
			__Array aFirstRow = new __Array();
			__Array aColFormat = new __Array();
			TreeViewItem oTVI, oTVIChild;

			string cSQL = "";
			FieldCache oField;
			bool lGroup;
			string cAttr = "";
			oTVI = (TreeViewItem)__Usual.ToObject(oSelectedTree.TreeView.GetFirstChildItem());
			oTVIChild = (TreeViewItem)__Usual.ToObject(oTVI.FirstChild);

			while (oTVIChild != null)
			{
				AAdd(aFirstRow, oTVIChild.TextValue);
				lGroup = true;
				oTVI = (TreeViewItem)__Usual.ToObject(oTVIChild.FirstChild);
				while (oTVI != null)
				{
					if (!lGroup)
					{
						AAdd(aFirstRow, "");
					}
					else
					{
						lGroup = false;
					}

					AAdd(aColFormat, oTVI.TextValue);

					if (!Empty(oTVI.Value) &&
						IsObject(oTVI.Value) &&
						IsInstanceOf(__Usual.ToObject(oTVI.Value), "FIELDCACHE"))
					{
						oField = (FieldCache)__Usual.ToObject(oTVI.Value);

						if (oField.Type == FieldDataType.YesNo)
						{
							cAttr = cTablePrefix + oField.GroupElement.Group.Flag.FlagNo + oField.GroupElement.Group.GroupNo + oField.GroupElement.GroupElementNo + oField.FieldNo;
							// Unlike _DoGetHeaderAndAttributes, any value that is not TRUE,
							// including NULL, shows the "no" text here.
							cSQL = cSQL + ", CASE WHEN " + cAttr + "=TRUE THEN '" + (Language.GetLang("LANG_YES") ?? "").Replace("'", "''") + "' ELSE '" + (Language.GetLang("LANG_ANSWER_NO") ?? "").Replace("'", "''") + "' END AS " + cAttr;
						}
						else
						{
							cSQL = cSQL + ", " + cTablePrefix + oField.GroupElement.Group.Flag.FlagNo + oField.GroupElement.Group.GroupNo + oField.GroupElement.GroupElementNo + oField.FieldNo;
						}
					}
					else
					{
						global::Library.Functions.DebugOutput("AttributeSelectionWindow:GetRFPHeaderAndAttributes() failed - unable to get fieldobject for " + oTVI.TextValue);
					}

					oTVI = (TreeViewItem)__Usual.ToObject(oTVI.NextSibling);
				}
				oTVIChild = (TreeViewItem)__Usual.ToObject(oTVIChild.NextSibling);
			}
			// The result has the shape {sql, {row1, texts}}.
			aReturn = new __Array(new __Usual[] { cSQL, new __Array(new __Usual[] { aFirstRow, aColFormat }) });
			return aReturn;
		}

		public virtual void AddAll(params __Usual[] args)
		{
			this.AddRemoveAll(oFieldTree, oSelectedTree);
		}

		/// <summary>
		/// Moves oTVI with its subtree from one tree to the other. An item with no parent is not
		/// moved and still returns true. It relies on some ancestor, at least the top item, already
		/// existing in the target, since the upward walk stops only there.
		/// </summary>
		public virtual bool AddRemove(TreeViewItem oTVI, Vo.Library.TreeWindow oFromTreeWin, Vo.Library.TreeWindow oTooTreeWin)
		{
			bool lReturn;
			TreeViewItem oParent, oSelParent;
			__Symbol cParentNameSym;
			bool lParent;
			__Array aParent = new __Array();
			lParent = false;
			oSelParent = oTVI;
			if (Empty(oTVI.Parent))
			{
				lReturn = true;
			}
			else
			{
				// Collects, nearest first, the ancestors missing from the target. For example,
				// with field F under element E, group G and flag L, and only the top item NULL in
				// the target, aParent becomes E, G, L.
				while (!lParent)
				{
					cParentNameSym = (__Symbol)IVarGet(__Usual.ToObject(oSelParent.Parent), "NameSym");
					oParent = (TreeViewItem)__Usual.ToObject(oTooTreeWin.TreeView.GetItemAttributes(cParentNameSym));
					if (oParent == null)
					{
						AAdd(aParent, cParentNameSym);
						oSelParent = (TreeViewItem)__Usual.ToObject(oSelParent.Parent);
					}
					else
					{
						lParent = true;
					}
				}
				uint dwCount, dwEnd;
				dwEnd = ALen(aParent);
				// Missing ancestors are added outermost first (L, G, then E in the example) so
				// each one's parent already exists; the item added is the source tree's item for
				// that symbol.
				for (dwCount = dwEnd; dwCount >= 1; dwCount--)
				{
					cParentNameSym = (__Symbol)aParent.__GetElement((int)dwCount - 1);
					oParent = (TreeViewItem)__Usual.ToObject(oFromTreeWin.TreeView.GetItemAttributes(cParentNameSym));

					if (oParent == null)
					{
						global::Library.Functions.DebugOutput("ERROR AddRemove() unable to get paretnitem!");
						lReturn = false;
						return lReturn;
					}

					if (!oTooTreeWin.TreeView.AddItem(IVarGet(__Usual.ToObject(oParent.Parent), "NameSym"), oParent))
					{
						global::Library.Functions.DebugOutput("ERROR - unable to add parent. Abort.", oParent, oParent.TextValue, " To parent: ", oParent.Parent, IVarGet(__Usual.ToObject(oParent.Parent), "TextValue"));
					}
				}
				oTooTreeWin.TreeView.Expand(IVarGet(__Usual.ToObject(oTVI.Parent), "NameSym"));
				cParentNameSym = (__Symbol)IVarGet(__Usual.ToObject(oTVI.Parent), "NameSym");
				this._DoAddRemove(oTVI, oFromTreeWin, oTooTreeWin);

				oTooTreeWin.TreeView.EnsureVisible(oTVI.NameSym);
				bool lContinue;
				lContinue = true;
				TreeViewItem oTVIToDelete;
				// Walks up from the old parent in the source, deleting each ancestor left without
				// children. It stops at the first one that still has children or at the top. The
				// NULL top item is skipped and never deleted.
				oParent = (TreeViewItem)__Usual.ToObject(oFromTreeWin.TreeView.GetItemAttributes(cParentNameSym));
				while (lContinue)
				{
					if (oParent != null && Empty(oParent.FirstChild))
					{
						oTVIToDelete = oParent;
						oParent = (TreeViewItem)__Usual.ToObject(oParent.Parent);
						if (oTVIToDelete.NameSym != new __Symbol("NULL"))
						{
							oFromTreeWin.TreeView.DeleteItem(oTVIToDelete.NameSym);
							oTVIToDelete = oParent;
						}
					}
					else
					{
						lContinue = false;
					}
				}

				lHasChanged = true;
				lReturn = true;
			}

			return lReturn;
		}

		/// <summary>
		/// Repeatedly moves the first child of the source's first top-level item. This ends only
		/// because AddRemove deletes each moved child; the top item itself is kept.
		/// </summary>
		public virtual void AddRemoveAll(Vo.Library.TreeWindow oFromTreeWin, Vo.Library.TreeWindow oTooTreeWin)
		{
			TreeViewItem oTVI;
			oTVI = (TreeViewItem)__Usual.ToObject(oFromTreeWin.TreeView.GetFirstChildItem());
			while (!Empty(oTVI.FirstChild))
			{
				this.AddRemove((TreeViewItem)__Usual.ToObject(oTVI.FirstChild), oFromTreeWin, oTooTreeWin);
			}
		}

		public virtual void ChooseField1(params __Usual[] args)
		{
			this.AddSelected();
		}

		public virtual void AddSelected(params __Usual[] args)
		{
			TreeViewItem oTVI;
			oTVI = oFieldTree.GetSelectedItem();
			if (oTVI == null)
			{
				return;
			}

			// Selecting the top NULL item or the BYNAME item moves everything.
			if (oTVI.NameSym == new __Symbol("NULL") || oTVI.NameSym == new __Symbol("BYNAME"))
			{
				this.AddAll();
			}
			else if (IsArray(oTVI.Value))
			{
				// An array Value holds the items to move one by one. VO arrays count from 1, so
				// index dwCount - 1 addresses the underlying element.
				__Array aTVI = (__Array)oTVI.Value;
				uint dwCount, dwEnd = ALen(aTVI);
				for (dwCount = 1; dwCount <= dwEnd; dwCount++)
				{
					this.AddRemove((TreeViewItem)__Usual.ToObject(aTVI.__GetElement((int)dwCount - 1)), oFieldTree, oSelectedTree);
				}
			}
			else
			{
				this.AddRemove(oTVI, oFieldTree, oSelectedTree);
			}
		}

		/// <summary>
		/// Every move path asks this before moving and stops when it returns false; here it always
		/// allows the move, and overrides can limit it.
		/// </summary>
		public virtual bool CanRemoveAddField(Vo.Library.TreeWindow oFromTreeWin)
		{
			bool lReturn = true;

			return lReturn;
		}

		public virtual string Description
		{
			get { return cDescription; }
		}

		/// <summary>
		/// Reads the whole chosen tree from its first top-level item and returns {sql, {row1, row2,
		/// row3, row4, formats}}, all filled by _DoGetHeaderAndAttributes.
		/// </summary>
		public virtual __Array GetHeaderAndAttributes(string cTablePrefix)
		{
			__Array aReturn;
			__Array aFirstRow = new __Array();
			__Array aSecondRow = new __Array();
			__Array aThirdRow = new __Array();
			__Array aFourthRow = new __Array();
			__Array aColFormat = new __Array();
			TreeViewItem oTVI;
			string cAttr = "";

			oTVI = (TreeViewItem)__Usual.ToObject(oSelectedTree.TreeView.GetFirstChildItem());

			cAttr = this._DoGetHeaderAndAttributes(oTVI, cTablePrefix, aFirstRow, aSecondRow, aThirdRow, aFourthRow, aColFormat);

			aReturn = new __Array(new __Usual[] { cAttr, new __Array(new __Usual[] { aFirstRow, aSecondRow, aThirdRow, aFourthRow, aColFormat }) });

			return aReturn;
		}

		/// <summary>
		/// Appends to aRes, depth first, the field object of every field item under oTVITop; a null
		/// oTVITop starts at the chosen tree's first top-level item. Children of a field item are
		/// not visited.
		/// </summary>
		public virtual void GetSelectedFields(__Array aRes, TreeViewItem oTVITop)
		{
			TreeViewItem oTVI;
			if (oTVITop == null)
			{
				oTVITop = (TreeViewItem)__Usual.ToObject(oSelectedTree.TreeView.GetFirstChildItem());
			}
			if (IsInstanceOfUsual(oTVITop.Value, "FIELDCACHE"))
			{
				AAdd(aRes, oTVITop.Value);
			}
			else
			{
				oTVI = (TreeViewItem)__Usual.ToObject(oTVITop.FirstChild);
				while (oTVI != null)
				{
					this.GetSelectedFields(aRes, oTVI);
					oTVI = (TreeViewItem)__Usual.ToObject(oTVI.NextSibling);
				}
			}
		}

		public virtual bool HasChanged
		{
			get { return lHasChanged; }
		}

		public virtual string Header
		{
			get { return cHeader; }
		}

		public override unsafe __Usual Resize(params __Usual[] args)
		{
			__Usual oRE = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oRE = args[0];
			}
			// Window drawing is locked while the base class lays out the controls and unlocked by
			// passing null afterwards; only the first argument is passed on.
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
			base.Resize(oRE);
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
			return __Usual._NIL;
		}

		public virtual void RemoveAll(params __Usual[] args)
		{
			this.AddRemoveAll(oSelectedTree, oFieldTree);
		}

		public virtual void RemoveSelected(params __Usual[] args)
		{
			TreeViewItem oTVI;
			oTVI = oSelectedTree.GetSelectedItem();
			if (oTVI == null)
			{
				return;
			}
			else if (oTVI.NameSym == new __Symbol("NULL"))
			{
				this.RemoveAll();
			}
			else
			{
				this.AddRemove(oTVI, oSelectedTree, oFieldTree);
			}
		}
	}
}
