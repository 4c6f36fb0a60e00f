namespace Vo.Library
{
    /// <summary>
    /// The "please wait" notice shown over a window (the IFC viewer while its model loads): the
    /// hourglass and the message, one line; WaitMessage changes the text.
    /// </summary>
    public class PleaseWaitChildDialog : PleaseWaitDialogCommon
    {
        public PleaseWaitChildDialog(Vulcan.VO.Window oOwner, string cText) : base(new Vulcan.__Usual((object)oOwner))
        {
            DrawContent(cText, false);
        }
    }
}
