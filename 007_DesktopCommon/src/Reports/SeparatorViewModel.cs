/*
 * Marks a separator in a report menu: IsSeparator is true and every other property stays null.
 */
using System.Collections.Generic;

namespace Desktop.Common.Reports
{
    public class SeparatorViewModel
    {
        public SeparatorViewModel()
        {
            Header = null;
            Icon = null;
            SubViewModels = null;
        }

        public string Header { get; }
        public bool IsSeparator => true;

        public System.Windows.Media.ImageSource Icon { get; }
        public IEnumerable<object> SubViewModels { get; }
    }
}
