/*
 * Base and text variants of a form field that wraps one window control for a dynamically defined
 * data field. A subclass's Draw creates the control, and PostDraw then applies read-only state,
 * the default value, the tooltip timing and owner alignment. Load puts a stored value into the
 * control, and PostLoad keeps the data record, snapshots the original text, and applies the mark,
 * tooltip and read-only flags. HasChanged compares the control against that snapshot, and
 * SaveValueToManager writes changed values back through a FieldDataManager. ResetDefaultValues and
 * Clear return the element to its unloaded state. GUIElementAbstractText compares and returns
 * trimmed text, converted through ISO-8859-1 when the server encoding is LATIN1.
 */
namespace Vo.ProjectLibrary
{
    using MarkType = Infrastructure.DynGUI.MarkType;
    using Vulcan;
    using Vulcan.VO;
    using Domain.DynGui;
    using Infrastructure.DynGUI;
    using Torvoza.Galtenix.Classes;
    using Rt = VulcanRTFuncs.Functions;
    using Win32 = VulcanVOWin32APILibrary.Functions;

    /// <summary>
    /// Most members use oCon without a null check, so Draw must have created the control before
    /// Load, Clear, Enable, Disable, MoveY or value access are called.
    /// </summary>
    public abstract class GUIElement
    {
        #region Members
        private const uint WM_MOUSEMOVE = 0x0200;
        private const uint SWP_NOSIZE_NOMOVE = 0x0003;
        protected const uint WS_TABSTOP = 0x00010000;
        private const uint TTM_SETDELAYTIME = 0x0403;
        private const uint TTDT_AUTOPOP = 2;

        protected __Usual lMarked = false;
        protected bool lIsReadOnly = false;
        protected bool lEnabled = true;
        /// <summary>
        /// Once set through SetAlwaysReadOnly, SetReadOnly turns every later request into
        /// read-only.
        /// </summary>
        protected bool lIsAlwaysReadOnly = false;
        /// <summary>
        /// Set when SetReadOnly changes the state; cleared straight away once a control exists to
        /// receive it.
        /// </summary>
        protected bool lIsReadOnlyChanged = false;
        protected bool lDeleted = false;
        /// <summary>
        /// Makes HasChanged report true whatever the control holds, until it is set back to false.
        /// </summary>
        protected bool lForceChanged = false;
        /// <summary>
        /// String snapshot of the value at load, save or default time; HasChanged compares the
        /// control against it.
        /// </summary>
        protected string cOrgValue = "";
        /// <summary>
        /// Base tooltip. PostLoad adds per-record text only on the control, so ResetDefaultValues
        /// can restore this text.
        /// </summary>
        protected string cToolTipText = "";
        protected __Usual nOwnerAlignment = 0;

        protected GroupElementCache oGroupElementCache;
        protected __Usual uDefaultVal;
        protected __Usual uDefaultEnableVal;
        protected FieldSpec oFieldSpec;
        protected Control oCon;
        protected Dimension oSize;
        protected int nHeight;
        protected FieldCache oFieldCache;
        /// <summary>
        /// "*" label created on demand beside the control; Hide, Show and MoveY keep it in step
        /// with the control.
        /// </summary>
        protected FixedText oMarkText;
        /// <summary>
        /// Record from PostLoad or created by SaveValueToManager; ResetDefaultValues sets it to
        /// null.
        /// </summary>
        protected DynamicFieldData oDynamicFieldData;
        protected DrawerProperties oDrawerProperties;

        private GUIElementFixedText oLabel;

        #endregion

        #region Properties
        public GUIElementFixedText Label
        {
            get
            {
                return oLabel;
            }
            set
            {
                oLabel = value;
            }
        }

        public virtual bool IsReadOnly
        {
            get
            {
                return lIsReadOnly;
            }
        }
        public virtual Dimension Size
        {
            get
            {
                // An empty size yields a fresh Dimension, so callers don't receive an empty value.
                return Rt.Empty(oSize) ? new Dimension() : oSize;
            }

            set
            {
                oSize = value;
                // The size is stored even before the control exists; Height prefers this stored
                // size over nHeight.
                if (!Rt.Empty(oCon))
                {
                    oCon.Size = value;
                }
            }
        }

        public virtual __Usual OwnerAlignment
        {
            get
            {
                return nOwnerAlignment;
            }
            set
            {
                nOwnerAlignment = value;
            }
        }

        public virtual Control Control
        {
            get
            {
                return oCon;
            }
        }
        public virtual string ToolTip
        {
            set
            {
                cToolTipText = value;
                if (!Rt.Empty(oCon))
                {
                    oCon.ToolTipText = cToolTipText;
                }
            }
            get
            {
                return cToolTipText;
            }
        }
        public virtual __Usual DefaultEnableVal
        {
            get
            {
                return uDefaultEnableVal;
            }
            set
            {
                uDefaultEnableVal = value;
            }
        }
        public virtual __Usual DefaultVal
        {
            set
            {
                uDefaultVal = value;
            }
        }
        public virtual Point Origin
        {
            get
            {
                return (Point)__Usual.ToObject(oCon.Origin);
            }
            set
            {
                oCon.Origin = value;
            }
        }
        public virtual bool ForceChanged
        {
            set
            {
                lForceChanged = value;
            }
        }
        public virtual DrawerProperties DrawerProperties
        {
            set
            {
                oDrawerProperties = value;
            }
        }
        public virtual DynamicFieldData DynamicFieldData
        {
            get
            {
                return oDynamicFieldData;
            }
        }
        public virtual string GroupNo
        {
            get
            {
                // Walks FieldCache, then GroupElement, then Group, and returns an empty string at
                // the first empty link.
                if (Rt.Empty(__Usual.op_Implicit(oFieldCache)))
                {
                    return string.Empty;
                }
                if (Rt.Empty(__Usual.op_Implicit(oFieldCache.GroupElement)))
                {
                    return string.Empty;
                }
                if (Rt.Empty(__Usual.op_Implicit(oFieldCache.GroupElement.Group)))
                {
                    return string.Empty;
                }
                return oFieldCache.GroupElement.Group.GroupNo;
            }
        }
        public virtual string GroupElementNo
        {
            get
            {
                // Returns an empty string without a field cache; otherwise reads the number
                // through the cache's group element.
                return Rt.Empty(__Usual.op_Implicit(oFieldCache)) ? "" : oFieldCache.GroupElement.GroupElementNo;
            }
        }
        public virtual int ElementHeight
        {
            get
            {
                // Reads Height late-bound from the control's Size; _MarkElement uses it to place
                // the star at the control's bottom edge.
                return (int)Rt.IVarGet(__Usual.ToObject(oCon.Size), "Height");
            }
        }
        public virtual bool Enabled
        {
            get
            {
                return lEnabled;
            }
        }
        public virtual FieldCache FieldCache
        {
            get
            {
                return oFieldCache;
            }
            set
            {
                oFieldCache = value;
            }
        }
        public virtual bool HasChanged
        {
            get
            {
                // Deleting or forcing wins. Otherwise the control value as a string is compared
                // with the snapshot: loaded "12" then typed "13" gives true.
                if (lDeleted || lForceChanged)
                {
                    return true;
                }
                else
                {
                    return !global::Library.Functions.StrEqualsNulls(Rt.AsString(oCon.Value), cOrgValue);
                }
            }
        }
        public virtual int Height
        {
            get
            {
                // An explicitly assigned size wins over nHeight.
                if (!Rt.Empty(oSize))
                {
                    return oSize.Height;
                }
                else
                {
                    return nHeight;
                }
            }
        }
        public virtual string FieldNo
        {
            get
            {
                return Rt.Empty(__Usual.op_Implicit(oFieldCache)) ? "" : oFieldCache.FieldNo;
            }
        }
        public virtual FieldSpec FieldSpec
        {
            set
            {
                oFieldSpec = value;
            }
        }
        public virtual string FlagNo
        {
            get
            {
                // Follows GroupElement, then Group, then Flag once a field cache exists.
                return Rt.Empty(__Usual.op_Implicit(oFieldCache)) ? "" : oFieldCache.GroupElement.Group.Flag.FlagNo;
            }
        }
        public virtual GroupElementCache GroupElementCache
        {
            get
            {
                return oGroupElementCache;
            }
            set
            {
                oGroupElementCache = value;
            }
        }

        #endregion

        #region Methods

        public virtual void Load(DynamicFieldData OFD)
        {
            // The text is set before PostLoad, which clears ValueChanged and snapshots the same
            // value, so loading alone does not count as a change.
            oCon.TextValue = Rt.AsString(OFD.Value);
            PostLoad(OFD);
        }

        public virtual bool Click(Control oCon)
        {
            // Returns false for every control.
            bool lReturn = false;
            return lReturn;
        }

        public virtual bool ContainsControl(Control oCon)
        {
            // The parameter hides the field, so this.oCon is needed to compare against the wrapped
            // control.
            return oCon == this.oCon;
        }

        public virtual void _DoSetReadOnly(params __Usual[] a)
        {
            // The late-bound check limits the assignment to controls whose READONLY property can
            // be assigned.
            if (Rt.IsAssign(oCon, "READONLY"))
            {
                oCon.ReadOnly = lIsReadOnly;
            }
        }

        public virtual void _SaveOrgValue(DynamicFieldData oFD)
        {
            cOrgValue = Rt.AsString(oFD.Value);
        }

        public virtual unsafe void _MarkElement(MarkType nType)
        {
            // A new font is built on every call, but it is used only when the star label is first
            // created.
            Font oFont = new Font(__Usual._NIL, 10, "Microsoft Sans Serif");
            // MaximumAmountFilled only hides the star. External and no-external values switch the
            // background. Every other mark type creates the star if needed and then colours or
            // shows it.
            if (nType == MarkType.MaximumAmountFilled)
            {
                if (!Rt.Empty(oMarkText))
                {
                    oMarkText.Hide();
                }
            }
            else
            {
                if (nType == MarkType.ExternalValue || nType == MarkType.NoExternalValue)
                {
                    if (nType == MarkType.ExternalValue)
                    {
                        // WM_MOUSEMOVE with zero coordinates is sent only when the background
                        // actually went from none to a brush.
                        bool lNoBackground = Rt.Empty(oCon.Background);
                        oCon.Background = new Brush(new Color(4));
                        if (lNoBackground)
                        {
                            Win32.SendMessage(oCon.Handle(), WM_MOUSEMOVE, 0, 0);
                        }
                    }
                    else
                    {
                        // Mirrors the branch above: the message is sent only if a background
                        // existed before it was cleared.
                        bool lBackground = !Rt.Empty(oCon.Background);
                        oCon.Background = __Usual._NIL;
                        if (lBackground)
                        {
                            Win32.SendMessage(oCon.Handle(), WM_MOUSEMOVE, 0, 0);
                        }
                    }
                }
                else
                {
                    if (Rt.Empty(oMarkText))
                    {
                        // Example: control origin (100, 50) and ElementHeight 25 give the 9×20
                        // star at (95, 55), so its bottom lines up with the control's bottom at
                        // 75.
                        Point oPoint = (Point)__Usual.ToObject(oCon.Origin);
                        int nLeft = 5;
                        int nWidth = 9;
                        oMarkText = new FixedText(oCon.Owner, -1, new Point(oPoint.X - nLeft, oPoint.Y + ElementHeight - 20), new Dimension(nWidth, 20));
                        oMarkText.Font = oFont;
                        oMarkText.TextValue = "*";
                        // A null insert-after handle with the no-size and no-move flags moves the
                        // star to the top of the z-order and leaves its position alone.
                        Win32.SetWindowPos(oMarkText.Handle(), null, 0, 0, 0, 0, SWP_NOSIZE_NOMOVE);
                    }
                    if (nType == MarkType.WrongValue)
                    {
                        oMarkText.TextColor = new Color(4);
                        oMarkText.Show();
                    }
                    else if (nType == MarkType.CalculatedValue)
                    {
                        // The star is still created for a calculated value but stays hidden; only
                        // the background changes.
                        SetBackground(new Brush(new Color(255, 238, 159)));
                    }
                    else
                    {
                        oMarkText.TextColor = new Color(1);
                        oMarkText.Show();
                    }
                }
            }
        }
        public virtual int _TextWidth(Window oOwner, string cText)
        {
            // Adds 5 pixels of padding unless the measured width is 0: "Total" measured at 40
            // gives 45, and an empty measure stays 0.
            int nWidth = ((Dimension)__Usual.ToObject(oOwner.SizeText(cText))).Width;
            int nChangedWidth = nWidth == 0 ? 0 : nWidth + 5;
            return nChangedWidth;
        }

        public virtual void Clear(params __Usual[] a)
        {
            // Clears the text, then runs ResetDefaultValues so the snapshot, mark, record and
            // flags match the empty control.
            oCon.TextValue = "";
            ResetDefaultValues();
        }
        public virtual void Delete(params __Usual[] a)
        {
            // lDeleted makes HasChanged true until ResetDefaultValues clears it, even if the
            // control text still matches.
            lDeleted = true;
            if (!Rt.Empty(__Usual.op_Implicit(oDynamicFieldData)))
            {
                oDynamicFieldData.Delete();
            }
        }

        public virtual void Disable(params __Usual[] a)
        {
            // Disabling also clears the value, and the label follows the element's enabled state.
            oCon.Disable();
            oCon.Value = "";
            lEnabled = false;
            if (!Rt.Empty(__Usual.op_Implicit(oLabel)))
            {
                oLabel.Disable();
            }
        }
        public virtual void Draw(Window oOwner, Point oPoint)
        {
            // The base version only prints a message, so a subclass must create oCon here.
            Rt.QOut("GUIElement:Draw() must be overwritten");
        }
        public virtual void Enable(params __Usual[] a)
        {
            oCon.Enable();
            lEnabled = true;
            // The read-only state is applied again after enabling, so the control's flag and tab
            // stop match lIsReadOnly.
            if (lIsReadOnly)
            {
                SetReadOnly(true);
            }
            if (!Rt.Empty(__Usual.op_Implicit(oLabel)))
            {
                oLabel.Enable();
            }
        }

        public virtual void PostLoad(DynamicFieldData oFD)
        {
            oCon.ValueChanged = false;
            oDynamicFieldData = oFD;
            _SaveOrgValue(oFD);
            // A mark type of zero means no mark.
            if (oFD.MarkType > 0)
            {
                _MarkElement(oFD.MarkType);
            }
            if (!Rt.Empty(oFD.ToolTipText))
            {
                // Example: base "Amount" plus record text "Imported" gives
                // "Amount\r\n\r\nImported" on the control, while cToolTipText keeps "Amount".
                string cToolTip = cToolTipText;
                if (!Rt.Empty(cToolTip))
                {
                    cToolTip += "\r\n\r\n";
                }
                cToolTip += oFD.ToolTipText;
                oCon.ToolTipText = cToolTip;
            }
            // Record data can only make the element read-only here, never editable again.
            if (oFD.ReadOnly && !lIsReadOnly)
            {
                SetReadOnly(true);
            }
        }
        public virtual unsafe void PostDraw(params __Usual[] a)
        {
            // The tab stop is removed for every control type here, unlike in SetReadOnly, which
            // skips fixed texts and remove buttons.
            if (lIsReadOnly)
            {
                SetReadOnly(true);
                oCon.SetStyle(WS_TABSTOP, false);
            }
            // The default becomes the snapshot as well, so showing it does not count as a user
            // change.
            if (!Rt.Empty(uDefaultVal))
            {
                cOrgValue = Rt.AsString(uDefaultVal);
                oCon.Value = uDefaultVal;
            }
            void* pHTTOOLTIP = oCon.__ToolTipHandle();
            if (pHTTOOLTIP != null)
            {
                // Set the time a tool tip window is shown
                Win32.SendMessage(pHTTOOLTIP, TTM_SETDELAYTIME, TTDT_AUTOPOP, 10000);
            }
            oCon.OwnerAlignment = nOwnerAlignment;
        }
        public virtual void SaveValueToManager(FieldDataManager oFieldDataManager)
        {
            // Nothing is written when the value is unchanged, the element is read-only, or the
            // element has no field cache.
            if (!HasChanged || IsReadOnly || Rt.Empty(__Usual.op_Implicit(oFieldCache)))
            {
                return;
            }
            if (Rt.Empty(__Usual.op_Implicit(oDynamicFieldData)))
            {
                // The record is created on the first save of a field that had no loaded data.
                oDynamicFieldData = oFieldDataManager.Create(oFieldCache);
            }
            oDynamicFieldData.Value = Value;
            // Snapshots the value again, so a second save without edits writes nothing.
            _SaveOrgValue(oDynamicFieldData);
        }
        public virtual void SaveValueToManagerNotLoaded(FieldDataManager oFieldDataManager)
        {
            // Writes even when nothing changed, and looks up an existing record first; it neither
            // keeps that record nor updates the snapshot.
            if (IsReadOnly || Rt.Empty(__Usual.op_Implicit(oFieldCache)))
            {
                return;
            }
            DynamicFieldData oFD = oFieldDataManager.GetFieldVulcan(oFieldCache);
            if (Rt.Empty(__Usual.op_Implicit(oFD)))
            {
                oFD = oFieldDataManager.Create(oFieldCache);
            }
            oFD.Value = Value;
        }
        public virtual void MoveY(int nPixels)
        {
            // Owner alignment is switched off on the control during the move and restored
            // afterwards when one is set. Example: origin Y 40 and nPixels 15 give 55, and the
            // star moves by the same amount.
            if (nOwnerAlignment != 0)
            {
                oCon.OwnerAlignment = 0;
            }
            Origin = new Point(Origin.X, Origin.Y + nPixels);
            if (!Rt.Empty(oMarkText))
            {
                oMarkText.Origin = new Point(Rt.IVarGet(__Usual.ToObject(oMarkText.Origin), "X"), Rt.IVarGet(__Usual.ToObject(oMarkText.Origin), "Y") + nPixels);
            }
            if (nOwnerAlignment != 0)
            {
                oCon.OwnerAlignment = nOwnerAlignment;
            }
        }

        /// <summary>
        /// The text subclass sets this to true in its constructor.
        /// </summary>
        public virtual bool CanAssignWidth { get; protected set; }

        public virtual void Hide(params __Usual[] a)
        {
            oCon.Hide();
            if (!Rt.Empty(oMarkText))
            {
                oMarkText.Hide();
            }
        }

        public void ClearBackground()
        {
            // Copies the owner window's background, read late-bound, so the control blends with
            // its window again.
            SetBackground((Brush)__Usual.ToObject(Rt.IVarGet(__Usual.ToObject(oCon.Owner), "Background")));
        }

        public virtual void ResetDefaultValues(params __Usual[] a)
        {
            // Returns the element to its unloaded state: no mark, owner background, empty
            // snapshot, no record, not deleted, and the base tooltip.
            lMarked = false;
            if (!Rt.Empty(oMarkText))
            {
                oMarkText.Hide();
            }
            ClearBackground();
            oCon.ValueChanged = false;
            cOrgValue = "";
            oDynamicFieldData = null;
            lDeleted = false;
            oCon.ToolTipText = cToolTipText;
        }

        public virtual void SetAlwaysReadOnly(bool lValue)
        {
            lIsAlwaysReadOnly = lValue;
            // Passing false clears the flag, but SetReadOnly can still end read-only because of
            // the field cache or the record.
            SetReadOnly(lValue);
        }
        public virtual void SetBackground(Brush oBrush)
        {
            oCon.Background = oBrush;
        }

        public virtual void SetDefaultVal(params __Usual[] a)
        {
            // Uses DefaultEnableVal, not the value set through DefaultVal, and does nothing when
            // it is empty.
            if (!Rt.Empty(uDefaultEnableVal))
            {
                oCon.Value = uDefaultEnableVal;
            }
        }

        public virtual void SetFocus(params __Usual[] a)
        {
            oCon.SetFocus();
        }

        public virtual void SetReadOnly(bool lValue)
        {
            // A read-only field cache, the always-read-only flag or a read-only record each forces
            // true. Example: SetReadOnly(false) with a read-only field cache stays read-only.
            if (!Rt.Empty(__Usual.op_Implicit(oFieldCache)))
            {
                if (oFieldCache.ReadOnly)
                {
                    lValue = true;
                }
            }
            if (lIsAlwaysReadOnly)
            {
                lValue = lIsAlwaysReadOnly;
            }
            if (!Rt.Empty(__Usual.op_Implicit(oDynamicFieldData)))
            {
                if (oDynamicFieldData.ReadOnly)
                {
                    lValue = true;
                }
            }
            lIsReadOnlyChanged = lIsReadOnly != lValue;
            lIsReadOnly = lValue;
            // Without a control only the flags are recorded, and lIsReadOnlyChanged stays set.
            if (Rt.Empty(oCon))
            {
            }
            else
            {
                _DoSetReadOnly();
                lIsReadOnlyChanged = false;
                // The tab stop follows the editable state, except for fixed-text controls and
                // remove-button elements.
                if (!Rt.IsInstanceOf(oCon, "FIXEDTEXT") &&
                    !Rt.IsInstanceOf(this, "GUIELEMENTREMOVEBUTTON"))
                {
                    oCon.SetStyle(WS_TABSTOP, !lValue);
                }
            }
        }

        public virtual void Show(params __Usual[] a)
        {
            this.oCon.Show();
            if (!Rt.Empty(this.oMarkText))
            {
                this.oMarkText.Show();
            }
        }
        /// <summary>
        /// Reads and writes the control's Value directly; the text subclass overrides only the
        /// getter.
        /// </summary>
        public virtual __Usual Value
        {
            get
            {
                return oCon.Value;
            }
            set
            {
                oCon.Value = value;
            }
        }
        public virtual int Width
        {
            // The base class ignores widths; GUIElementAbstractText stores them in oSize.
            set
            {
            }
        }
        #endregion
    }

    public class GUIElementAbstractText : GUIElement
    {
        #region Methods

        /// <summary>
        /// Text elements accept widths, matching their Width setter.
        /// </summary>
        public GUIElementAbstractText(params __Usual[] a)
            : base()
        {
            CanAssignWidth = true;
        }

        public override bool HasChanged
        {
            get
            {
                if (lDeleted || lForceChanged)
                {
                    return true;
                }
                else
                {
                    // Compares the control's TextValue instead of its Value with the snapshot.
                    return !global::Library.Functions.StrEqualsNulls(oCon.TextValue, cOrgValue);
                }
            }
        }
        public override __Usual Value
        {
            get
            {
                // For a LATIN1 server the text goes through a Unicode to ISO-8859-1 round trip.
                // Characters outside that set become the encoder's replacement character: "Zoë"
                // stays the same, while "€" turns into "?".
                if (!Rt.Empty(__Usual.op_Implicit(oDynamicFieldData)) &&
                    ((ProjectBase)oDynamicFieldData.Project).Connection.ServerEncoding == "LATIN1")
                {
                    string cText = (string)oCon.TextValue;

                    System.Text.Encoding sourceEncoding, destEncoding;
                    sourceEncoding = System.Text.Encoding.Unicode;
                    destEncoding = System.Text.Encoding.GetEncoding("ISO-8859-1");

                    byte[] sourceBytes = sourceEncoding.GetBytes(cText);
                    byte[] destinationBytes = System.Text.Encoding.Convert(sourceEncoding, destEncoding, sourceBytes);
                    string csharpConvertedString = destEncoding.GetString(destinationBytes);

                    // Both branches trim both ends, so surrounding spaces are never saved.
                    return Rt.AllTrim(csharpConvertedString);
                }
                else
                {
                    return Rt.AllTrim((string)oCon.TextValue);
                }
            }
        }

        public override int Width
        {
            set
            {
                // Keeps the current height, or 0 when no size was set. Example: height 20 and
                // Width = 150 give 150×20.
                oSize = new Dimension(value, Rt.Empty(oSize) ? 0 : oSize.Height);
            }
        }
        #endregion
    }
}
