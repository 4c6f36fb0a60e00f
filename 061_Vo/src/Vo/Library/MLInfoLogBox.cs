/*
 * Extends the text box with a Save button that writes the shown text to a file the user picks.
 */
namespace Vo.Library
{
    public class MLInfoLogBox : MLBoxOK
    {
        /// <summary>VO's Init (owner, caption, text), lost: the text box with a Save button (#SAVE: Save) left of OK.</summary>
        public MLInfoLogBox(params Vulcan.__Usual[] args) : base(args)
        {
            // Placed at x=310, just left of the OK button at x=400 that the base constructor
            // created.
            oSavePB = new Vulcan.VO.PushButton(this, 2, new Vulcan.VO.Point(310, 9), new Vulcan.VO.Dimension(80, 20));
            oSavePB.HyperLabel = new Vulcan.VO.HyperLabel(new Vulcan.__Symbol("SAVE"), Languages.Language.GetLang("LANG_SAVE"));
            oSavePB.Show();
        }

        protected Vulcan.VO.PushButton oSavePB;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void Save(params Vulcan.__Usual[] a)
        {
            Vulcan.VO.SaveAsDialog oDlg = new Vulcan.VO.SaveAsDialog(Vulcan.__Usual._NIL, (Vulcan.__Usual)"*.txt");
            oDlg.Show();
            // FileName is empty when the user leaves the save dialog without choosing a file, and
            // then nothing is written.
            if (!VulcanRTFuncs.Functions.Empty(oDlg.FileName))
            {
                // Writes the edit's current text to the chosen file.
                VulcanRTFuncs.Functions.MemoWrit((string)oDlg.FileName, (string)oML.TextValue);
            }

            return;
        }
    }
}
