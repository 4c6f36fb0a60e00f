using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.DynGui.GuiElements;
using Infrastructure.DynGUI;

namespace Desktop.Common.DynGui
{
    /// <summary>
    /// A drawn element (one row of fields); hiding it collapses its row (label and fields).
    /// </summary>
    public abstract class AbstractElementViewModel
    {
        protected AbstractElementViewModel(IElementDefinition definition)
        {
            Definition = definition;
            Fields = new List<FieldViewModel>();
            RowElements = new List<FrameworkElement>();
        }

        public IElementDefinition Definition { get; protected set; }

        public List<FieldViewModel> Fields { get; }

        /// <summary>
        /// What the group placed for this element in its row: the label and the fields' panel.
        /// </summary>
        public List<FrameworkElement> RowElements { get; }

        public List<GuiElement> GuiElements => Fields.SelectMany(f => f.GuiElements).Where(e => e != null).ToList();

        public List<GuiElement> DataElements => Fields.Select(f => f.DataElement).Where(e => e != null).ToList();

        public abstract void Draw(DockPanel panel);

        public void HideElement()
        {
            RowElements.ForEach(e => e.Visibility = Visibility.Collapsed);
        }

        public void ShowElement()
        {
            RowElements.ForEach(e => e.Visibility = Visibility.Visible);
        }
    }
}
