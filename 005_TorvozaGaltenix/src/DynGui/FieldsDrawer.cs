/*
 * Turns a group's fields into GUI elements and lays them out in one DockPanel row. The constructor
 * snapshots the group's fields as FieldCache items. Draw maps each field's Type code to a
 * GuiElement subclass, adds optional label elements before or after it, and records one
 * FieldDrawerResult per field. A second pass docks everything up to the last resizable element to
 * the left and the rest to the right. That resizable element is added last so it fills the gap.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.DynGui.GuiElements;

namespace Torvoza.Galtenix.DynGui
{
    /// <summary>
    ///     Zeichnet Felder bzw. deren GUI-Elemente auf ein Panel 
    /// </summary>
    public class FieldsDrawer : AbstractDynamicFieldsDrawer
    {
        /// <summary>
        /// Fields in the cache's array order, which is also the left-to-right drawing order; filled
        /// once in the constructor.
        /// </summary>
        private readonly List<FieldCache> fields;

        #region Construction
        public FieldsDrawer(GroupElementCache cache)
            : base(cache)
        {
            Cache = cache;
            // Every array entry must be a FieldCache, or the constructor throws
            // InvalidCastException while building the list.
            fields = cache.FieldsAsArray.Cast<FieldCache>().ToList();
        }
        #endregion

        #region Scope: Protected Methods
        /// <summary>
        ///     Die Felder bzw. deren GUI-Elemente auf einem DockPanel zeichnen
        /// </summary>
        /// <param name="panel">Das Panel, auf das gezeichnet werden soll</param>
        /// <returns>-</returns>
        internal override IList<FieldDrawerResult> Draw(DockPanel panel)
        {
            List<GuiElement> guiElements = new List<GuiElement>();
            List<FieldDrawerResult> fieldDrawerResults = new List<FieldDrawerResult>();

            foreach (FieldCache fieldCache in fields)
            {
                GuiElement  dataElement;

                // Unmatched codes, including null, fall to a plain text element. "X" draws no data
                // element but still yields a result whose DataElement is null.
                switch (fieldCache.Type)
                {
                    case "d":
                        dataElement = new GuiElementFixedText(fieldCache);
                        break;

                    case "l":
                        dataElement = new GuiElementLogic(fieldCache);
                        break;

                    case "N":
                        dataElement = new GuiElementNumeric(fieldCache);
                        break;

                    case "D":
                        dataElement = new GuiElementSimpleMultiLine(fieldCache);
                        break;

                    case "X":
                        dataElement = null;
                        break;

                    case "R":
                        // A GuiNum of 3 or less gives radio buttons and anything above 3 gives a
                        // combobox, e.g. GuiNum 4 gives a combobox.
                        dataElement = fieldCache.GuiNum > 3 ? (GuiElement) new GuiElementCombobox(fieldCache): new GuiElementRadioButtons(fieldCache);
                        break;

                    case "P":
                        dataElement = new GuiElementDate(fieldCache);
                        break;

                    default:
                        dataElement = new GuiElementText(fieldCache);
                        break;

                }

                FieldDrawerResult fieldDrawerResult = new FieldDrawerResult();
                // LabelShow 1 puts the label before the data element and 2 puts it after; any
                // other value draws no label.
                if (fieldCache.LabelShow == 1)
                {
                    GuiElement labelElement = new GuiElementLabel(fieldCache);
                    guiElements.Add(labelElement);
                    fieldDrawerResult.LableElements.Add(labelElement);
                }

                if (dataElement != null)
                {
                    guiElements.Add(dataElement);
                }
                fieldDrawerResult.DataElement = dataElement;

                if (fieldCache.LabelShow == 2)
                {
                    GuiElement labelElement = new GuiElementLabel(fieldCache);
                    guiElements.Add(labelElement);
                    fieldDrawerResult.LableElements.Add(labelElement);
                }
                // One result per field, in field order, even when the field has neither a label
                // nor a data element.
                fieldDrawerResults.Add(fieldDrawerResult);
            }

            // Example: label, date with Width 0 (resizable), label, numeric. The first label docks
            // left, the second label and the numeric dock right, and the date is added last.
            GuiElement lastResizableElement = guiElements.FindLast(e => e.IsResizable);
            Dock dock = Dock.Left;
            foreach (GuiElement element in guiElements)
            {
                // Once the resizable element is reached, all later elements dock right. The
                // resizable element itself is skipped here so it can be added as the final child.
                if (element == lastResizableElement)
                {
                    dock = Dock.Right;
                }
                else
                {
                    DockPanel.SetDock(element.Control,dock);
                    panel.Children.Add(element.Control);
                }
            }

            if (lastResizableElement != null)
            {
                // NaN clears the width set from Field.Width or DefaultWith. As the last child of
                // the DockPanel it then takes the remaining space while LastChildFill is true.
                lastResizableElement.Control.Width = double.NaN;
                panel.Children.Add(lastResizableElement.Control);
            }
            else
            {
                // Without a resizable element, this keeps the last docked element from being
                // stretched to fill the row.
                panel.LastChildFill = false;
            }
            return fieldDrawerResults;
        }
        #endregion
    }
}
