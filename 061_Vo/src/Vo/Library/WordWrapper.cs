/*
 * Wraps the Word integration with a progress dialog: Start opens the dialog before starting Word,
 * AppendProgress writes to it, and CleanUp closes it and disposes the base. AppendProgress and
 * CleanUp rely on Start having created the dialog.
 */
namespace Vo.Library
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.InteropServices;
    using global::System.Text;
    using Vulcan;
    using Vulcan.Internal;
    using Integration.Word;
    using Languages;
    using Vulcan.VO;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class WordWrapper : Integration.Word.WordWrapper
    {
        // Fields
        protected ProgressBarMLDialog oProgress;

        // Methods
        public WordWrapper()
        {
        }

        public virtual void AppendProgress(string cText)
        {
            this.oProgress.AppendProgress(cText);
        }

        public override void Start()
        {
            this.oProgress = new ProgressBarMLDialog(new __Usual[] { __Usual._NIL, (__Usual)340, (__Usual)200, (__Usual)false, (__Usual)true });
            this.oProgress.Show(new __Usual[] { (__Usual)3 });
            this.oProgress.AppendProgress(Language.GetLang("LANG_STARTING_WORD"));
            try
            {
                base.Start();
            }
            catch (WordWrapperException e)
            {
                ((TextBox) new ErrorBox(new __Usual[] { __Usual._NIL, (__Usual)Language.GetLang(e.Message) })).Show(new __Usual[0]);
                // A start failure is shown using the exception message as the language key, and
                // the dialog then ends with 0. Other exceptions pass through.
                this.oProgress.EndDialog(new __Usual[] { (__Usual)0 });
            }

        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void CleanUp(params __Usual[] uArgs)
        {
            this.oProgress.EndDialog(new __Usual[] { (__Usual)1 });
            base.Dispose(true);
        }
    }
}
