/*
 * A filter value exposing its Value as a string through Text; setting Text stores that string as
 * the raw Value.
 */
using Infrastructure;

namespace Domain.Services.FilterConditions
{
    public class TextFilterValue : FilterValue, ITextFilterValue
    {
        public TextFilterValue(string id, string label) : base(id, label)
        {
        }

        public string Text
        {
            get { return Utils.ConvertTo<string>(this.Value); }
            set { this.Value = value; }
        }
    }
}
