/*
 * Lists a tender's announcements and edits them through Properties. Load binds the window to a
 * tender and shows its Announcements. Add builds a new announcement tied to that tender. DoOpen
 * opens an existing one only for users whose TenderRights equal 1. Load must have bound a tender
 * before Add runs, because Add reads the tender's ID.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Vo;
using Torvoza.Galtenix.Classes;



namespace Torvoza.Galtenix.Library
{
    public class TenderAnnouncmentListWindow : Vo.ProjectLibrary.DBRecordListWindow
    {
        /// <summary>
        /// VO's Init(oOwner, oProject) as TenderAnnouncmentWindow makes its announcement pane: one row per
        /// announcement of the tender (Tender.Announcements reads date, announcer and reference), the same fields
        /// the properties dialog edits (Add, DoOpen).
        /// </summary>
        public TenderAnnouncmentListWindow(params Vulcan.__Usual[] args) : base(args)
        {
            aListViewColumFields = new __Array(new __Usual[] { "AnnouncementDate", "Announcer", "Reference" });
            aListViewColumNames = new __Array(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_DATE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ANNOUNCER"), Torvoza.Galtenix.Language.Language.GetLang("LANG_REFERENCE") });
            aListViewColumWidth = new __Array(new __Usual[] { 10, 20, 20 });
            aListViewColumType = new __Array(new __Usual[] { "D", "C", "C" });
            BuildListView();
        }

        #region Protected Members

        /// <summary>
        /// Set only by Load; it stays null until the first Load with a non-empty tender, and Add
        /// dereferences it.
        /// </summary>
        protected Tender oTender;
        #endregion
        public override void Add(Torvoza.Galtenix.Classes.DBRecord oItem)
        {
            // The arguments follow VO's Init order: 0, the tender's ID, the project, then the
            // tender itself.
            TenderAnnouncement oA = new TenderAnnouncement(new __Usual[] { 0, oTender.ID, Vulcan.__Usual.op_Implicit(oProject), __Usual.op_Implicit(oTender) });
            // Only a non-empty result from Properties is passed to base.Add, so nothing is added
            // when it returns empty.
            oA = (TenderAnnouncement)Properties(oA);
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oA)))
                base.Add(oA);

        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void AddMenuCommand(params Vulcan.__Usual[] a)
        {
            // The menu passes null; Add ignores its argument and always builds a fresh
            // announcement.
            Add(null);
        }

        public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem)
        {
            // Any TenderRights value other than 1 makes opening a row do nothing.
            if ((int)oProject.User.TenderRights == 1)
                Properties(oItem);
        }


        [ClipperCallingConvention(new string[] { })]
        public virtual void PropertiesMenuCommand(params Vulcan.__Usual[] a)
        {
            // Passes null rather than a row, and unlike DoOpen makes no TenderRights check.
            Properties(null);
        }


        public virtual bool Load(Torvoza.Galtenix.Classes.Tender oItem, bool lForceReload)
        {
            // Skips the reload when the same tender object is already bound and no forced reload
            // is asked for; the comparison is by reference, so a distinct but equal Tender still
            // reloads.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTender)) && !lForceReload && oTender == oItem)
                return true;

            // An empty oItem keeps the previous tender and items but still refreshes the view.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
            {
                oTender = (Tender)oItem;
                aItems = oTender.Announcements;
            }
            RefreshListView();
            return true;

        }
    }
}
