/*
 * Adapts the date-time picker so that string dates are not passed on and the display format
 * survives date changes. It also reads and writes the date and time together as one text.
 * ISODateTimeText joins the picker's date, written as yyyy-mm-dd, with SelectedTime, and its
 * setter splits the same layout back into a date and a time.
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

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class MyDateTimePicker : DateTimePicker
    {
        public MyDateTimePicker(params Vulcan.__Usual[] args) : base(args) { }

        // Properties
        public override __Usual SelectedDate
        {
            get
            {
                return base.SelectedDate;
            }

            set
            {
                // Format is saved first and put back if setting the date changed it.
                string cFormat = (string)Format;
                // A string is not parsed; the picker gets the date built from 0 instead.
                if (Functions.IsString(value))
                {
                    base.SelectedDate = (__Usual)new __VODate(0L);
                }
                else
                {
                    base.SelectedDate = value;
                }
                if ((__Usual)cFormat != Format)
                {
                    Format = (__Usual)cFormat;
                }
            }
        }

        public override __Usual Value
        {
            set
            {
                base.Value = value;
            }

            get
            {
                return this.SelectedDate;
            }
        }

        public override string ISODateTimeText
        {
            get
            {
                string retVal = "";
                string cDate = Functions.DToS((__VODate)this.SelectedDate);
                // An empty date gives empty text. Otherwise the yyyymmdd text from DToS becomes
                // yyyy-mm-dd, followed by a space and the time.
                if (Functions.Empty((__Usual)cDate))
                {
                    retVal = "";
                }
                else
                {
                    retVal = (string)((__Usual)(Functions.SubStr(cDate, 1, 4) + "-" + Functions.SubStr(cDate, 5, 2) + "-" + Functions.SubStr(cDate, 7, 2) + " ") + this.SelectedTime);
                }
                return retVal;
            }

            set
            {
                // Characters 1-10 are the date and characters 12-19 are the time, with character
                // 11 as the separator; this is the layout the getter writes.
                __Usual cDateText = (__Usual)Functions.SubStr(value, 1, 10);
                __VODate dDate = Functions.CToDAnsi((string)cDateText);
                string nT = Functions.SubStr(value, 12, 8);
                string cFormat = (string)Format;
                this.SetDateTime(dDate, nT);
                this.SelectedTime = (__Usual)nT;
                Format = (__Usual)cFormat;
            }
        }
    }
}
