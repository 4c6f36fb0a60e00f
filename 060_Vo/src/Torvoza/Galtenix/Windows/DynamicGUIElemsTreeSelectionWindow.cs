/*
 * Moves tree items between an available-fields tree and a selected-fields tree, then turns the
 * selected tree into an SQL column list with matching header rows. AddSelected, RemoveSelected,
 * AddAll and RemoveAll pick what to move and hand it to AddRemove. AddRemove first recreates any
 * missing ancestors in the target tree by name, then lets _DoAddRemove copy the subtree and delete
 * it from the source. It then prunes source ancestors left empty and records the change in
 * lHasChanged. GetHeaderAndAttributes walks the selected tree once, filling the SQL string and
 * five parallel arrays that stay aligned one entry per field.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Windows
{
	public class DynamicGUIElemsTreeSelectionWindow : DialogWindow
	{
		protected FieldTreeWindow oFieldTree;
		protected SelectedAttributeTreeWindow oSelectedTree;
		protected Project oProject;
		/// <summary>
		/// Set to true only by AddRemove after a completed move, and read through HasChanged.
		/// </summary>
		protected bool lHasChanged;
		protected string cHeader;
		protected string cDescription;
		protected PushButton oPB1;
		protected PushButton oPB2;
		protected PushButton oPB3;
		protected PushButton oPB4;

		/////////////////////////////////////////////////////////////////////////
		public virtual bool AddRemove(TreeViewItem oTVI, TreeWindow oFromTreeWin, TreeWindow oTooTreeWin)
		{
			TreeViewItem oTVIFrom;
			TreeViewItem oCurrMod;
			TreeViewItem oParent;
			__Symbol cName;
			bool lHasParent;
			bool lContinue;
			__Array aParents = new __Array(new __Usual[0]);

			lHasParent = false;
			oCurrMod = oTVI;
			if (VulcanRTFuncs.Functions.Empty(oTVI.Parent))
			{
				return true;
			}
			// Climbs from oTVI's parent and collects, bottom-up, the name of each ancestor the
			// target tree lacks, stopping at the first one it already has. Example: if field F
			// sits under GE, G and a flag node, and the target has only the flag node, aParents
			// ends as [GE, G].
			while (!lHasParent)
			{
				cName = (__Symbol)((TreeViewItem)__Usual.ToObject(oCurrMod.Parent)).NameSym;
				oTVIFrom = (TreeViewItem)__Usual.ToObject(oTooTreeWin.TreeView.GetItemAttributes((__Usual)cName));
				if (oTVIFrom == null)
				{
					VulcanRTFuncs.Functions.AAdd(aParents, (__Usual)cName);
					oCurrMod = (TreeViewItem)__Usual.ToObject(oCurrMod.Parent);
				}
				else
				{
					lHasParent = true;
				}
			}

			// Walks aParents backwards so ancestors are added top-down and each AddItem finds its
			// parent already present. With [GE, G], G goes under the flag node first, then GE
			// under G. The uint loop ends when i drops to 0, and it runs zero times for an empty
			// array.
			for (uint i = VulcanRTFuncs.Functions.ALen(aParents); i >= 1; i--)
			{
				cName = (__Symbol)aParents.__GetElement((int)i - 1);
				oTVIFrom = (TreeViewItem)__Usual.ToObject(oFromTreeWin.TreeView.GetItemAttributes((__Usual)cName));

				if (oTVIFrom == null)
				{
					global::Library.Functions.DebugOutput((__Usual)"ERROR AddRemove() unable to get paretnitem!");
					return false;
				}

				oParent = (TreeViewItem)__Usual.ToObject(oTVIFrom.Parent);
				// Adds the source tree's own ancestor item to the target, attached by its parent's
				// name. A failure is only logged, and the loop carries on.
				if (!oTooTreeWin.TreeView.AddItem(oParent.NameSym, new __Usual(oTVIFrom)))
				{
					global::Library.Functions.DebugOutput((__Usual)"ERROR - unable to add parent. Abort.", new __Usual(oTVIFrom), oTVIFrom.TextValue, (__Usual)" To parent: ", oTVIFrom.Parent, oParent.TextValue);
				}
			}
			oParent = (TreeViewItem)__Usual.ToObject(oTVI.Parent);
			oTooTreeWin.TreeView.Expand(oParent.NameSym);

			// The parent's name is taken before the move, because _DoAddRemove deletes oTVI from
			// the source tree and pruning has to start from this name.
			cName = (__Symbol)oParent.NameSym;

			this._DoAddRemove(oTVI, oFromTreeWin, oTooTreeWin);
			oTooTreeWin.TreeView.EnsureVisible(oTVI.NameSym);

			// Remove parent nodes that are left without children
			lContinue = true;
			oTVIFrom = (TreeViewItem)__Usual.ToObject(oFromTreeWin.TreeView.GetItemAttributes((__Usual)cName));
			// Climbs the source tree from the old parent and deletes each node that has no
			// children left. It stops at the first node that still has children or cannot be
			// found. A node named #NULL is stepped over but kept.
			while (lContinue)
			{
				if (oTVIFrom != null && VulcanRTFuncs.Functions.Empty(oTVIFrom.FirstChild))
				{
					oCurrMod = oTVIFrom;
					oTVIFrom = (TreeViewItem)__Usual.ToObject(oTVIFrom.Parent);
					if (oCurrMod.NameSym != (__Usual)new __Symbol("NULL"))
					{
						oFromTreeWin.TreeView.DeleteItem(oCurrMod.NameSym);
					}
				}
				else
				{
					lContinue = false;
				}
			}

			lHasChanged = true;
			return true;
		}

		/// <summary>
		/// Copies oTVI and its whole subtree into the target tree by name, then deletes oTVI from
		/// the source. It returns false only when CanRemoveAddField refuses the source tree;
		/// otherwise it returns true even if a child could not be moved.
		/// </summary>
		public virtual bool _DoAddRemove(TreeViewItem oTVI, TreeWindow oFromTreeWin, TreeWindow oTooTreeWin)
		{
			TreeViewItem oTVIFrom;
			TreeViewItem oTVINew;
			bool lRet = true;

			if (!this.CanRemoveAddField(oFromTreeWin))
			{
				return false;
			}

			// check if node already exists
			oTVIFrom = (TreeViewItem)__Usual.ToObject(oTooTreeWin.TreeView.GetItemAttributes(oTVI.NameSym));
			// A node already in the target by this name is reused rather than duplicated. Its
			// children are still merged in below.
			if (oTVIFrom == null)
			{
				oTVINew = new TreeViewItem();
				oTVINew.Bold = oTVI.Bold;
				oTVINew.NameSym = oTVI.NameSym;
				oTVINew.Value = oTVI.Value;
				oTVINew.TextValue = oTVI.TextValue;
				oTVINew.ImageIndex = oTVI.ImageIndex;
				oTVINew.SelectedImageIndex = oTVI.SelectedImageIndex;
				// Attaches by the name of oTVI's parent. This works because the parent chain was
				// mirrored into the target tree by name first.
				oTooTreeWin.TreeView.AddItem(((TreeViewItem)__Usual.ToObject(oTVI.Parent)).NameSym, new __Usual(oTVINew));
			}

			// Each recursive call deletes the child it moved, so FirstChild moves on to the next
			// child. Once a call returns false, that child stays put, the loop breaks and oTVI is
			// kept in the source.
			while (!VulcanRTFuncs.Functions.Empty(oTVI.FirstChild))
			{
				if (lRet)
				{
					lRet = this._DoAddRemove((TreeViewItem)__Usual.ToObject(oTVI.FirstChild), oFromTreeWin, oTooTreeWin);
				}
				else
				{
					break;
				}
			}

			//Delete from OLD Tree
			if (lRet)
			{
				oFromTreeWin.TreeView.DeleteItem(new __Usual(oTVI));
			}
			return true;
		}

		/// <summary>
		/// Recursive depth-first walk of the tree. Branch nodes add one entry to rows 1–3 for each
		/// field child, and a field leaf adds one entry to row 4 and to aColFormat, plus one column
		/// to the returned SQL text. oFlag, oGroup and oGroupElement are local, so a label's change
		/// is judged only against the previous field under the same parent.
		/// </summary>
		public virtual string _DoGetHeaderAndAttributes(TreeViewItem oTVI, string cTablePrefix, __Array aFirstRow, __Array aSecondRow, __Array aThirdRow, __Array aFourthRow, __Array aColFormat)
		{
			string cRet = "";
			string cTmp = "";
			string cRow1_1 = "";
			string cRow2_2 = "";
			string cRow4_1 = "";
			FieldCache oField;

			if (!VulcanRTFuncs.Functions.Empty(oTVI.FirstChild))
			{
				FlagCache oFlag = null;
				GroupCache oGroup = null;
				GroupCache oGroupPar;
				GroupElementCache oGroupElement = null;
				TreeViewItem oTVIChild = (TreeViewItem)__Usual.ToObject(oTVI.FirstChild);
				while (oTVIChild != null)
				{
					// Only field children add header cells here. Non-field children add nothing at
					// this level, but their fields are still reached through the recursion below.
					if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oTVIChild.Value, "FIELDCACHE"))
					{
						oField = (FieldCache)__Usual.ToObject(oTVIChild.Value);
						if (oFlag != oField.GroupElement.Group.Flag)
						{
							oFlag = oField.GroupElement.Group.Flag;
							VulcanRTFuncs.Functions.AAdd(aFirstRow, (__Usual)((WindowCacheObject)oFlag).Label);
						}
						else
						{
							VulcanRTFuncs.Functions.AAdd(aFirstRow, (__Usual)"");
						}

						oGroupPar = oField.GroupElement.Group;
						// A group label is written only when the group object changes and is
						// either the first group, under a different flag, or differently labelled.
						// Consecutive groups with the same flag and label therefore share one
						// header cell. An empty label becomes " ", which keeps it distinct from
						// the "" that marks a continued cell.
						if (oGroup != oGroupPar)
						{
							cTmp = VulcanRTFuncs.Functions.Empty((__Usual)((WindowCacheObject)oGroupPar).Label) ? " " : ((WindowCacheObject)oGroupPar).Label;
							cRow2_2 = cTmp;
							if (oGroup == null)
							{
								VulcanRTFuncs.Functions.AAdd(aSecondRow, (__Usual)cRow2_2);
							}
							else if (oGroup.Flag != oGroupPar.Flag)
							{
								VulcanRTFuncs.Functions.AAdd(aSecondRow, (__Usual)cRow2_2);
							}
							else if (((WindowCacheObject)oGroup).Label != ((WindowCacheObject)oGroupPar).Label)
							{
								VulcanRTFuncs.Functions.AAdd(aSecondRow, (__Usual)cRow2_2);
							}
							else
							{
								VulcanRTFuncs.Functions.AAdd(aSecondRow, (__Usual)"");
							}
							oGroup = oGroupPar;
						}
						else
						{
							VulcanRTFuncs.Functions.AAdd(aSecondRow, (__Usual)"");
						}

						if (oGroupElement != oField.GroupElement)
						{
							oGroupElement = oField.GroupElement;
							VulcanRTFuncs.Functions.AAdd(aThirdRow, (__Usual)(VulcanRTFuncs.Functions.Empty((__Usual)((WindowCacheObject)oGroupElement).Label) ? " " : ((WindowCacheObject)oGroupElement).Label));
						}
						else
						{
							VulcanRTFuncs.Functions.AAdd(aThirdRow, (__Usual)"");
						}
					}

					cRet += this._DoGetHeaderAndAttributes(oTVIChild, cTablePrefix, aFirstRow, aSecondRow, aThirdRow, aFourthRow, aColFormat);
					oTVIChild = (TreeViewItem)__Usual.ToObject(oTVIChild.NextSibling);
				}
			}
			else
			{
				// A leaf whose value is not a FieldCache is only logged, so it adds nothing to any
				// array or to the SQL text.
				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oTVI.Value, "FIELDCACHE"))
				{
					oField = (FieldCache)__Usual.ToObject(oTVI.Value);

					cRow4_1 = ((WindowCacheObject)oField).Label;
					// When the field has no label, a localized caption for its type is used
					// instead. Types with no mapping get an empty caption.
					if (VulcanRTFuncs.Functions.Empty((__Usual)cRow4_1))
					{
						if (oField.Type == "l") //Yes-No field
						{
							cRow4_1 = Torvoza.Galtenix.Language.Language.GetLang("LANG_YESNO");
						}
						else if (oField.Type == "N") //Number field
						{
							cRow4_1 = Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_N");
						}
						else if (oField.Type == "C" || oField.Type == "D") //Text/Date field
						{
							cRow4_1 = Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_C");
						}
						else if (oField.Type == "R") //Range field
						{
							cRow4_1 = Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_R");
						}
						else if (oField.Type == "P") //Timestamp field
						{
							cRow4_1 = Torvoza.Galtenix.Language.Language.GetLang("LANG_DATETIME");
						}
						else
						{
							cRow4_1 = ""; //other field types
						}
					}
					VulcanRTFuncs.Functions.AAdd(aFourthRow, (__Usual)cRow4_1);

					// The column name is the prefix joined with the flag, group, group element and
					// field numbers. For example, prefix "t", 1, 2, 3, 4 gives "t1234".
					cRow1_1 = cTablePrefix + oField.GroupElement.Group.Flag.FlagNo + oField.GroupElement.Group.GroupNo + oField.GroupElement.GroupElementNo + oField.FieldNo;
					if (oField.Type == "l")
					{
						// Yes-no columns become a CASE that maps TRUE and FALSE to localized words
						// and anything else, such as NULL, to '' under the same column name.
						// SqlLiteral doubles any single quote in the words so they stay inside the
						// quoted literal.
						cRet += ", CASE WHEN " + cRow1_1 + "=TRUE THEN '" + SqlLiteral(Torvoza.Galtenix.Language.Language.GetLang("LANG_YES")) + "' WHEN " + cRow1_1 + "=FALSE THEN '" + SqlLiteral(Torvoza.Galtenix.Language.Language.GetLang("LANG_ANSWER_NO")) + "' ELSE '' END AS " + cRow1_1;
					}
					else
					{
						// Every column is prefixed with ", ", so a non-empty result always begins
						// with a comma.
						cRet += ", " + cRow1_1;
					}

					// The format code is "N" for numbers and "C" for text, date and range fields.
					// Yes-no, timestamp and other types get an empty code.
					if (oField.Type == "N")
					{
						cTmp = "N";
					}
					else if (oField.Type == "C" || oField.Type == "D" || oField.Type == "R")
					{
						cTmp = "C";
					}
					else
					{
						cTmp = "";
					}
					VulcanRTFuncs.Functions.AAdd(aColFormat, (__Usual)cTmp);
				}
				else
				{
					global::Library.Functions.DebugOutput((__Usual)"ERROR - unable to get fieldobject for ", new __Usual(oTVI), oTVI.TextValue);
				}
			}
			return cRet;
		}

		/// <summary>
		/// Returns "" for null. Otherwise each ' becomes '', so O'Neil becomes O''Neil.
		/// </summary>
		private static string SqlLiteral(string cValue)
		{
			return cValue == null ? "" : cValue.Replace("'", "''");
		}

		/// <summary>
		/// Repeatedly moves the first child of the source tree's top item. This ends only when the
		/// child leaves the source, which AddRemove does by deleting it after the move.
		/// </summary>
		public virtual void AddRemoveAll(TreeWindow oFromTreeWin, TreeWindow oTooTreeWin)
		{
			TreeViewItem oTVI = (TreeViewItem)__Usual.ToObject(oFromTreeWin.TreeView.GetFirstChildItem());
			while (!VulcanRTFuncs.Functions.Empty(oTVI.FirstChild))
			{
				this.AddRemove((TreeViewItem)__Usual.ToObject(oTVI.FirstChild), oFromTreeWin, oTooTreeWin);
			}
		}

		/// <summary>
		/// With a null start, the walk begins at the selected tree's top item. FieldCache values
		/// are collected depth-first in tree order, and a field node's own children are not
		/// visited.
		/// </summary>
		public virtual void GetSelectedFields(__Array aRes, TreeViewItem oTVITop)
		{
			TreeViewItem oTVI;
			if (oTVITop == null)
			{
				oTVITop = (TreeViewItem)__Usual.ToObject(oSelectedTree.TreeView.GetFirstChildItem());
			}
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oTVITop.Value, "FIELDCACHE"))
			{
				VulcanRTFuncs.Functions.AAdd(aRes, oTVITop.Value);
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

		/// <summary>
		/// Moves one field or group-element node straight under its flag node, named by FlagNo. Any
		/// other node is moved by copying it to the target root and then moving its direct children
		/// across one at a time.
		/// </summary>
		public virtual void AddRemoveOld(TreeViewItem oTVI, TreeWindow oFromTreeWin, TreeWindow oTooTreeWin)
		{
			TreeViewItem oTVIFrom;
			TreeViewItem oCache;
			__Symbol cName;
			__Symbol cItemName;
			FieldCache oField;
			GroupElementCache oGroupElement;
			bool lFirst;
			bool lRet = true;
			__Usual val;

			val = oTVI.Value;
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(val, "FIELDCACHE") || VulcanRTFuncs.Functions.IsInstanceOfUsual(val, "GROUPELEMENTCACHE"))
			{
				if (!this.CanRemoveAddField(oFromTreeWin))
				{
					return;
				}

				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(val, "FIELDCACHE"))
				{
					oField = (FieldCache)__Usual.ToObject(val);
					cName = VulcanRTFuncs.Functions.String2Symbol(oField.GroupElement.Group.Flag.FlagNo);
				}
				else
				{
					oGroupElement = (GroupElementCache)__Usual.ToObject(val);
					cName = VulcanRTFuncs.Functions.String2Symbol(oGroupElement.Group.Flag.FlagNo);
				}

				oTVIFrom = (TreeViewItem)__Usual.ToObject(oTooTreeWin.TreeView.GetItemAttributes((__Usual)cName));
				// If the target has no flag node, the source's flag node item is added under #NULL
				// and #ROOT is expanded. The source's flag node is found by name either way, so it
				// can be pruned after the move.
				if (oTVIFrom == null)
				{
					oTVIFrom = (TreeViewItem)__Usual.ToObject(oFromTreeWin.TreeView.GetItemAttributes((__Usual)cName));
					if (oTVIFrom == null)
					{
						global::Library.Functions.DebugOutput((__Usual)"RFP2ExcelAttributeSelectionWindow:Add() unable to get paretnitem!");
						return;
					}

					oTooTreeWin.TreeView.AddItem((__Usual)new __Symbol("NULL"), new __Usual(oTVIFrom));
					oTooTreeWin.TreeView.Expand((__Usual)new __Symbol("ROOT"));
				}

				cItemName = (__Symbol)oTVI.NameSym;

				//Deselect in old tree
				oTVI.Selected = (__Usual)false;

				// Add item to new Tree, delete from old tree
				oTooTreeWin.TreeView.AddItem((__Usual)cName, new __Usual(oTVI));
				oTooTreeWin.TreeView.EnsureVisible((__Usual)cItemName);
				oFromTreeWin.TreeView.DeleteItem(new __Usual(oTVI));

				// Remove parentnodes if not needed
				oTVIFrom = (TreeViewItem)__Usual.ToObject(oFromTreeWin.TreeView.GetItemAttributes(oTVIFrom.NameSym));
				// The flag node is deleted from the source once its last child has moved.
				if (VulcanRTFuncs.Functions.Empty(oTVIFrom.FirstChild))
				{
					oFromTreeWin.TreeView.DeleteItem(new __Usual(oTVIFrom));
				}
			}
			else
			{
				lFirst = this.CanRemoveAddField(oFromTreeWin);
				if (!lFirst)
				{
					return;
				}

				oCache = (TreeViewItem)__Usual.ToObject(oTooTreeWin.TreeView.GetItemAttributes(oTVI.NameSym));
				if (oCache == null)
				{
					oCache = new TreeViewItem();
					oCache.Bold = oTVI.Bold;
					oCache.NameSym = oTVI.NameSym;
					oCache.Value = oTVI.Value;
					oCache.TextValue = oTVI.TextValue;
					oCache.ImageIndex = oTVI.ImageIndex;
					oCache.SelectedImageIndex = oTVI.SelectedImageIndex;
					oTooTreeWin.TreeView.AddItem((__Usual)new __Symbol("NULL"), new __Usual(oCache));
				}
				oTooTreeWin.TreeView.EnsureVisible(oTVI.NameSym);

				// CanRemoveAddField has already been asked once for the first child. Each later
				// child asks again, and a refusal stops the loop and keeps oTVI in the source.
				while (!VulcanRTFuncs.Functions.Empty(oTVI.FirstChild))
				{
					if (lFirst)
					{
						lFirst = false;
					}
					else if (!this.CanRemoveAddField(oFromTreeWin))
					{
						lRet = false;
						break;
					}
					// Children are attached under the symbol made from oTVI's Value. This assumes
					// that Value is a string.
					oTooTreeWin.TreeView.AddItem((__Usual)VulcanRTFuncs.Functions.String2Symbol((string)oTVI.Value), oTVI.FirstChild);
					oFromTreeWin.TreeView.DeleteItem(oTVI.FirstChild);
				}

				if (lRet)
				{
					oFromTreeWin.TreeView.DeleteItem(new __Usual(oTVI));
				}
			}
		}

		/// <summary>
		/// Overridable veto for moves. Returning false makes _DoAddRemove and AddRemoveOld stop
		/// without moving or deleting.
		/// </summary>
		public virtual bool CanRemoveAddField(TreeWindow oFromTreeWin)
		{
			return true;
		}

		//////////////////////////////////////////////////////////////////////
		public virtual string Description
		{
			get { return cDescription; }
		}

		/// <summary>
		/// Returns { SQL column text, { flag row, group row, group-element row, field-caption row,
		/// column formats } }. Each inner array holds one entry per selected field, in tree order.
		/// </summary>
		public virtual __Array GetHeaderAndAttributes(string cTablePrefix)
		{
			TreeViewItem oTVI;
			string cAttributes = "";
			__Array aFirstRow = new __Array(new __Usual[0]);
			__Array aSecondRow = new __Array(new __Usual[0]);
			__Array aThirdRow = new __Array(new __Usual[0]);
			__Array aFourthRow = new __Array(new __Usual[0]);
			__Array aColFormat = new __Array(new __Usual[0]);

			oTVI = (TreeViewItem)__Usual.ToObject(oSelectedTree.TreeView.GetFirstChildItem());
			cAttributes = this._DoGetHeaderAndAttributes(oTVI, cTablePrefix, aFirstRow, aSecondRow, aThirdRow, aFourthRow, aColFormat);

			return new __Array(new __Usual[] { (__Usual)cAttributes, (__Usual)new __Array(new __Usual[] { (__Usual)aFirstRow, (__Usual)aSecondRow, (__Usual)aThirdRow, (__Usual)aFourthRow, (__Usual)aColFormat }) });
		}

		/// <summary>
		/// Handles a fixed two-level layout under the top item. aA gets each second-level label
		/// once, followed by "" for each further child so it lines up with aX, which gets every
		/// third-level label. Here yes-no columns map anything not TRUE to the "no" word.
		/// </summary>
		public virtual __Array GetHeaderAndAttributesOld(string cTablePrefix)
		{
			__Array aRes;
			__Array aA = new __Array(new __Usual[0]);
			__Array aX = new __Array(new __Usual[0]);

			TreeViewItem oTVI;
			TreeViewItem oTVI2;
			TreeViewItem oTVI3;
			string cAttributes = "";

			FieldCache oField;
			bool firstvalue = false;
			string hulp = "";

			oTVI = (TreeViewItem)__Usual.ToObject(oSelectedTree.TreeView.GetFirstChildItem());
			oTVI2 = (TreeViewItem)__Usual.ToObject(oTVI.FirstChild);
			while (oTVI2 != null)
			{
				VulcanRTFuncs.Functions.AAdd(aA, oTVI2.TextValue);
				firstvalue = true;
				oTVI3 = (TreeViewItem)__Usual.ToObject(oTVI2.FirstChild);
				while (oTVI3 != null)
				{
					if (!firstvalue)
					{
						VulcanRTFuncs.Functions.AAdd(aA, (__Usual)"");
					}
					else
					{
						firstvalue = false;
					}
					VulcanRTFuncs.Functions.AAdd(aX, oTVI3.TextValue);

					if (!VulcanRTFuncs.Functions.Empty(oTVI3.Value) && VulcanRTFuncs.Functions.IsObject(oTVI3.Value) && VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oTVI3.Value), "FIELDCACHE"))
					{
						oField = (FieldCache)__Usual.ToObject(oTVI3.Value);
						if (oField.Type == "l")
						{
							hulp = cTablePrefix + oField.GroupElement.Group.Flag.FlagNo + oField.GroupElement.Group.GroupNo + oField.GroupElement.GroupElementNo + oField.FieldNo;
							cAttributes += ", CASE WHEN " + hulp + "=TRUE THEN '" + SqlLiteral(Torvoza.Galtenix.Language.Language.GetLang("LANG_YES")) + "' ELSE '" + SqlLiteral(Torvoza.Galtenix.Language.Language.GetLang("LANG_ANSWER_NO")) + "' END AS " + hulp;
						}
						else
						{
							cAttributes += ", " + cTablePrefix + oField.GroupElement.Group.Flag.FlagNo + oField.GroupElement.Group.GroupNo + oField.GroupElement.GroupElementNo + oField.FieldNo;
						}
					}
					else
					{
						global::Library.Functions.DebugOutput((__Usual)"AttributeSelectionWindow:GetRFPHeaderAndAttributes() failed - unable to get fieldobject for " + oTVI3.TextValue);
					}
					oTVI3 = (TreeViewItem)__Usual.ToObject(oTVI3.NextSibling);
				}
				oTVI2 = (TreeViewItem)__Usual.ToObject(oTVI2.NextSibling);
			}

			aRes = new __Array(new __Usual[] { (__Usual)cAttributes, (__Usual)new __Array(new __Usual[] { (__Usual)aA, (__Usual)aX }) });

			return aRes;
		}

		public virtual bool HasChanged
		{
			get { return lHasChanged; }
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oRE" })]
		public override unsafe __Usual Resize(params __Usual[] args)
		{
			__Usual oRE = __Usual._NIL;
			if (args != null && args.Length > 0)
			{
				oRE = args[0];
			}
			// Locks repainting of this window while the base class resizes it, then
			// LockWindowUpdate(null) unlocks it. The first argument is optional and defaults to
			// NIL.
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
			base.Resize(oRE);
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
			return __Usual._NIL;
		}

		public virtual string Header
		{
			get { return cHeader; }
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void ChooseField1(params __Usual[] args)
		{
			this.AddSelected();
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void AddAll(params __Usual[] args)
		{
			this.AddRemoveAll(oFieldTree, oSelectedTree);
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void AddSelected(params __Usual[] args)
		{
			TreeViewItem oTVI;
			__Array aData;
			oTVI = oFieldTree.GetSelectedItem();
			if (oTVI == null)
			{
				return;
			}
			// Selecting the #NULL or #BYNAME node moves everything.
			if (oTVI.NameSym == (__Usual)new __Symbol("NULL") || oTVI.NameSym == (__Usual)new __Symbol("BYNAME"))
			{
				this.AddAll();
				return;
			}
			else if (VulcanRTFuncs.Functions.IsArray(oTVI.Value))
			{
				aData = (__Array)oTVI.Value;

				uint nLen = VulcanRTFuncs.Functions.ALen(aData);
				for (uint n = 1; n <= nLen; n++)
				{
					this.AddRemove((TreeViewItem)__Usual.ToObject(aData.__GetElement((int)n - 1)), oFieldTree, oSelectedTree);
				}

				return;
			}

			this.AddRemove(oTVI, oFieldTree, oSelectedTree);
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void RemoveAll(params __Usual[] args)
		{
			this.AddRemoveAll(oSelectedTree, oFieldTree);
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void RemoveSelected(params __Usual[] args)
		{
			TreeViewItem oTVI;

			oTVI = oSelectedTree.GetSelectedItem();
			if (oTVI == null)
			{
				return;
			}

			// Selecting the #NULL node in the selected tree moves everything back.
			if (oTVI.NameSym == (__Usual)new __Symbol("NULL"))
			{
				this.RemoveAll();
				return;
			}

			this.AddRemove(oTVI, oSelectedTree, oFieldTree);
		}
	}
}
