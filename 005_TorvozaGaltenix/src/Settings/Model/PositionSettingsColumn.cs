/*
 * Marks a column that orders rows: SettingsTable sorts by such columns when no explicit order is
 * given. A null KeyColumns becomes an empty list.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Settings.Model
{
    public class PositionSettingsColumn : SettingsColumnDecorator
    {
        public PositionSettingsColumn(ISettingsColumn settingsColunm, IEnumerable<string> keyColumns)
            : base(settingsColunm)
        {
            this.KeyColumns = keyColumns ?? new List<string>();
        }

        public IEnumerable<string> KeyColumns { get; private set; }
    }
}
