using System.Windows.Controls;

namespace Frontend.Controls.WPF
{
    /// <summary>
    /// The dialogs' action button (content and command, styled by the caller).
    /// </summary>
    public class SplitButton : Button
    {
    }
}
