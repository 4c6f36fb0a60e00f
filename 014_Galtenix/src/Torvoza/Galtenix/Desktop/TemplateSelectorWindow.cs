/*
 * Abstract list window for standard-room templates, owned by a TemplateWindow. The constructor
 * sets up a deletable list with a code column and a name column. AddMenuCommand creates a template
 * of this selector's TemplateType and adds it to the list. CopyTemplate asks the user for a copy
 * count and runs a database copy once per copy. When the list becomes empty, the selector tells
 * its owner to change room to NIL.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Vo.Library;
using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;


namespace Torvoza.Galtenix.Desktop
{
    using Language = Torvoza.Galtenix.Language.Language;
    public abstract class TemplateSelectorWindow : AbstractStandardRoomSelectorWindow
    {
        protected TemplateWindow oTemplateWin;
        
        

        public virtual void AddMenuCommand()
        {
            // An ID of 0 creates a new, unsaved room in the project.
            StandardRoom newTemplate = new StandardRoom(0, this.oProject);
            
            newTemplate.TemplateType = this.TemplateType;

            // The room is added to the list only if saving it succeeded, so a failed save leaves
            // the list unchanged.
            if (newTemplate.Save())
            {
                base.Add(newTemplate);
            }
        }

        /// <summary>
        /// Replaces the base double-click handling: a double-click in the list does nothing.
        /// </summary>
        public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] args)
        {
            // Do nothing
            return (__Usual._NIL);
        }

        public TemplateSelectorWindow(TemplateWindow oOwner, Project oProject)
            : base(oOwner, oProject, "")
        {
            this.oTemplateWin = oOwner;
            // Enables deletion from the list. The two columns are bound to the ROOMFUNCTIONNUMBER
            // and NAME fields, the same fields that TemplateWindow.Edit changes.
            DBRecordListWindowProperties dBRecordListWindowProperties1 = new DBRecordListWindowProperties();
            dBRecordListWindowProperties1.lEnableDelete = true;
            this.SetProperties(dBRecordListWindowProperties1);
            base.AddSimpleColumn(Language.GetLang("LANG_CODE"), new __Symbol("ROOMFUNCTIONNUMBER"), 10, "C", 1);
            base.AddSimpleColumn(Language.GetLang("LANG_NAME"), new __Symbol("NAME"), 16, "C", 1);  
            base.BuildListView();
        }

        public override __Usual ListViewSelectionChanged(params __Usual[] args)
        {
            base.ListViewSelectionChanged();
            // When no items remain, ChangeRoom is sent to the owner with NIL so that it can clear
            // what it shows.
            if (Functions.ALen(base.Items) == 0u)
            {
                Functions.__InternalSend(this.Owner, "ChangeRoom", new __Usual[] { __Usual._NIL });
            }
            return (__Usual._NIL);
        }

        protected virtual void CopyTemplate(int nTemplateId, string cTemplateName)
        {
            // A template ID of 0 counts as empty, and the method returns without showing the
            // dialog.
            if ((bool)((__Usual)__Usual.ToLogic(Functions.Empty((__Usual)nTemplateId))))
                return;
            else
            {
                __Usual[] pars = new __Usual[6];
                pars[0] = (__Usual)__Usual.op_Implicit(this);
                pars[1] = (__Usual)1;
                pars[2] = (__Usual)Language.GetLang("LANG_COPY_TEMPLATE");
                pars[3] = (__Usual)new __Array(new __Usual[]{(__Usual)Language.GetLang("LANG_COUNT")});
                pars[4] = (__Usual)new __Array(new __Usual[]{(__Usual)"I"});
                pars[5] = (__Usual)new __Array(new __Usual[]{(__Usual)"1"});
                // The dialog has a single integer field, labelled with the count caption and
                // preset to "1". A Result of 1 is the only case that goes on to copy.
                DynamicGUIDialog oDlg = new DynamicGUIDialog(pars);
                oDlg.Show((__Usual)3);
                if ((__Usual)oDlg.Result == (__Usual)(__Usual)1)
                {
                    int nCount = (int)__Usual.ToInt((__Usual)oDlg.Values[(__Usual)0]);
                    // Copies run one at a time and stop at the first failure. With a count of 5
                    // and a failure on pass 3, the multiple-copy message reports 2 (nIndex - 1) of
                    // 5 made. With a count of 1, the single-copy message is shown instead.
                    for (int nIndex = 1; nIndex <= nCount; nIndex++ )
                    {
                        if (!CopyTemplate(nTemplateId))
                        {
                            if (nCount == 1)
                            {
                                System.Windows.MessageBox.Show(String.Format(Language.GetLang("LANG_COPY_TEMPLATE_FAILED"), cTemplateName), Language.GetLang("LANG_COPY_TEMPLATE"),
                                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(String.Format(Language.GetLang("LANG_COPY_MULTIPLE_TEMPLATE_FAILED"), cTemplateName, nIndex - 1, nCount), Language.GetLang("LANG_COPY_TEMPLATE"),
                                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                            }
                            break;
                        }

                    }
                    // The list is refreshed even after a failed copy, so any copies made before
                    // the failure appear.
                    this.RefreshListView();
                }
                
            }
        }

        private bool CopyTemplate(int nTemplateID)
        {
            if ((bool)((__Usual)__Usual.ToLogic(Functions.Empty((__Usual)nTemplateID))))
                return false;
            else
            {
                // The copy is done by the copy_standard_room database function, one call per copy.
                SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT copy_standard_room(?)", new __Array(new __Usual[]{(__Usual)nTemplateID}), (__Usual)false);
                // Success is read before Close, and the query is closed whether or not the copy
                // worked.
                bool lSuccess = __Usual.ToLogic((__Usual)oQuery.Success);
                oQuery.Close();
                return lSuccess;
            }

        }
    }
}
