/// <summary>
/// A single-line edit paired with a _VerticalSpinner, oSpn, that runs in one of three modes chosen
/// by the Value setter: a date mode, a text-list mode after FillUsing, and a plain numeric mode.
/// The spinner's Dispatch calls UpdateFromSpinner on its client, which maps the spinner position to
/// the edit's value. After each change it sends OnSpinnerChanged to the owner. Typing into the edit
/// flows back the other way through Dispatch. The lInDisPatch flag keeps each direction from
/// re-triggering the other.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class SpinnerSLE : Vulcan.VO.SingleLineEdit {
    public SpinnerSLE(params Vulcan.__Usual[] args) : base(args) { }

    /// <summary>
    /// Range and Position are read from and written to this spinner, so most members expect it to
    /// be non-null.
    /// </summary>
    protected _VerticalSpinner oSpn;
    /// <summary>
    /// Texts set by FillUsing; once it has any elements, a non-date value is treated as a 1-based
    /// index into it.
    /// </summary>
    protected Vulcan.__Array aText;
    /// <summary>
    /// Position at the previous update, used to detect a jump between the range ends.
    /// </summary>
    protected int nOldPosition;
    /// <summary>
    /// Set once a value of the date type code is assigned, and it is never cleared here.
    /// </summary>
    protected bool lDateSpinner;
    protected bool lIsWrapping;
    /// <summary>
    /// True while this class itself moves the spinner, so UpdateFromSpinner ignores the resulting
    /// callback.
    /// </summary>
    protected bool lInDisPatch;
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override Vulcan.__Usual Destroy(params Vulcan.__Usual[] args) {
        // The spinner is destroyed and dropped before the edit itself.
        if (oSpn != null) {
            oSpn.Destroy(new Vulcan.__Usual[0]);
            oSpn = null;
        }
        return base.Destroy(new Vulcan.__Usual[0]);
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
    public override Vulcan.__Usual Dispatch(params Vulcan.__Usual[] args) {
        Vulcan.__Usual oEvent = default;
        if (args != null && args.Length > 0) {
            oEvent = args[0];
        }
        // On message 185 with a positive wParam, the typed text is pushed into the spinner before
        // normal handling.
        if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "Message") == (Vulcan.__Usual)185u) {
            if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "wParam") > (Vulcan.__Usual)0) {
                // Non-empty values of other types move the spinner to the numeric value of the
                // text, guarded so the spinner does not write back.
                if (VulcanRTFuncs.Functions.UsualType(this.Value) != 2u && VulcanRTFuncs.Functions.UsualType(this.Value) != 7u) {
                    if (!VulcanRTFuncs.Functions.Empty(this.Value)) {
                        lInDisPatch = true;
                        Position = VulcanRTFuncs.Functions.Val((string)this.CurrentText);
                        lInDisPatch = false;
                    }
                } else if (VulcanRTFuncs.Functions.UsualType(this.Value) == 2u) {
                    if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)VulcanRTFuncs.Functions.CToD((string)this.CurrentText))) {
                        this.Value = (Vulcan.__Usual)VulcanRTFuncs.Functions.CToD((string)this.CurrentText);
                    }
                }
            }
        }
        return base.Dispatch(new Vulcan.__Usual[] { oEvent });
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "aTxt" })]
    public override Vulcan.__Usual FillUsing(params Vulcan.__Usual[] args) {
        Vulcan.__Usual aTxt = default;
        if (args != null && args.Length > 0) {
            aTxt = args[0];
        }
        // Sets the range to 1 through the item count and selects the first item; for 3 texts the
        // range is 1..3.
        aText = (Vulcan.__Array)aTxt;
        SetRange(new Vulcan.__Usual[] { (Vulcan.__Usual)1, (Vulcan.__Usual)VulcanRTFuncs.Functions.ALen(aText) });
        this.Value = (Vulcan.__Usual)1;
        return Vulcan.__Usual._NIL;
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override Vulcan.__Usual Hide(params Vulcan.__Usual[] args) {
        base.Hide(new Vulcan.__Usual[0]);
        oSpn.Hide(new Vulcan.__Usual[0]);
        return Vulcan.__Usual._NIL;
    }
    /// <summary>
    /// True when the last update jumped from one end of the range straight to the other.
    /// </summary>
    public override Vulcan.__Usual IsWrapping {
        get {
            return (Vulcan.__Usual)lIsWrapping;
        }
    }
    public override Vulcan.__Usual MaxValue {
        get {
            return VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oSpn.Range), "Max");
        }
        set {
            VulcanRTFuncs.Functions.IVarPut(Vulcan.__Usual.ToObject(oSpn.Range), "Max", value);
        }
    }
    public override Vulcan.__Usual MinValue {
        get {
            return VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oSpn.Range), "Min");
        }
        set {
            VulcanRTFuncs.Functions.IVarPut(Vulcan.__Usual.ToObject(oSpn.Range), "Min", value);
        }
    }
    public override Vulcan.__Usual Position {
        get {
            return oSpn.Position;
        }
        set {
            oSpn.Position = value;
        }
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override Vulcan.__Usual RunMethodOwner(params Vulcan.__Usual[] args) {
        // The notification is sent only if the owner has an OnSpinnerChanged method, passing this
        // control as the argument.
        if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner), (string)VulcanRTFuncs.Functions.String2Symbol("OnSpinnerChanged"))) {
            Vulcan.__Usual[] sendArgs = new Vulcan.__Usual[3];
            sendArgs[0] = this.Owner;
            sendArgs[1] = (Vulcan.__Usual)VulcanRTFuncs.Functions.String2Symbol("OnSpinnerChanged");
            sendArgs[2] = new Vulcan.__Usual((object)this);
            VulcanRTFuncs.Functions.Send(sendArgs);
        }
        return Vulcan.__Usual._NIL;
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "x", "y" })]
    public override Vulcan.__Usual SetRange(params Vulcan.__Usual[] args) {
        Vulcan.__Usual x = default, y = default;
        if (args != null && args.Length > 0) {
            x = args[0];
            if (args.Length > 1) {
                y = args[1];
            }
        }
        VulcanRTFuncs.Functions.Default(ref x, (Vulcan.__Usual)0);
        VulcanRTFuncs.Functions.Default(ref y, (Vulcan.__Usual)1000);
        // A date spinner ignores the requested bounds and always uses 0..1000, so that its fixed
        // midpoint of 500 leaves room to move either way.
        if (lDateSpinner) {
            oSpn.Range = new Vulcan.__Usual((object)new Vulcan.VO.Range(new Vulcan.__Usual[] { (Vulcan.__Usual)0, (Vulcan.__Usual)1000 }));
        } else {
            oSpn.Range = new Vulcan.__Usual((object)new Vulcan.VO.Range(new Vulcan.__Usual[] { x, y }));
        }
        return Vulcan.__Usual._NIL;
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override Vulcan.__Usual Show(params Vulcan.__Usual[] args) {
        // The spinner is shown before the edit, while Hide works in the opposite order.
        oSpn.Show(new Vulcan.__Usual[0]);
        return base.Show(new Vulcan.__Usual[0]);
    }
    public override Vulcan.__Usual Spinner {
        get {
            return new Vulcan.__Usual((object)oSpn);
        }
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "nPos" })]
    public override Vulcan.__Usual UpdateFromSpinner(params Vulcan.__Usual[] args) {
        Vulcan.__Usual nPos = default;
        if (args != null && args.Length > 0) {
            nPos = args[0];
        }
        VulcanRTFuncs.Functions.Default(ref nPos, (Vulcan.__Usual)0);
        // Calls caused by this class moving the spinner itself return at once, without touching
        // the value or notifying the owner.
        if (lInDisPatch) {
            return new Vulcan.__Usual((object)this);
        }
        // For a 1..12 range, going from 12 to 1 or from 1 to 12 counts as wrapping.
        bool wrappedToMin = nPos == MinValue && (Vulcan.__Usual)nOldPosition == MaxValue;
        bool wrappedToMax = nPos == MaxValue && (Vulcan.__Usual)nOldPosition == MinValue;
        lIsWrapping = wrappedToMin || wrappedToMax;
        // In date mode the position only gives a direction: below 500 moves the date back a day
        // and above 500 moves it forward. The spinner is then reset to 500 without re-entering.
        if (lDateSpinner) {
            if (nPos < (Vulcan.__Usual)500) {
                this.Value = this.Value - (Vulcan.__Usual)1;
            } else if (nPos > (Vulcan.__Usual)500) {
                this.Value = this.Value + (Vulcan.__Usual)1;
            }
            lInDisPatch = true;
            Position = (Vulcan.__Usual)500;
            lInDisPatch = false;
            RunMethodOwner(new Vulcan.__Usual[0]);
        } else if (VulcanRTFuncs.Functions.ALen(aText) != 0u) {
            // Positions are 1-based, so position 2 shows the element at zero-based index 1.
            TextValue = aText.__GetElement((int)nPos - 1);
            RunMethodOwner(new Vulcan.__Usual[0]);
        } else {
            this.Value = nPos;
            RunMethodOwner(new Vulcan.__Usual[0]);
        }
        nOldPosition = (int)nPos;
        return new Vulcan.__Usual((object)this);
    }
    public override Vulcan.__Usual Value {
        set {
            // The date type code switches to date mode, fixes the range, and uses a "@D" picture
            // when no field spec is set.
            if (VulcanRTFuncs.Functions.UsualType(value) == 2u) {
                lDateSpinner = true;
                SetRange(new Vulcan.__Usual[0]);
                if (this.FieldSpec == new Vulcan.__Usual((object)null)) {
                    Picture = (Vulcan.__Usual)"@D";
                }
                base.Value = value;
                Position = (Vulcan.__Usual)500;
            } else if (VulcanRTFuncs.Functions.ALen(aText) != 0u) {
                // Out-of-range indexes wrap around, so with 3 texts a value of 4 selects the first
                // item and 0 selects the last. The text is then shown directly.
                if (value < MinValue) {
                    Position = MaxValue;
                } else if (value > MaxValue) {
                    Position = MinValue;
                } else {
                    Position = value;
                }
                base.TextValue = aText.__GetElement((int)Position - 1);
            } else {
                // Numeric mode uses a "9999" picture when no field spec is set. The spinner
                // follows the value.
                if (this.FieldSpec == new Vulcan.__Usual((object)null)) {
                    Picture = (Vulcan.__Usual)"9999";
                }
                base.Value = value;
                Position = value;
            }
            // The stored position becomes the baseline for the next wrap check.
            nOldPosition = (int)Position;
        }
    }
}
