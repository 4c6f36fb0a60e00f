/*
 * Abstract base for multiline text elements, always resizable and 140 wide by default. A subclass
 * calls SetCommonProperties after assigning Control, which applies the style and sizes the control
 * from the field definition.
 */
using System;
using System.Windows;
using Domain.DynGui;
using Infrastructure.DynGUI;

namespace Desktop.Common.DynGui.GuiElements
{
    /// <summary>
    /// Base class for WPF multiline text boxes.
    /// </summary>
    public abstract class GuiElementMultiLine : GuiElement
    {
        protected GuiElementMultiLine(IFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
        }

        public override bool IsResizable
        {
            get { return true; }
        }

        protected override double DefaultWidth
        {
            get { return 140; }
        }

        protected void SetCommonProperties(IFieldDefinition field)
        {
            Control.SetResourceReference(FrameworkElement.StyleProperty, "MultilineField");
            if(field.GuiNumber == 1)
            {
                // Auto size
                Control.Height = Double.NaN;
            }else
            {
                // Height counts lines of 25 units each, e.g. Height 4 gives 100; a Width of 0 or
                // less becomes NaN for automatic width.
                Control.Height = field.Height * 25;
                Control.Width = field.Width > 0 ? field.Width : double.NaN;
            }
        }
    }
}
