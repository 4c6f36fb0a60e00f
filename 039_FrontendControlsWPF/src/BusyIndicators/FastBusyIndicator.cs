using System.Windows.Controls;
using Frontend.WPF.View;

namespace Frontend.Controls.WPF.BusyIndicators
{
    /// <summary>
    /// A light busy indicator for places shown many times at once (the placeholder child of a tree row not
    /// yet expanded): the loading text only, without BusyIndicator's animated view.
    /// </summary>
    public class FastBusyIndicator : TextBlock, IView
    {
        public FastBusyIndicator()
        {
            Text = Languages.Language.GetLang("LANG_LOADING");
        }
    }
}
