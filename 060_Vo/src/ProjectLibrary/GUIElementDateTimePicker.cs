/*
 * Edits a date with a date-picker control. The constructor stores the tooltip, a rollback day
 * count, a display format and a size, filling in defaults for any missing argument. Draw creates
 * the picker, applies the format and, when the picker already has a date, moves it back by the
 * rollback days. _SaveOrgValue stores the loaded date as a DToS string, and HasChanged compares
 * the picker's current date with that string.
 */
using System;
using Vulcan;
using Vulcan.VO;

namespace ProjectLibrary
{
    public class GUIElementDateTimePicker : GUIElement
    {
        protected Int32 nRollbackDays;
        protected String cFormat;

        //
        // Overloads
        //

        [Vulcan.Internal.ClipperCallingConvention]
        public override void _DoSetReadOnly(params Vulcan.__Usual[] a)
        {
            if (this.lIsReadOnly)
            {
                // Read-only is shown by disabling the picker; it is enabled again only if the
                // element itself is enabled.
                this.oCon.Disable();
            }
            else if (this.lEnabled)
            {
                this.oCon.Enable();
            }
        }

        public override void _SaveOrgValue(Torvoza.Galtenix.Classes.DynamicFieldData oFD)
        {
            // The original value is kept in DToS form because HasChanged compares DToS strings.
            this.cOrgValue = VulcanRTFuncs.Functions.DToS((__VODate)oFD.Value);
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public override void Clear(params Vulcan.__Usual[] a)
        {
            MyDateTimePicker oDate = (MyDateTimePicker)this.oCon;
            // The picker is set to today and then to the zero date, and the element's defaults are
            // reset after that.
            oDate.SelectedDate = VulcanRTFuncs.Functions.Today();
            oDate.SelectedDate = new __VODate(0);
            this.ResetDefaultValues();
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public override void Disable(params Vulcan.__Usual[] a)
        {
            MyDateTimePicker oDate = (MyDateTimePicker)this.oCon;
            // The date is cleared before disabling. lEnabled is set false so that _DoSetReadOnly
            // will not enable the picker again.
            oDate.SelectedDate = new __VODate(0);
            this.oCon.Disable();
            this.lEnabled = false;
        }

        public override void Load(Torvoza.Galtenix.Classes.DynamicFieldData oFD)
        {
            MyDateTimePicker oDate = (MyDateTimePicker)this.oCon;
            oDate.SelectedDate = oFD.Value;
            this.PostLoad(oFD);
        }

        public override int Width
        {
            set 
            {
                this.oSize = new Dimension(value, this.oSize.Height);
            }
        }


        public override void Draw(Vulcan.VO.Window oOwner, Vulcan.VO.Point oPoint)
        {
            __Usual uRolledBack = __Usual._NIL;
            // The picker's top is 20 above oPoint.Y whatever oSize.Height is.
            MyDateTimePicker oDate = new MyDateTimePicker(oOwner, -1, new Point(oPoint.X, oPoint.Y - 20), this.oSize, (uint)WS.WS_CHILD | (uint)WS.WS_TABSTOP | 0x6u);

            oDate.Format = cFormat;

            // Rollback applies only when the picker already has a date. With nRollbackDays = 7 and
            // an initial date of the 10th, uRolledBack becomes the 3rd; otherwise uRolledBack
            // stays NIL.
            if (nRollbackDays != 0)
            {
                if (!VulcanRTFuncs.Functions.Empty(oDate.SelectedDate))
                {
                    // Subtracts nRollbackDays from the initial date; it is set again after the
                    // clearing below.
                    oDate.SelectedDate = oDate.SelectedDate - nRollbackDays;
                    uRolledBack = oDate.SelectedDate;
                }
            }

            this.oCon = oDate;
            this.oCon.ToolTipText = this.cToolTipText;

            this.oCon.Show();
            // After Show the picker is set to the zero date. The rolled-back date, if there is
            // one, is then put back, so otherwise the picker starts with the zero date.
            oDate.SelectedDate = new __VODate(0);
            if (!VulcanRTFuncs.Functions.Empty(uRolledBack))
            {
                oDate.SelectedDate = uRolledBack;
            }

            PostDraw();
        }

        public override unsafe Boolean HasChanged
        {
            get 
            {
                Vulcan.VO._WINSYSTEMTIME* stSelTime;
                MyDateTimePicker oDate;
                Boolean lNoDate;
                String cDate = "";

                stSelTime = (Vulcan.VO._WINSYSTEMTIME*)VulcanRTFuncs.Functions.MemAlloc((uint)sizeof(Vulcan.VO._WINSYSTEMTIME));
                oDate = ((MyDateTimePicker)this.oCon);

                // The message is sent to the picker's window with the allocated buffer; lNoDate is
                // true when the call returns zero.
                lNoDate = (VulcanVOWin32APILibrary.Functions.SendMessage(this.oCon.Handle(), 0x1001, 0, (int)(System.IntPtr)stSelTime) == 0);

                cDate = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.DToS((__VODate)oDate.SelectedDate));
                // The element counts as changed in three cases: the flag is set and the trimmed
                // DToS string differs from cOrgValue; the flag is clear and cOrgValue is not
                // empty; or the element is deleted or forced.
                Boolean lDateChanged = (cOrgValue != cDate && lNoDate) || (!lNoDate && !VulcanRTFuncs.Functions.Empty(cOrgValue)) || (lDeleted || lForceChanged);
                // The buffer from MemAlloc is released before the result is returned.
                VulcanRTFuncs.Functions.MemFree(stSelTime);
                return lDateChanged;
            }
        }

        //
        // Self
        //

        [Vulcan.Internal.ClipperCallingConvention("cToolTipText", "nRollbackDays", "cFormat", "oDim")]
        public GUIElementDateTimePicker(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual cToolTipText;
            Vulcan.__Usual nRollbackDays;
            Vulcan.__Usual cFormat;
            Vulcan.__Usual oDim;
            if ((a != null) && (a.Length > 0))
            {
                cToolTipText = a[0];

                if (a.Length > 1)
                {
                    nRollbackDays = a[1];

                    if (a.Length > 2)
                    {
                        cFormat = a[2];

                        if (a.Length > 3)
                        {
                            oDim = a[3];
                        }
                        else
                        {
                            oDim = default(Vulcan.__Usual);
                        }
                    }
                    else
                    {
                        cFormat = default(Vulcan.__Usual);
                        oDim = default(Vulcan.__Usual);
                    }
                }
                else
                {
                    nRollbackDays = default(Vulcan.__Usual);
                    cFormat = default(Vulcan.__Usual);
                    oDim = default(Vulcan.__Usual);
                }
            }
            else
            {
                cToolTipText = default(Vulcan.__Usual);
                nRollbackDays = default(Vulcan.__Usual);
                cFormat = default(Vulcan.__Usual);
                oDim = default(Vulcan.__Usual);
            }
            // The constructor arguments are positional, and any argument not passed is NIL, so
            // each one is given a default below.
            this.cFormat = "";
            VulcanRTFuncs.Functions.Default(ref nRollbackDays, 0);
            VulcanRTFuncs.Functions.Default(ref cToolTipText, "");

            this.CanAssignWidth = true;

            if (VulcanRTFuncs.Functions.Empty(cFormat))
            {
                // Without a format, the current thread culture's short date pattern is used, for
                // example M/d/yyyy under en-US.
                var dt = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat;
                cFormat = (String)dt.ShortDatePattern;
            }
                        
            if (VulcanRTFuncs.Functions.Empty(oDim))
            {
                oDim = new Vulcan.VO.Dimension(140, 20);
            }

            this.cToolTipText = (String)cToolTipText;
            this.nRollbackDays = (int)nRollbackDays;
            this.cFormat = (String)cFormat;
            this.oSize = (Vulcan.VO.Dimension)Vulcan.__Usual.ToObject(oDim);
            return;
        }

        public override Vulcan.__Usual Value
        {
            get
            {
                MyDateTimePicker oDate = (MyDateTimePicker)this.oCon;
                // The value read is the picker's selected date, not the value kept by the base
                // class; the setter still goes to the base class.
                return oDate.SelectedDate;
            }
            set
            {
                base.Value = value;
            }
        }
    }
}
