/*
 * Holds one view filter chosen for a report, either as an IViewFilter object or as stored text,
 * under a fixed key and command id. The label and the report option are the same string.
 */
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Reports.ButtonValues
{
    public class RoomDataViewFilterButtonValue : ButtonValue
    {
        public IViewFilter RoomDataViewFilter { get; private set; }

        public string RoomDataViewFilterAsString { get; private set; }

        public override string Key => "rds-dyn-filter-type";

        /// <summary>
        /// Text wins; otherwise the filter's Name is used, so the report receives a name rather
        /// than an id.
        /// </summary>
        public override string Label
        {
            get
            {
                if (!RoomDataViewFilterAsString.IsNullOrEmpty()) return RoomDataViewFilterAsString;

                if (RoomDataViewFilter != null) return RoomDataViewFilter.Name;

                return string.Empty;
            }
        }

        public override string ReportOptionValue => Label;

        public override bool IsEmpty => RoomDataViewFilterAsString.IsNullOrEmpty() && RoomDataViewFilter == null;

        private RoomDataViewFilterButtonValue(
            IViewFilter roomDataViewFilter,
            string roomDataViewFilterAsString)
            : base("ChooseRfpView")
        {
            RoomDataViewFilter = roomDataViewFilter;
            RoomDataViewFilterAsString = roomDataViewFilterAsString;
        }

        public static RoomDataViewFilterButtonValue FromDialogSelection(IViewFilter roomDataViewFilter)
        {
            return new RoomDataViewFilterButtonValue(roomDataViewFilter, null);
        }

        public static RoomDataViewFilterButtonValue FromStringValue(string roomDataViewFilterAsString)
        {
            return new RoomDataViewFilterButtonValue(null, roomDataViewFilterAsString);
        }
        /// <summary>
        /// Drops the filter object so the text becomes both the label and the option.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            this.RoomDataViewFilter = null;
            this.RoomDataViewFilterAsString = textValue;
        }
    }
}
