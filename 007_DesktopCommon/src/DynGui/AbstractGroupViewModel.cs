using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.DynGui.GuiElements;
using Infrastructure.DynGUI;

namespace Desktop.Common.DynGui
{
    /// <summary>
    /// A drawn group of elements; hiding it collapses its frame (or its panel when unframed).
    /// </summary>
    public abstract class AbstractGroupViewModel
    {
        private FrameworkElement container;

        protected AbstractGroupViewModel(IElementsGroup definition)
        {
            Definition = definition;
            Elements = new List<AbstractElementViewModel>();
        }

        public IElementsGroup Definition { get; }

        public List<AbstractElementViewModel> Elements { get; }

        public List<GuiElement> GuiElements => Elements.SelectMany(e => e.GuiElements).ToList();

        public List<GuiElement> DataElements => Elements.SelectMany(e => e.DataElements).ToList();

        public void Draw(Panel panel)
        {
            container = panel.Parent as GroupBox ?? (FrameworkElement)panel;
            DrawContent(panel);
        }

        public void HideGroup()
        {
            if (container != null)
                container.Visibility = Visibility.Collapsed;
        }

        public void ShowGroup()
        {
            if (container != null)
                container.Visibility = Visibility.Visible;
        }

        protected abstract void DrawContent(Panel panel);
    }
}
