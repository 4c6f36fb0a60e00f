/*
 * Manages a tree of level items in which nodes are added, edited, renamed or deleted. Adding uses
 * the first build factory to create a child of the selected item, and the child is added only
 * after the user confirms it in the property dialog. Properties shows a dialog built for each
 * attempt with number and name fields bound to the item's NUMBER and NAME values. It keeps asking
 * until the user cancels or enters a number and the dialog returns a record. Newly added tree
 * nodes are shown in bold.
 */
using System.Windows.Forms;

using Vulcan;
using Vulcan.Internal;

using Torvoza.Galtenix.Classes;

using VulcanRTFuncs;

namespace Torvoza.Galtenix.ProjectLibrary
{
    public class AbstractLevelItemTreeWindow : LevelItemTreeWinWithDragAndDrop
    {
        protected IfcViewerWindow oIfcViewer;

        /// <summary>
        /// Set and cleared only by ShowIFCLevels and HideIFCLevels; no member in this class reads
        /// it.
        /// </summary>
        protected bool lShowIfcLevels;

        /// <summary>
        /// Inline add and inline edit map to AddLevel and to Properties on the current selection.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override void AddInline(params __Usual[] a)
        {
            this.AddLevel(new __Usual[0]);
            return;
        }

        [ClipperCallingConvention(new string[] { })]
        public override void EditInline(params __Usual[] a)
        {
            this.Properties(null);
            return;
        }

        /// <summary>
        /// Marks every newly added tree node bold and pushes the change to the tree view control.
        /// </summary>
        public override void PostAdd(Vulcan.VO.TreeViewItem oTVI)
        {
            oTVI.Bold = (__Usual)true;
            this.oTreeView.SetItemAttributes(new __Usual[]
            {
                __Usual.op_Implicit((object)oTVI)
            });
            return;
        }

        [ClipperCallingConvention(new string[] { })]
        public override void AddLevel(params __Usual[] a)
        {
            // Only the first entry of aBuildFactories is used to create children.
            LevelItemFactory levelItemFactory = (LevelItemFactory)__Usual.ToObject(this.aBuildFactories.__GetElement(0));
            LevelItem levelItem = (LevelItem)this.GetSelectedLevelItem(new __Usual[0]);
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)levelItem)))
            {
                return;
            }
            // Items with an empty ChildType cannot have children, so nothing is created.
            if (VulcanRTFuncs.Functions.Empty((__Usual)levelItem.ChildType))
            {
                return;
            }
            LevelItem childItem = levelItemFactory.CreateChild(new __Usual[]
            {
                __Usual.op_Implicit((object)levelItem),
                __Usual.op_Implicit((object)this.oProject),
                (__Usual)0
            });
            // The new child is added to the tree only when the property dialog returns true; if
            // the user cancels, it is dropped.
            if (this.Properties(childItem))
            {
                this.AddLevelItem(childItem);
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void DeleteLevel(params __Usual[] a)
        {
            this.DeleteLevelItem(new __Usual[0]);
            return;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void HideIFCLevels(params __Usual[] a)
        {
            this.lShowIfcLevels = false;
            return;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void IfcSync(params __Usual[] a)
        {
            return;
        }

        /// <summary>
        /// With a null item it edits the selected tree item, and refuses when nothing is selected
        /// or the selection is the top-level item. It returns true only after a confirmed save.
        /// </summary>
        public override bool Properties(LevelItem oLI)
        {
            bool result = false;
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oLI)))
            {
                Vulcan.VO.TreeViewItem treeViewItem = (Vulcan.VO.TreeViewItem)__Usual.ToObject(this.oTreeView.GetSelectedItem(new __Usual[0]));
                if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)treeViewItem)) || treeViewItem.Value == __Usual.op_Implicit((object)this.oTopLevelItem))
                {
                    result = false;
                    return result;
                }
                oLI = (LevelItem)this.GetSelectedLevelItem(new __Usual[0]);
                if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oLI)))
                {
                    result = false;
                    return result;
                }
            }
            string cTitle = "";
            // For a new item the title uses the ChildType of the selected tree item, which is the
            // parent, for example "Add" plus the child type in lower case; otherwise it uses the
            // item's own type text.
            if (oLI.IsNew)
            {
                Vulcan.VO.TreeViewItem treeViewItem = (Vulcan.VO.TreeViewItem)__Usual.ToObject(this.oTreeView.GetSelectedItem(new __Usual[0]));
                LevelItem levelItem = (LevelItem)__Usual.ToObject(treeViewItem.Value);
                cTitle = Language.Language.GetLang("LANG_ADD") + " " + VulcanRTFuncs.Functions.Lower(levelItem.ChildType);
            }
            else
            {
                cTitle = Language.Language.GetLang("LANG_EDIT") + " " + VulcanRTFuncs.Functions.Lower(oLI.TypeText);
            }
            DynamicDrawerDBRecordDialog dynamicDrawerDBRecordDialog;
            // The drawer, container and dialog are created again on each pass, so every retry
            // starts from a fresh form bound to the same item.
            while (true)
            {
                DynamicGUIDrawer dynamicGUIDrawer = new DynamicGUIDrawer(new __Usual[0]);
                GUIElementDBItemContainer guIElementDBItemContainer = new GUIElementDBItemContainer();
                GUIElementText guIElementText = new GUIElementText(new __Usual[0]);
                dynamicGUIDrawer.Add(new __Usual[]
                {
                    (__Usual)Language.Language.GetLang("LANG_NO"),
                    guIElementDBItemContainer.bind(new __Usual[]
                    {
                        __Usual.op_Implicit((object)guIElementText),
                        (__Usual)new __Symbol("TEXTVALUE"),
                        (__Usual)new __Symbol("NUMBER")
                    })
                });
                dynamicGUIDrawer.Add(new __Usual[]
                {
                    (__Usual)Language.Language.GetLang("LANG_NAME"),
                    guIElementDBItemContainer.bind(new __Usual[]
                    {
                        __Usual.op_Implicit((object)new GUIElementText(new __Usual[0])),
                        (__Usual)new __Symbol("TEXTVALUE"),
                        (__Usual)new __Symbol("NAME")
                    })
                });
                dynamicDrawerDBRecordDialog = new DynamicDrawerDBRecordDialog(new __Usual[]
                {
                    __Usual.op_Implicit((object)this),
                    __Usual.op_Implicit((object)dynamicGUIDrawer),
                    __Usual.op_Implicit((object)guIElementDBItemContainer),
                    __Usual.op_Implicit((object)oLI),
                    (__Usual)cTitle
                });
                dynamicDrawerDBRecordDialog.Show(new __Usual[]
                {
                    (__Usual)3
                });
                // Any result other than 1 leaves the loop and returns false.
                if (!(dynamicDrawerDBRecordDialog.Result == (__Usual)1))
                {
                    break;
                }
                // An empty NUMBER shows an information box and shows the dialog again instead of
                // saving.
                if (VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet((object)oLI, "NUMBER")))
                {
                    global::Library.Functions.InformationBox(cTitle, Language.Language.GetLang("LANG_YOU_MUST_ENTER_NUMBER"), this);
                }
                else if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)dynamicDrawerDBRecordDialog.DBRecord)))
                {
                    // Refreshes the tree node and reports the change before returning true.
                    this.UpdateTreeViewItem((Vulcan.VO.TreeViewItem)null);
                    this.LevelItemUpdated(new __Usual[]
                    {
                        __Usual.op_Implicit((object)oLI)
                    });
                    result = true;
                    return result;
                }
            }
            result = false;
            return result;
        }

        public virtual IfcViewerWindow IfcViewer
        {
            set
            {
                this.oIfcViewer = value;
                return;
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void RenameLevel(params __Usual[] a)
        {
            this.Properties(null);
            return;
        }

        /// <summary>
        /// Sets the flag that HideIFCLevels clears.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void ShowIFCLevels(params __Usual[] a)
        {
            this.lShowIfcLevels = true;
            return;
        }
    }
}
