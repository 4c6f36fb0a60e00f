/*
 * Abstract split window that holds a TemplateSelectorWindow list for a project. Edit lets the user
 * change the selected template's code and name through a dialog, saves the template and refreshes
 * its list row. A NOTECHANGED notification refreshes the selected list items, but only once the
 * list window exists. Article-opening requests are forwarded to the owner, while printing, opening
 * dependent rooms and room changes are no-ops here. Subclasses can override these.
 */
using System.Windows.Controls;

using Vo.Library;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using System.Windows;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Desktop
{
    using Language = Torvoza.Galtenix.Language.Language;
    public abstract class TemplateWindow : FixedSplitWindow
    {
        public TemplateWindow(params Vulcan.__Usual[] args) : base(args) { }
        
        protected TemplateSelectorWindow oListWindow;
        protected Project oProject;

        public virtual __Usual ArticleMenuOpenArticle(params __Usual[] args)
        {
            // At most the first two arguments are forwarded, and a missing one is sent as NIL.
            Functions.__InternalSend(this.Owner, "ArticleMenuOpenArticle", new __Usual[] { (__Usual)(args.Length > 0 ? args[0] : __Usual._NIL), (__Usual)(args.Length > 1 ? args[1] : __Usual._NIL) });
            return (__Usual._NIL);
        }


        public override __Usual Notify(params __Usual[] args)
        {
            __Usual sEvent = args.Length > 0 ? args[0] : __Usual._NIL;
            
            // The null check keeps NoteChanged from dereferencing the list before a subclass has
            // assigned it.
            if ((bool)((__Usual)sEvent == (__Usual)new __Symbol("NOTECHANGED")) && (this.oListWindow != null) != false)
            {
                this.NoteChanged();
            }
            return __Usual._NIL;
        }

        public virtual void OpenDependentRooms(params __Usual[] args)
        {
            // Do nothing
        }

        public override __Usual Print(params __Usual[] args)
        {
            // Prints nothing and returns NIL.
            return (__Usual._NIL);
        }

        public virtual void Edit(params __Usual[] args)
        {
            StandardRoom newTemplate = (StandardRoom)this.oListWindow.GetSelectedDBRecord();
            // With no record selected, nothing happens.
            if ((bool)((__Usual)__Usual.ToLogic(!Functions.Empty(__Usual.op_Implicit(newTemplate))))) 
            {
                // Display dialog
                __Usual[] pars = new __Usual[9];
                // The dialog gets two text fields with code and name captions, prefilled with the
                // template's current RoomFunctionNumber and Name.
                pars[0] = (__Usual)__Usual.op_Implicit(this);
                pars[1] = (__Usual)1;
                pars[2] = (__Usual)Language.GetLang("LANG_EDIT");
                pars[3] = (__Usual)new __Array(new __Usual[]{Language.GetLang("LANG_CODE"), Language.GetLang("LANG_NAME")});
                pars[4] = (__Usual)new __Array(new __Usual[]{(__Usual)"C", (__Usual)"C"});
                pars[5] = (__Usual)new __Array(new __Usual[]{(__Usual)newTemplate.RoomFunctionNumber, (__Usual)newTemplate.Name});
                pars[6] = (__Usual)true;
                pars[7] = (__Usual)__Usual._NIL;
                pars[8] = (__Usual)new __Array(new __Usual[]{(__Usual)30, (__Usual)200});
                DynamicGUIDialog oDlg = new DynamicGUIDialog(pars);
                oDlg.Show();
                // Only a Result of 1 applies the values. Values are read in the field order, code
                // first and then name.
                if ((__Usual)oDlg.Result == (__Usual)(__Usual)1)
                {
                    __Array aValues = oDlg.Values;
                    newTemplate.RoomFunctionNumber = (string)aValues[(__Usual)0];
                    newTemplate.Name = (string)aValues[(__Usual)1];
                    if (newTemplate.Save())
                    {
                        // The list row is updated only after a successful save.
                        this.oListWindow._UpdateItem((DBRecord)newTemplate, new __Symbol("UPDATE"));
                    }
                }
            }
        }

        public virtual void NoteChanged(params __Usual[] args)
        {
            this.oListWindow.UpdateSelectedItems();
        }

        public virtual __Usual ChangeRoom(params __Usual[] args)
        {
            // Reads the room argument but ignores it. Subclasses override this to act on the room
            // that the selector sends.
            __Usual oItem = args.Length > 0 ? args[0] : __Usual._NIL;

            return (__Usual._NIL);
        }

        public virtual __Usual EndWindowParent(params __Usual[] args)
        {
            this.EndWindow();
            return (__Usual._NIL);
        }
    }
}
