/*
 * Modal dialog for picking a yes/no field of a flag. FillTreeView builds a tree of the flag's
 * groups, group elements and Boolean fields and preselects a field in the current field's element.
 * OK checks that the chosen node is a field and ends the dialog with 1, while Cancel ends it with
 * 0. After OK, Element slices the chosen node's stored value. FillTreeView has to run before the
 * dialog is shown, because the tree starts empty.
 */
#pragma warning disable 1591

namespace Vo.ProjectLibrary
{
    using global::System.Collections.Generic;
    using global::System.Runtime.InteropServices;
    using global::Vulcan;
    using global::Vulcan.Internal;
    using global::Domain.DynGui;
    using global::Infrastructure;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class EnableByWindow : Vulcan.VO.DialogWindow
    {
        /// <summary>
        /// VO's Init(oOwner) as a field's properties open it (EnableBy): the tree FillTreeView fills with the flag's
        /// yes/no fields and OK reads the choice from, with OK and Cancel.
        /// </summary>
        public EnableByWindow(params Vulcan.__Usual[] args) : base(args.Length == 1 ? new __Usual[] { args[0], __Usual._NIL, true } : args)
        {
            // By this point a lone owner argument has been widened to owner, NIL and true for
            // DialogWindow, and any other argument list has been passed through as given.
            this.Caption = Languages.Language.GetLang("LANG_ENABLED_BY");
            this.Size = new Vulcan.VO.Dimension(400, 500);
            oTreeView = new Vo.Library.Explorer_TreeView(this, -1, new Vulcan.VO.Point(10, 40), new Vulcan.VO.Dimension(370, 410));
            oTreeView.Show();
            new Vo.Library.OKCancelButtonDrawer(this, 20608, 390, 10);
        }
        protected Vo.Library.Explorer_TreeView oTreeView;
        /// <summary>
        /// Set by FillTreeView; it also serves as the source of FlagNo for node values.
        /// </summary>
        protected FlagCache oFlag;
        /// <summary>
        /// Set by OK and read by Element; it stays empty until OK has been pressed.
        /// </summary>
        protected Vulcan.VO.TreeViewItem oSelectedItem;

        [ClipperCallingConvention(new string[] { })]
        public virtual void Cancel(params __Usual[] paParams)
        {
            // Result 0 tells the caller that nothing was chosen; OK ends with 1.
            this.EndDialog(0);
        }

        public virtual void FillTreeView(FlagCache oFlag, FieldCache oCurrentFC)
        {
            Vulcan.VO.TreeViewItem oRoot;
            Vulcan.VO.TreeViewItem oGroupTV;
            Vulcan.VO.TreeViewItem oElementTV;
            Vulcan.VO.TreeViewItem oFieldTV;
            string cIndex;
            string cLabel;
            int nSGY = 0;
            int nSGN = 0;
            int nCount = 0;
            bool bItemsFound;
            bool bElementItemsFound;
            __Symbol dTopSym;
            __Symbol dGroupSym;
            __Symbol dElementSym;
            __Symbol dFieldSym;
            __Symbol dSelectedSym = default(__Symbol);

            // oFlag is stored even when the early return below follows, so it always holds the
            // argument of the last call.
            this.oFlag = oFlag;
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oFlag)) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oCurrentFC)))
            {
                return;
            }

            // Every group node hangs under the symbol "top". The root's Value "0" is not in the
            // field-value format that Element slices.
            dTopSym = VulcanRTFuncs.Functions.String2Symbol("top");
            oRoot = new Vulcan.VO.TreeViewItem(dTopSym, this.oFlag.Name, "0");
            oTreeView.AddItem(new __Symbol("ROOT"), oRoot);

            // Columns holds lists of groups, and groups from all columns end up side by side on
            // one level under the root, in column order.
            foreach (IList<GroupCache> oGroupCacheList in this.oFlag.Columns)
            {
                foreach (GroupCache oGroupCache in oGroupCacheList)
                {
                    if (oGroupCache.IsDeleted)
                    {
                        continue;
                    }
                    cLabel = oGroupCache.Label;
                    if (VulcanRTFuncs.Functions.Empty((__Usual)cLabel))
                    {
                        cLabel = oFlag.FlagNo + oGroupCache.GroupNo;
                    }

                    // nSGY is a single counter shared by groups, elements and fields, so every
                    // node gets a distinct symbol. For example, with nothing deleted the first
                    // group is "0", its element "1", that element's first Boolean field "2", and
                    // the next node "3".
                    cIndex = VulcanRTFuncs.Functions.AsString(nSGY);
                    nSGY++;
                    dGroupSym = VulcanRTFuncs.Functions.String2Symbol(cIndex);

                    oGroupTV = new Vulcan.VO.TreeViewItem(dGroupSym, cLabel, VulcanRTFuncs.Functions.AsString(nSGN) + " " + VulcanRTFuncs.Functions.AsString(nCount));
                    oTreeView.AddItem(dTopSym, oGroupTV);
                    bItemsFound = false;
                    foreach (GroupElementCache oGroupElementCache in oGroupCache.GroupElements)
                    {
                        if (oGroupElementCache.IsDeleted)
                        {
                            continue;
                        }

                        cIndex = VulcanRTFuncs.Functions.AsString(nSGY);
                        nSGY++;
                        dElementSym = VulcanRTFuncs.Functions.String2Symbol(cIndex);

                        // An element's value joins the flag, group and element numbers, and field
                        // nodes extend it with FieldNo.
                        oElementTV = new Vulcan.VO.TreeViewItem(dElementSym, oGroupElementCache.Label, oFlag.FlagNo + oGroupCache.GroupNo + oGroupElementCache.GroupElementNo);
                        oTreeView.AddItem(dGroupSym, oElementTV);

                        bElementItemsFound = false;
                        foreach (FieldCache oFC in oGroupElementCache.Fields)
                        {
                            if (oFC.IsDeleted)
                            {
                                continue;
                            }
                            // Only Boolean fields become leaves, and finding one marks both its
                            // element and its group as worth keeping.
                            if (oFC.Type == FieldDataType.Boolean)
                            {
                                bElementItemsFound = true;
                                bItemsFound = true;

                                cIndex = VulcanRTFuncs.Functions.AsString(nSGY);
                                nSGY++;
                                dFieldSym = VulcanRTFuncs.Functions.String2Symbol(cIndex);

                                oFieldTV = new Vulcan.VO.TreeViewItem(dFieldSym, oFC.Label, oFlag.FlagNo + oGroupCache.GroupNo + oGroupElementCache.GroupElementNo + oFC.FieldNo);
                                oTreeView.AddItem(dElementSym, oFieldTV);

                                // FieldNo is not compared, so any Boolean field in the current
                                // field's element matches, and the last such field wins.
                                if (oFC.FlagNo == oCurrentFC.FlagNo && oFC.GroupNo == oCurrentFC.GroupNo && oFC.GroupElementNo == oCurrentFC.GroupElementNo)
                                {
                                    dSelectedSym = dFieldSym;
                                }
                            }
                        }
                        // Element and group nodes are added before it is known whether they hold a
                        // Boolean field, and they are removed afterwards when they hold none.
                        if (!bElementItemsFound)
                        {
                            oTreeView.DeleteItem(dElementSym);
                        }
                    }
                    if (!bItemsFound)
                    {
                        oTreeView.DeleteItem(dGroupSym);
                    }
                }
            }

            oTreeView.Expand(dTopSym);

            // dSelectedSym stays at its default when nothing matched, and then no node is
            // selected.
            if (!VulcanRTFuncs.Functions.Empty((__Usual)dSelectedSym))
            {
                oTreeView.EnsureVisible(dSelectedSym);
                oTreeView.SelectItem(dSelectedSym);
            }
        }

        public virtual string[] Element
        {
            get
            {
                string cElement;
                // Returns an empty array when OK was never pressed or cleared the selection.
                if (VulcanRTFuncs.Functions.Empty((__Usual)oSelectedItem))
                {
                    return new string[0];
                }
                cElement = (string)oSelectedItem.Value;
                // SubStr is 1-based, so a value "AABBCCDD" yields {"DD", "CC", "BB"}: characters
                // 7–8, then 5–6, then 3–4, in reverse of how the value was built.
                return new string[] { VulcanRTFuncs.Functions.SubStr(cElement, 7, 2), VulcanRTFuncs.Functions.SubStr(cElement, 5, 2), VulcanRTFuncs.Functions.SubStr(cElement, 3, 2) };
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void OK(params __Usual[] paParams)
        {
            Vulcan.VO.TreeViewItem oItem;
            Vulcan.VO.TreeViewItem oParent;

            oSelectedItem = (Vulcan.VO.TreeViewItem)__Usual.ToObject(oTreeView.GetSelectedItem());
            oItem = oSelectedItem;
            // With no selection, OK returns without closing, so the dialog stays open.
            if (VulcanRTFuncs.Functions.Empty((__Usual)oItem))
            {
                return;
            }

            // upwards
            for (int nLevel = 1; nLevel <= 3; nLevel++)
            {
                // The selection is kept only if three parents are found in turn, as a field node
                // has (element, group, top). Otherwise oSelectedItem is cleared, Element then
                // gives an empty array, and the dialog still ends with 1.
                oParent = (Vulcan.VO.TreeViewItem)__Usual.ToObject(oItem.Parent);
                if (VulcanRTFuncs.Functions.Empty((__Usual)oParent))
                {
                    oSelectedItem = null;
                    break;
                }
                oItem = oParent;
            }
            this.EndDialog(1);
        }
    }
}
