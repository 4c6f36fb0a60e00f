/*
 * One row of cells as strings. It keeps the values as read (OriginalValues) next to the current
 * ones, so persisters can find the stored row after edits, and carries a state flag.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Settings.Model
{
    public class SettingsRow
    {
        public SettingsRow(IEnumerable<string> values, SettingsRowState state = SettingsRowState.Default)
        {
            // The two lists are built separately, so editing Values leaves OriginalValues as it
            // was. Both turn ".F."/".T." into "false"/"true".
            this.Values = Normalize(values.ToList());
            this.OriginalValues = Normalize(values.ToList());
            this.State = state;
        }

        public IList<string> Values { get; private set; }

        public IList<string> OriginalValues { get; private set; }

        public SettingsRowState State { get; private set; }

        public void MarkAsDeleted()
        {
            this.State = SettingsRowState.Deleted;
        }

        public void MarkAsNew()
        {
            this.State = SettingsRowState.New;
        }

        public void Edit(IEnumerable<string> newValues)
        {
            // New values are stored as given, without that normalization.
            this.Values = newValues.ToList();
            // A New row keeps its state; any other state, Deleted included, becomes Edited.
            if (this.State != SettingsRowState.New)
            {
                this.State = SettingsRowState.Edited;
            }
        }

        private List<string> Normalize(IEnumerable<string> values)
        {
            return
                values.Select(x => x == ".F." ? "false"
                                 : x == ".T." ? "true"
                                    : x).ToList();
        }
    }
}
