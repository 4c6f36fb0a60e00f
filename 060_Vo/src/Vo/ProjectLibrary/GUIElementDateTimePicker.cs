using System;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Domain;
using Integration;
using Vo.Library;
using static VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// A date picker with no read-only version; locking only disables it.
    /// </summary>
    public class GUIElementDateTimePicker : GUIElement
    {
        protected Int32 nRollbackDays;
        protected String cFormat;

        public override void _DoSetReadOnly(params __Usual[] anArgs)
        { 
            if (this.lIsReadOnly)
            {
                // Disabled elements are re-enabled only when lEnabled is set.
                this.oCon.Disable();
            }
            else if (this.lEnabled)
            {
                this.oCon.Enable();
            }
        }

        /// <summary>
        /// DBF and Memotype is saved as date strings (DToS) while we show and use DateTime 
        /// when comparing we must get back to date string format
        /// </summary>
        public override void _SaveOrgValue(DynamicFieldData oFD)
        {
            // Stored as a DToS date string so HasChanged can compare strings.
            this.cOrgValue = DToS((__VODate)oFD.Value);
        }

        public override void Clear(params __Usual[] anArgs)
        {
            MyDateTimePicker   oPicker;

            oPicker = (MyDateTimePicker)this.oCon;

            // NOTE: .NET 4.0 http://social.msdn.microsoft.com/Forums/en-US/wpf/thread/c68f6fa6-253a-43ca-aa66-e0b92d272324
            // set to today: bug allways clears undescretely when both today and null. Going from today to null will do it. 
            // Again happens only when both equal dates become equal over and over.
            // Will be fixed in .NET 4.5 according to link
            // Date.Clear is a overrode function in WPF
            oPicker.SelectedDate    = Today();
            // Setting today first and then the empty date forces the picker to really clear; going
            // straight to empty when the value is already equal may not.
            oPicker.SelectedDate    = new __VODate(0);

            this.ResetDefaultValues();
        }

        public override void Disable(params __Usual[] anArgs)
        {
            MyDateTimePicker   oPicker;

            // NOTE: .NET 4.0 http://social.msdn.microsoft.com/Forums/en-US/wpf/thread/c68f6fa6-253a-43ca-aa66-e0b92d272324
            // set to today: bug allways clears undescretely when both today and null. Going from today to null will do it. 
            // Again happens only when both equal dates become equal over and over.
            // Will be fixed in .NET 4.5 according to link
            // Date.Clear is a overrode function in WPF
            oPicker                 = (MyDateTimePicker)this.oCon;
            // The date is cleared before disabling, so a disabled picker never shows a stale date.
            oPicker.SelectedDate    = new __VODate(0);
            this.oCon.Disable();
            this.lEnabled           = false;
        }

        /// <summary>
        /// Compares the stored date string with the date shown, taking into account
        /// whether the picker currently holds a valid date.
        /// </summary>
        public override Boolean HasChanged
        {
            get
            {
                Boolean             lRetVal, ln;
                MyDateTimePicker   oPicker;
                String            cNewValue = "";

                unsafe
                {
                    // The buffer only receives the reply from the message; it is freed before the
                    // getter returns.
                    _WINSYSTEMTIME* pTime = (_WINSYSTEMTIME*)MemAlloc((uint)sizeof(_WINSYSTEMTIME));

                    oPicker    = (MyDateTimePicker)this.oCon;    
                    // Message 4097 with this buffer reports whether the picker holds a valid date;
                    // zero counts as a valid date here.
                    ln         = VulcanVOWin32APILibrary.Functions.SendMessage(this.oCon.Handle(), (uint)4097, (uint)0, (int)pTime) == 0 
                                 ? true : false;
                    cNewValue   = AllTrim(DToS((__VODate)oPicker.SelectedDate));
                    // Changed when a valid date differs from the original, or when the picker
                    // holds no date but the original was not empty.
                    lRetVal     = cOrgValue != cNewValue && ln || 
                                  !ln              && !Empty(this.cOrgValue) || this.lDeleted || this.lForceChanged;
                    MemFree((void*)pTime);
                    
                }
                return lRetVal;
            }
        }
        
        public override void Draw(Window oOwner, Point oPoint)
        {
            MyDateTimePicker   oDate;
            __Usual            uRolledBack = __Usual._NIL;

            oDate   = new MyDateTimePicker
                        (
                            oOwner,
                            -1,
                            new Point(oPoint.X, oPoint.Y - 20),
                            this.oSize,
                            0x40010006      // WS_CHILD | WS_TABSTOP | 0x6
                        );

            // DateTimePicker use its own format
            oDate.Format = cFormat;
            
            // A non-zero rollback moves the initial date back by that many days; 3 turns the 10th
            // into the 7th.
            if (this.nRollbackDays != 0)
            {
                if (!Empty(oDate.SelectedDate))
                {
                    oDate.SelectedDate = oDate.SelectedDate - (__Usual)this.nRollbackDays;
                    uRolledBack = oDate.SelectedDate;
                }
            }

            this.oCon = oDate;

            this.oCon.ToolTipText = this.cToolTipText;
            this.oCon.Show();

            // NOTE: .NET 4.0 http://social.msdn.microsoft.com/Forums/en-US/wpf/thread/c68f6fa6-253a-43ca-aa66-e0b92d272324
            // NOTE: workaround for bug that sets the displayed text to current date when DateTime or string is set to null (1980-01-01) 
            oDate.SelectedDate = new __VODate(0);

            if (!Empty(uRolledBack))
            {
                oDate.SelectedDate = uRolledBack;
            }

            PostDraw();
        }

        public GUIElementDateTimePicker(params __Usual[] anArgs) : base()
        {
            __Usual uToolTipText = __Usual._NIL, uRollbackDays = __Usual._NIL, uFormat = __Usual._NIL, uDimension = __Usual._NIL;

            if (anArgs != null && anArgs.Length > 0)
            {
                uToolTipText = anArgs[0];
                if (anArgs.Length > 1)
                {
                    uRollbackDays = anArgs[1];
                    if (anArgs.Length > 2)
                    {
                        uFormat = anArgs[2];
                        if (anArgs.Length > 3)
                        {
                            uDimension = anArgs[3];
                        }
                    }
                }
            }

            this.cFormat = "";
            Default(ref uRollbackDays, (__Usual)0);

            uToolTipText = Empty(uToolTipText) ? (__Usual)string.Empty : uToolTipText;

            // Because this control do not have any readonly version we must inhered from GUIElement directly
            this.CanAssignWidth = true;

            // Not any supplied date format use the current thread's culture specified date format 
            if (Empty(uFormat))
            {
                System.Globalization.DateTimeFormatInfo siCur = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat;
                // With no format given, the current thread culture's short date pattern is used,
                // e.g. "dd.MM.yyyy".
                uFormat = siCur.ShortDatePattern;
            }

            if (Empty(uDimension))
            {
                uDimension = (__Usual)new Dimension(new __Usual[] { 140, 20 });
            }

            this.cToolTipText   = (String)uToolTipText;
            this.nRollbackDays  = (Int32)uRollbackDays;
            this.cFormat        = (String)uFormat;
            this.oSize          = (Dimension)__Usual.ToObject(uDimension);
        }

        public override void Load(DynamicFieldData oFD)
        {
            MyDateTimePicker c = (MyDateTimePicker)this.oCon;
            c.SelectedDate = oFD.Value;
            PostLoad(oFD);
        }

        public override Vulcan.__Usual Value
        {
	        get 
	        {
                MyDateTimePicker c = (MyDateTimePicker)this.oCon;
                return c.SelectedDate; 
            }
	        // The setter goes through the base class and does not touch the picker directly.
	        set { base.Value = value; }
        }

        public override int Width
        {
            set { this.oSize = new Dimension((__Usual)value, (__Usual)oSize.Height); }
        }
    }
}
