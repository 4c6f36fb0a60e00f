/*
 * Groups one dynamic field's definition with the GUI elements that show it: one data element,
 * optional label elements and the text blocks used for marks. Both lists start empty in the
 * constructor and can only be replaced from inside the class.
 */
namespace Desktop.Common.DynGui
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;

    using Desktop.Common.DynGui.GuiElements;

    using Domain.DynGui;

    using Infrastructure.DynGUI;

    public class FieldViewModel
    {
        public FieldViewModel()
        {
            this.LableElements = new List<GuiElement>();
            this.MarkElements = new List<TextBlock>();
        }

        public IFieldDefinition Definition { get; internal set; }

        public List<GuiElement> GuiElements
        {
            get
            {
                // Builds a new list on each call, with the data element first and the labels after
                // it.
                var ret = new List<GuiElement> { this.DataElement };
                if (this.LableElements.Any())
                {
                    ret.AddRange(this.LableElements);
                }
                return ret;
            }
        }

        public GuiElement DataElement { get; set; }

        public List<GuiElement> LableElements { get; private set; }

        public List<TextBlock> MarkElements { get; private set; }
    }
}
