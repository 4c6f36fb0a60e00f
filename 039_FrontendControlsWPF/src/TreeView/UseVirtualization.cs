namespace Frontend.Controls.WPF.TreeView
{
    /// <summary>
    /// Yes is 0, so an unset value means virtualization is used.
    /// </summary>
    public enum UseVirtualization { Yes, No,
        // 010's room function/group trees and its external data source tree ask for virtualization
        // under these names; the widget only tells using it from not.
        True = Yes,
        IfPossible = Yes,
        EnabledWithItemContainer = Yes }
}
