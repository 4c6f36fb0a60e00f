/*
 * Supplies footer information as string key-value pairs.
 */
using System.Collections.Generic;

namespace Frontend.Controls.WPF.Footer
{
    public interface IParametricItemListFooterProvider
    {
        Dictionary<string, string> GetFooterInfo();
    }
}
