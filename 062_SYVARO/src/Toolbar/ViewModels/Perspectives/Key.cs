/*
 * Wraps a perspective's preference key, built from its title with the "perspective-{0}" template.
 */
using Infrastructure.Extensions;

namespace SYVARO.Toolbar.ViewModels.Perspectives
{
    public class Key
    {
        public Key(string title)
        {
            Value = "perspective-{0}".FormatWith(title);
        }

        public string Value { get; }
    }
}
