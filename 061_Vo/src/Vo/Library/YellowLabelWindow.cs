/*
 * Two note dialogs built around a multi-line edit, sharing one save-on-close pattern. Edits set
 * lEditChanged, and QueryClose asks the data-changed question only while that flag is set, then
 * saves, closes or stays open according to the answer. Save does nothing here, so subclasses
 * supply the storage, and both OK and the close prompt go through it. FloatYellowLabelWindow adds
 * OK, Cancel and Delete actions; YellowLabelWindow creates its edit itself, at the origin and size
 * passed in.
 */
namespace Vo.Library
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.InteropServices;
    using global::System.Text;
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;
    using VulcanRTFuncs;
    using Languages;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class FloatYellowLabelWindow : ResizableDialog
    {
        public FloatYellowLabelWindow(params Vulcan.__Usual[] args) : base(args) { }

        // Fields
        protected MultiLineEdit oMLE;
        /// <summary>
        /// Set by EditChange and Delete, cleared only by Cancel, and read by QueryClose.
        /// </summary>
        protected bool lEditChanged;
        protected PushButton oButton1;
        protected PushButton oButton2;
        protected PushButton oButton3;
        protected PushButton oButton4;

        // Methods
        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual Cancel(params __Usual[] uArgs)
        {
            // The flag is cleared before ending with 0, so a later QueryClose check does not offer
            // to save the abandoned edits.
            this.lEditChanged = false;
            this.EndDialog(new __Usual[] { (__Usual)0 });
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual Delete(params __Usual[] uArgs)
        {
            ((Edit)this.oMLE).TextValue = (__Usual)"";
            // Emptying the note counts as a change, so closing later prompts to save it.
            this.lEditChanged = true;
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual EditChange(params __Usual[] uArgs)
        {
            __Usual oE = ((uArgs == null || 0 >= uArgs.Length) ? __Usual._NIL : uArgs[0]);
            // Only changes in oMLE count; edits in other controls are ignored.
            if (Functions.IVarGet(__Usual.ToObject(oE), "Control") == (__Usual)this.oMLE)
            {
                this.lEditChanged = true;
            }
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual OK(params __Usual[] uArgs)
        {
            // The note is saved before the dialog ends with 1.
            this.Save(new __Usual[0]);
            this.EndDialog(new __Usual[] { (__Usual)1 });
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Usual QueryClose(params __Usual[] uArgs)
        {
            if (this.lEditChanged)
            {
                int nAnswer = global::Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), this);
                // Answer 1 saves and allows the close, 2 allows the close without saving, and 3
                // keeps the window open. Any other answer also allows the close.
                if (nAnswer == 1)
                {
                    this.Save(new __Usual[0]);
                    return (__Usual)true;
                }
                if (nAnswer == 2)
                {
                    return (__Usual)true;
                }
                if (nAnswer == 3)
                {
                    return (__Usual)false;
                }
            }
            return (__Usual)true;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual Save(params __Usual[] uArgs)
        {
            // Hook for subclasses. OK and QueryClose both call it, so overriding it is enough to
            // store the note.
            return __Usual._NIL;
        }

        public override bool ReadOnly
        {
            // Forwards to the edit; there is no getter here.
            set
            {
                ((Edit)this.oMLE).ReadOnly = (__Usual)value;
            }
        }

        public override string TextValue
        {
            set
            {
                ((Edit)this.oMLE).TextValue = (__Usual)value;
            }
        }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class YellowLabelWindow : DialogWindow
    {
        /// <summary>
        /// VO's Init (owner, point, dimension), lost: the note's multi-line edit filling the window at that place
        /// (021/014 RoomYellowNoteWindow under the data sheet windows' tabs, 014 ArticleNoteWindow).
        /// </summary>
        public YellowLabelWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // If args[1] is a Point it sets Origin, and if args[2] is a Dimension it sets Size.
            // Other or missing arguments keep the base's values.
            if (args != null && args.Length > 1 && __Usual.ToObject(args[1]) is Point oPoint)
                this.Origin = oPoint;
            if (args != null && args.Length > 2 && __Usual.ToObject(args[2]) is Dimension oDimension)
                this.Size = oDimension;
            // The edit is created after Origin and Size are set, so it is placed at (0, 0) with
            // the window size as known at this point.
            this.oMLE = new MultiLineEdit(this, 100, new Point(0, 0), this.Size);
            this.oMLE.Show();
        }

        // Fields
        protected MultiLineEdit oMLE;
        protected bool lEditChanged;

        // Methods
        [ClipperCallingConvention(new string[] { })]
        public override __Usual EditChange(params __Usual[] uArgs)
        {
            // Unlike FloatYellowLabelWindow, any edit change marks the note, whatever control
            // raised it.
            this.lEditChanged = true;
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Usual QueryClose(params __Usual[] uArgs)
        {
            if (this.lEditChanged)
            {
                // The answers work as in FloatYellowLabelWindow: 1 saves and closes, 2 closes, and
                // 3 stays open.
                int nAnswer = global::Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), this);
                if (nAnswer == 1)
                {
                    this.Save(new __Usual[0]);
                    return (__Usual)true;
                }
                if (nAnswer == 2)
                {
                    return (__Usual)true;
                }
                if (nAnswer == 3)
                {
                    return (__Usual)false;
                }
            }
            return (__Usual)true;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual Save(params __Usual[] uArgs)
        {
            // Does nothing; subclasses override it to store the note.
            return __Usual._NIL;
        }

        // Properties
        public override bool ReadOnly
        {
            set
            {
                ((Edit)this.oMLE).ReadOnly = (__Usual)value;
            }
        }

        public override string TextValue
        {
            set
            {
                ((Edit)this.oMLE).TextValue = (__Usual)value;
            }
        }
    }
}
