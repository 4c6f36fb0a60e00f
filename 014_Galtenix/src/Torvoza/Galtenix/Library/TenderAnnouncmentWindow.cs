/*
 * Hosts the announcements list and the sent-to list as panes and hands both the same tender
 * through Load. Save does nothing and always reports success.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Vo;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;






namespace Torvoza.Galtenix.Library
{
    public class TenderAnnouncmentWindow : Vo.ProjectLibrary.ExportSplitWindow
    {
        /// <summary>
        /// VO's Init (owner, project): the tender's announcements (pane 1) over the suppliers it was sent to (pane 2).
        /// </summary>
        public TenderAnnouncmentWindow(params Vulcan.__Usual[] args) : base(args)
        {
            Layout = new Dimension(1, 2);
            // args[1] is the project, passed unchanged to both panes so they work in the same
            // project.
            oAnnouncments = new TenderAnnouncmentListWindow(__Usual.op_Implicit(this), args[1]);
            SetPaneClient(__Usual.op_Implicit(oAnnouncments), (__Usual)1);
            oSentTo = new TenderSendtListWindow(__Usual.op_Implicit(this), args[1]);
            SetPaneClient(__Usual.op_Implicit(oSentTo), (__Usual)2);
        }


        protected TenderAnnouncmentListWindow oAnnouncments;
        protected TenderSendtListWindow oSentTo;

        #region Overrides Of Members

        public virtual bool Load(Torvoza.Galtenix.Classes.Tender oItem, bool lForceReload)
        {
            bool lRetVal = true;
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oAnnouncments)))
                lRetVal = oAnnouncments.Load(oItem, false);
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSentTo)))
                lRetVal = lRetVal ? oSentTo.Load((Tender)oItem, false) : false;
            return lRetVal;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual bool Save(params Vulcan.__Usual[] a)
        {
            return true;
        }


        #endregion
    }
}
