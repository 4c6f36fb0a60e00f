/*
 * Turns one element definition into WPF controls and lays them out in a DockPanel. Draw maps each
 * field's type to a GuiElement, adds an optional label before or after it, records a
 * FieldViewModel per field, and adds a CustomGuiElement for custom property elements. It then
 * docks the elements so the last resizable one fills the space left between left-docked and
 * right-docked neighbours. MultiEditChanged acts on the elements from the most recent Draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.DynGui.GuiElements.Popups;
using Desktop.Common.Property.Model;
using Infrastructure;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;

namespace Desktop.Common.DynGui
{
    public class ElementViewModel : AbstractElementViewModel
    {
        /// <summary>
        /// Field definitions in display order, taken from the definition at construction.
        /// </summary>
        private readonly IList<IFieldDefinition> fields;
        /// <summary>
        /// Replaced on every Draw, so MultiEditChanged called before any Draw affects nothing.
        /// </summary>
        private List<GuiElement> renderedElements = new List<GuiElement>();

        public ElementViewModel(IElementDefinition definition) : base(definition)
        {
            this.Definition = definition;

            this.fields = definition.Fields;
        }

        /// <summary>
        /// Only true has an effect: every rendered element, labels included, gets
        /// SetForceNullValue. False leaves the elements as they are.
        /// </summary>
        public void MultiEditChanged(bool state)
        {
            if (state)
            {
                this.renderedElements.ForEach(x => x.SetForceNullValue());
            }
        }

        /// <summary>
        /// Builds the elements first and adds them to the panel only after all are known, because
        /// the docking split depends on which element is the last resizable one.
        /// </summary>
        public override void Draw(DockPanel panel)
        {
            this.renderedElements = new List<GuiElement>();
            foreach (var field in this.fields)
            {
                GuiElement dataElement;
                switch (field.Type)
                {
                    case FieldDataType.Scriptelement:
                        dataElement = new GuiElementFixedText(field);
                        break;

                    case FieldDataType.Logicelement:
                        dataElement = new GuiElementLogic(field);
                        break;

                    case FieldDataType.Numericalelement:
                        dataElement = new GuiElementNumeric(field);
                        break;
                        
                    // Same element as Multilineelement, but with a light yellow background and a
                    // yellow pop-out.
                    case FieldDataType.ScrollableMultiline:
                        dataElement = new GuiElementSimpleMultiLine(field);
                        dataElement.Background = Brushes.LightYellow;
                        ((GuiElementSimpleMultiLine) dataElement).SetupPopOutMode(PopUpBackgroundColor.Yellow);
                        break;

                    case FieldDataType.Multilineelement:
                        dataElement = new GuiElementSimpleMultiLine(field);
                        ((GuiElementSimpleMultiLine)dataElement).SetupPopOutMode(PopUpBackgroundColor.Default);

                        break;
                    case FieldDataType.MultilineRichTextelement:
                        dataElement = new GuiElementMultiLineTelerikRichText(field);
                            ((GuiElementMultiLineTelerikRichText)dataElement).SetupPopOutMode();

                        break;

                    case FieldDataType.Tableelement:
                        // A GuiNumber above 3 gives a combobox. 3 or below gives radio buttons.
                        // A property pane's combo box is always one (its radio buttons are a
                        // field type of their own).
                        if (field.GuiNumber > 3 || field is PropertyField)
                        {
                            // The cast needs the field to implement IComboBoxFieldDefinition, or
                            // it throws InvalidCastException.
                            dataElement = new GuiElementCombobox((IComboBoxFieldDefinition)field);
                        }
                        else
                        {
                            dataElement = new GuiElementRadioButtons(field);
                        }
                        break;

                    case FieldDataType.DateSingleValue:
                        dataElement = new GuiElementDate(field);
                        break;
                    // Both types give a button, and the field must implement
                    // IButtonFieldDefinition.
                    case FieldDataType.LatestOpenedBrowserLink:
                    case FieldDataType.Buttonpush:
                        dataElement = new GuiElementButton((IButtonFieldDefinition) field);
                        break;

                    case FieldDataType.Colorelement:
                        dataElement = new GuiElementColor(field);
                        break;
                    // Any type not listed above falls back to a plain text element.
                    default:
                        dataElement = new GuiElementText(field);
                        break;
                }

                if (field.ReadOnly)
                {
                    dataElement.IsReadOnly = true;
                }

                // One FieldViewModel is added to Fields for every field, whether or not it has a
                // label.
                var fieldViewModel = new FieldViewModel();
                Fields.Add(fieldViewModel);

                // LabelShow 1 puts the label before the data element and 2 puts it after; any
                // other value or an empty label gives none.
                if (field.LabelShow == 1 && !string.IsNullOrEmpty(field.Label))
                {
                    var labelElement = new GuiElementLabel(field);
                    this.renderedElements.Add(labelElement);
                    fieldViewModel.LableElements.Add(labelElement);
                }

                this.renderedElements.Add(dataElement);
                fieldViewModel.DataElement = dataElement;

                if (field.LabelShow == 2 && !string.IsNullOrEmpty(field.Label))
                {
                    var labelElement = new GuiElementLabel(field);
                    this.renderedElements.Add(labelElement);
                    fieldViewModel.LableElements.Add(labelElement);
                }
            }

            // handle group of elements if situated in an element
            if (this.Definition is CustomPropertyElement customPropertyElement)
            {
                // Goes last in order, after all field elements.
                var groupElement = new CustomGuiElement(customPropertyElement);
                this.renderedElements.Add(groupElement);
            }

            // Example: elements [A, B (resizable), C, D]. dockLast is B, left is [A], right is [D,
            // C], B fills the rest. D docks right first, so the row reads A B C D.
            var dockLast = this.renderedElements.FindLast(e => e.IsResizable);

            // When there is no resizable element, dockLast is null and every element falls here.
            var leftDockedElements = this.renderedElements.TakeWhile(i => !Equals(i, dockLast));
            // Reversed because each right-docked child sits to the left of the one docked before
            // it.
            var rightDockedElements = this.renderedElements.SkipWhile(i => leftDockedElements.Contains(i) || Equals(i, dockLast)).Reverse();

            foreach (var leftDockedElement in leftDockedElements)
            {
                DockPanel.SetDock(leftDockedElement.VisualElement, Dock.Left);
                panel.Children.Add(leftDockedElement.VisualElement);
            }

            foreach (var rightDockedElement in rightDockedElements)
            {
                DockPanel.SetDock(rightDockedElement.VisualElement, Dock.Right);
                panel.Children.Add(rightDockedElement.VisualElement);
            }

            // if the last element is resizable it should just fill the last space
            if (dockLast != null)
            {
                // NaN resets the width to automatic, so the filling child takes all of the
                // remaining space.
                dockLast.Control.Width = double.NaN;
                panel.Children.Add(dockLast.VisualElement);
            }
            else
            {
                // With nothing resizable, the last left-docked element keeps its own width instead
                // of stretching.
                panel.LastChildFill = false;
            }
        }
    }
}
