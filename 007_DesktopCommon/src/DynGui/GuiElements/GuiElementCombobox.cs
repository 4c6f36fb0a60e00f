/*
 * Builds a WPF ComboBox for a combo-box field definition and wires its item list and value to the
 * element through data bindings. The constructor first picks where the items come from. When the
 * definition is a DynDataCache with plain items, they come from the definition's own
 * DataEnumCollection. Otherwise they come from this element's collection, which is filled with
 * label/value pairs when the first DataEnum entry is an object array. The field's GuiNumber then
 * chooses between an editable box bound by text and a fixed list bound by selected item, and a
 * non-empty DisplayMemberPath on the definition is applied last.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Domain.DynGui;
using Frontend.WPF.Converters;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;

namespace Desktop.Common.DynGui.GuiElements
{
    /// <summary>
    /// GUI element for combobox
    /// </summary>
    public class GuiElementCombobox : GuiElementSelection
    {
        private readonly ComboBox control;
        /// <summary>
        /// Both converters are static, so one instance of each serves every combobox element.
        /// </summary>
        private static readonly GuiElementTextConverter TextConverter = new GuiElementTextConverter();
        private static readonly ComboBoxAllowingNullConverter ComboboxConverter = new ComboBoxAllowingNullConverter();

        public GuiElementCombobox(IComboBoxFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
            control = new ComboBox {VerticalAlignment = System.Windows.VerticalAlignment.Center};
            Control = control;

            Control.SetResourceReference(FrameworkElement.StyleProperty, "ComboboxField");

            // Computed once here because it steers both the items source choice and whether the
            // multi-value collection is built below.
            var containsMultiValueDataEnum = ContainsMultiValueDataEnum(fieldDefinition);

            if (fieldDefinition is DynDataCache && !containsMultiValueDataEnum)
            {
                control.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DataEnumCollection")
                {
                    Source = fieldDefinition,
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }
            else
            {
                control.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DataEnumCollection")
                {
                    Source = this,
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

                if(containsMultiValueDataEnum)
                {
                    var multiValueCollection = CreateMultiValueCollection(fieldDefinition);
                    // The label/value pairs are stored on this element's DataEnumProperty rather
                    // than on the field definition, and each item is shown by its Label.
                    SetValue(DataEnumProperty, multiValueCollection);
                    control.DisplayMemberPath = "Label";
                }
            }

            // GuiNumber 6 makes the box editable, so free text typed by the user reaches Value
            // through the Text binding; any other number limits Value to the selected item.
            if(fieldDefinition.GuiNumber == 6)
            {
                control.IsEditable = true;
                // Binding for editable combobox
                control.SetBinding(ComboBox.TextProperty, new Binding("Value")
                {
                    Source = this,
                    Converter = TextConverter,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }else
            {
                // Binding for combobox with pre-defined values
                control.SetBinding(Selector.SelectedItemProperty, new Binding("Value")
                {
                    Source = this,
                    Converter = ComboboxConverter,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }

            // Runs after the multi-value branch, so a non-empty definition path replaces the
            // "Label" path set there.
            if (!string.IsNullOrEmpty(fieldDefinition.DisplayMemberPath))
            {
                control.DisplayMemberPath = fieldDefinition.DisplayMemberPath;
            }
        }

        protected override void SetReadOnly(bool value)
        {
            // Mouse input, focus and tab navigation are all blocked while IsEnabled is left
            // untouched; IsReadOnly only matters in the editable mode.
            control.IsHitTestVisible = !value;
            control.Focusable = !value;
            control.IsReadOnly = value;
            control.SetValue(System.Windows.Controls.Control.IsTabStopProperty, !value);
        }

        /// <summary>
        /// Checks if fieldDefinition consists of multi-value data enum
        /// </summary>
        /// <param name="fieldDefinition">Field definition</param>
        /// <returns>Returns true if field defintion is multivalue data enum</returns>
        private bool ContainsMultiValueDataEnum(IFieldDefinition fieldDefinition)
        {
            // Only the first entry is inspected: an object[] there marks the whole list as
            // multi-value, and a list for which IsNullOrEmpty is true counts as plain.
            if(!fieldDefinition.DataEnum.IsNullOrEmpty())
            {
                object objValue = fieldDefinition.DataEnum.First();
                var type = objValue.GetType();
                return (type == typeof(object[]));
            }
            return false;
        }

        /// <summary>
        /// Creates multi-value collection from data enums
        /// </summary>
        /// <param name="fieldDefinition">Field definition</param>
        /// <returns>Returns multi-value collection</returns>
        private ObservableCollection<object> CreateMultiValueCollection(IFieldDefinition fieldDefinition)
        {
            var multiValueCollection = new ObservableCollection<object>();
            fieldDefinition.DataEnum.ForEach(value =>
                {
                    // Each entry must be an object[] with at least two items and a non-null first
                    // item, otherwise the cast, index or ToString throws; e.g. {1, "x"} becomes
                    // label "1" with value "x".
                    var valueArr = (object [])value;
                    multiValueCollection.Add(new MultiValueViewModel(valueArr[0].ToString(), valueArr[1]));
                });
            return multiValueCollection;
        }
    }
}
