/*
 * Lets a user type text, search and pick records for a choose dialog. Search reads the text box,
 * shows a wait cursor and gets a query from the search manager. Refresh turns each query row into
 * an item through the item factory, fills the list window and restores the normal cursor. Add
 * passes a picked record to the choose dialog and puts focus back in the text box.
 */
using System;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using System.Windows.Forms;
using System.IO;

using TreeViewItem = System.Windows.Controls.TreeViewItem;
using MouseEvents = System.Windows.Input.MouseButtonEventArgs;
using TreeView = Vulcan.VO.TreeView;
using TextControl = Vulcan.VO.TextControl;

namespace Vo.ProjectLibrary
{
    public class DBItemChooseDialogSearchWindow : DialogWindow
    {
        /// <summary>
        /// VO's Init(oChooseDialog, oProject, ...) as the choose dialogs make their "SEARCH" tab: the choose dialog Add
        /// hands records to, the project, the search text (Enter runs Search), the Search button, the list of what
        /// was found and the search manager Search builds its query with. The kind (article, room) gives the query
        /// Search completes, its parameters, the columns searched, the order and the factory Refresh makes items with.
        /// </summary>
        public DBItemChooseDialogSearchWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // A missing argument or one of another type leaves the reference null, as both the
            // length check and the as-cast yield null.
            this.oChooseDialog = args.Length > 0 ? __Usual.ToObject(args[0]) as DBItemChooseDialog : null;
            this.oProject = args.Length > 1 ? __Usual.ToObject(args[1]) as Torvoza.Galtenix.Classes.Project : null;
            this.oSearchSLE = new Vo.Library.SearchSLE(this, 101, new Point(10, 10), new Dimension(400, 20));
            this.oSearchSLE.Show();
            PushButton oSearchButton = new PushButton(this, 102, new Point(420, 10), new Dimension(80, 20));
            oSearchButton.HyperLabel = new HyperLabel(new __Symbol("SEARCH"), Languages.Language.GetLang("LANG_SEARCH"));
            oSearchButton.Show();
            this.oListWin = new DBItemChooseDialogSearchListWindow(this);
            this.oListWin.Show();
            this.oSearchManager = new SearchManager();
        }


        protected Torvoza.Galtenix.Classes.Project oProject;
        protected DBItemChooseDialog oChooseDialog;
        public new DBItemChooseDialogSearchListWindow oListWin;
        
        protected SingleLineEdit oSearchSLE;

        protected SearchManager oSearchManager;
        protected string cSearchString;
        protected __Array aSearchParams;
        protected __Array aSearchAttr;
        protected String cSearchOrderAttr;

        /// <summary>
        /// Declared with new, so it hides a base member; Refresh calls Create on this one for every
        /// row, so it must be set before a non-empty result arrives.
        /// </summary>
        protected new Torvoza.Galtenix.Classes.LevelItemFactory oItemFactory;






        /// <summary>
        /// The record must be a LevelItem or the cast throws; focus returns to the text box so
        /// another search can follow.
        /// </summary>
        public virtual void Add(Torvoza.Galtenix.Classes.DBRecord oItem)
        {
            oChooseDialog.Add((Torvoza.Galtenix.Classes.LevelItem)oItem);
            oSearchSLE.SetFocus();
        }

        public DBItemChooseDialogSearchListWindow ListWindow
        {
            get
            {
                return oListWin;
            }
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void Search(params __Usual[] a)
        {
            string cText = "";
            cText = (string)oSearchSLE.CurrentText;
            // Empty text returns without querying, leaving the list and the cursor as they are.
            if (VulcanRTFuncs.Functions.Empty(cText))
            {
            }
            else
            {
                global::Library.Functions.ShowWaitCursor();
                
                // The parameters go in as an AClone copy, so GetSearch gets a separate array from
                // the stored aSearchParams.
                Vo.Library.SQLQuery test =   oSearchManager.GetSearch(cSearchString, 0, aSearchAttr, cText, cSearchOrderAttr, oProject, this, (__Array)VulcanRTFuncs.Functions.AClone(aSearchParams));
                Refresh(test);

                
            }
        }


        /// <param name="oQuery">Vo.Library.SQLQuery</param>
        public virtual void Refresh(Vo.Library.SQLQuery oQuery)
        {
            // Both branches restore the normal cursor that Search set to a wait cursor, so Refresh
            // must follow every search started.
            Vulcan.__Array aListViewItems = new Vulcan.__Array(new __Usual[] { });
            // A null or empty query and a query with zero rows only clear the list; any other
            // query must be a CSQLQuery or the cast throws.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)) || ((Torvoza.Galtenix.Library.CSQLQuery)oQuery).RowCount == 0)
            {
                oListWin.ListView.DeleteAll();
                oSearchSLE.SetFocus();
                global::Library.Functions.ShowNormalCursor();
            }
            else
            {
                // remove old items
                oListWin.ListView.DeleteAll();
                
                // One factory item per row until EOF: 3 rows give 3 items, Skip(1) moving to the
                // next row so the loop ends.
                while (!((Torvoza.Galtenix.Library.CSQLQuery)oQuery).EOF)
                {
                    Torvoza.Galtenix.Classes.DBItem item = oItemFactory.Create(oQuery, oProject);
                    VulcanRTFuncs.Functions.AAdd(aListViewItems, __Usual.op_Implicit(item));
                    ((Torvoza.Galtenix.Library.CSQLQuery)oQuery).Skip(1);
                }
                
                // The list gets the whole array at once and then redraws; focus moves to it and
                // the dialog's default button is removed.
                oListWin.Items = aListViewItems;
                oListWin.RefreshListView();
                oListWin.SetFocus();
                global::Library.Functions.DialogWindow_RemoveDefaultPB(this);
                global::Library.Functions.ShowNormalCursor();
            }
        }
    }
}
