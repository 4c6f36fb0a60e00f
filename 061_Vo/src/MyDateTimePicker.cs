/*
 * Extends the date-time picker in three ways. A string assigned as the selected date clears the
 * date. The Format in effect is restored after date changes. The date and time can also be read
 * and written as text of the form yyyy-mm-dd hh:mm:ss.
 */
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

public class MyDateTimePicker : DateTimePicker
{
	public MyDateTimePicker(params __Usual[] args) : base(args) { }

    public override __Usual SelectedDate
    {
        get
        {
            __Usual result = default(__Usual);
            result = base.SelectedDate;
            return result;

        }
        set
        {
            // The Format is captured first and put back if setting the base date changed it.
            string cForm = (string)this.Format;
            // Any string, empty or not, sets the null date.
            if (Functions.IsString(value))
            {
                // reset to Null_Date if string is empty
                base.SelectedDate = (__Usual)new __VODate(0);
            }
            else
            {
                base.SelectedDate = value;
            }
            if (cForm != this.Format)
                this.Format = cForm;
            return;

        }
    }

    public override string ISODateTimeText
    {
        get
        {
            string result = null;

            __VODate dDate;
            string cISODate = "";

            dDate = (__VODate)this.SelectedDate;
            cISODate = Functions.DToS(dDate);
            // An empty date gives empty text rather than a partial string.
            if (Functions.Empty(cISODate))
            {
                result = "";
            }
            else
            {
                // Splits the eight-digit yyyymmdd from DToS into yyyy-mm-dd, then appends a space
                // and the SelectedTime text.
                result = (string)((__Usual)(Functions.SubStr(cISODate, 1, 4) + "-" + Functions.SubStr(cISODate, 5, 2) + "-" + Functions.SubStr(cISODate, 7, 2) + " ") + this.SelectedTime);
            }
            return result;

        }

        set
        {
			// Characters 1-10 are parsed as an ANSI date and characters 12-19 are taken as the
			// time. Character 11 is skipped as the separator.
			__VODate dDate = Functions.CToDAnsi(Functions.SubStr(value, 1, 10));

			string cTime = Functions.SubStr(value, 12, 8);

			string cForm = (string)this.Format;
            this.SetDateTime(dDate, cTime);
            this.SelectedTime = cTime;
            this.Format = cForm;
        }
    }

    /// <summary>
    /// Reads go through SelectedDate, so the string-clearing rule and Format handling apply. Writes
    /// go straight to the base Value.
    /// </summary>
    public override __Usual Value
    {
        get
        {
            __Usual result = default(__Usual);
            result = this.SelectedDate;
            return result;

        }

        set
        {
            base.Value = value;

            return;

        }
    }

}
