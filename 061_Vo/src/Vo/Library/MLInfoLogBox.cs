namespace Vo.Library
{
    /// <summary>
    /// Text box with a button that saves its contents to a file.
    /// </summary>
    public class MLInfoLogBox : MLBoxOK
    {
        public MLInfoLogBox(params Vulcan.__Usual[] args) : base(args) { }

        protected Vulcan.VO.PushButton oSavePB;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void Save(params Vulcan.__Usual[] a)
        {
            Vulcan.VO.SaveAsDialog oDlg = new Vulcan.VO.SaveAsDialog(Vulcan.__Usual._NIL, (Vulcan.__Usual)"*.txt");
            oDlg.Show();
            // An empty file name means the user cancelled the save dialog, so nothing is written.
            if (!VulcanRTFuncs.Functions.Empty(oDlg.FileName))
            {
                VulcanRTFuncs.Functions.MemoWrit((string)oDlg.FileName, (string)oML.TextValue);
            }

            return;
        }
    }
}
