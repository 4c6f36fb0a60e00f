/*
 * Toolbar button size modes; Unset is first, so it is the default value 0.
 */
namespace Desktop.Common.Toolbar.GaltenixToolbar
{
    public enum ButtonSize
    {
        Unset,
        IconsOnly
    }
}
