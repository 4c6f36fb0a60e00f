/*
 * Builds a dynamic form field whose layout depends on the field definition's button type: a
 * command button on its own, or a command button plus an optional clear button beside a text box
 * or combo box, all in one DockPanel. The element's Value dependency property is the shared state.
 * The text box, the combo box binding, the clear command and SetCommandResult all write to it.
 * Every change then passes through ValueChangedCallback, which updates the combo box options,
 * rewrites the displayed text and refreshes which buttons are enabled.
 */
namespace Desktop.Common.DynGui.GuiElements
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Media;

    using Frontend.Infrastructure.Commands;
    using Frontend.WPF;
    using Frontend.WPF.Converters;
    using Frontend.WPF.Icons;

    using Infrastructure.DynGUI;
    using Infrastructure.Extensions;
    using Infrastructure.Helpers;

    using Languages;

    /// <summary>
    /// Implementation of <see cref="GuiElement"/> for Buttons.
    /// </summary>
    public class GuiElementButton : GuiElement
    {
        /// <summary>
        /// The type of the button.
        /// </summary>
        private readonly ButtonType buttonType;

        /// <summary>
        /// The text box.
        /// </summary>
        private readonly TextBox textBox;

        /// <summary>
        /// The clear button.
        /// </summary>
        private readonly Button clearButton;

        /// <summary>
        /// The open button.
        /// </summary>
        private readonly Button openButton;

        /// <summary>
        /// The combobox.
        /// </summary>
        private readonly ComboBox combobox;

        /// <summary>
        /// The display member path.
        /// </summary>
        private readonly string displayMemberPath;

        /// <summary>
        /// The set text box on text changed listener.
        /// </summary>
        private readonly bool setTextBoxOnTextChangedListener;

        /// <summary>
        /// Initializes static members of the <see cref="GuiElementButton"/> class.
        /// </summary>
        static GuiElementButton()
        {
            // Overriding the inherited Value metadata for this type makes ValueChangedCallback run
            // on every Value change of a button element. The default value stays null.
            ValueProperty.OverrideMetadata(
                typeof(GuiElementButton),
                new PropertyMetadata(
                    default(object),
                    ValueChangedCallback));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GuiElementButton"/> class.
        /// </summary>
        /// <param name="fieldDefinition">The field definition.</param>
        public GuiElementButton(IButtonFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
            this.buttonType = fieldDefinition.ButtonType;
            this.displayMemberPath = fieldDefinition.DisplayMemberPath;

            // Children dock in the order they are added. The clear button goes first and sits at
            // the far right, with the open button to its left. The text box or combo box is added
            // last, so with DockPanel's default last-child fill it takes the remaining width.
            var stackPanel = new DockPanel();

            // Only the three "Clear" types get a clear button, so clearButton and ClearCommand
            // stay null for every other type.
            if (this.buttonType == ButtonType.TextChooseClear || this.buttonType == ButtonType.ReadonlyTextChooseClear || this.buttonType == ButtonType.ComboboxChooseClear)
            {
                this.ClearCommand = new DelegateCommand(o =>
                    {
                        this.Value = null;
                    },
                    p =>
                    {
                        // The command can run only when there is something to clear. A null value
                        // never qualifies, and an IButtonValue qualifies only while it reports not
                        // empty.
                        var value = this.GetValue(ValueProperty);
                        if (value is IButtonValue) { 
                            return !((IButtonValue) value).IsEmpty; 
                        }
                        return value != null;
                    });

                this.clearButton = new Button();
                this.clearButton.SetResourceReference(FrameworkElement.StyleProperty, "ButtonElementButtons");
                // The command is bound to ClearCommand rather than assigned, with this element as
                // the binding source.
                this.clearButton.SetBinding(
                    ButtonBase.CommandProperty,
                    new Binding("ClearCommand") { Source = this });

                this.clearButton.Content = new Image { Source = new IconHelper().GetIcon("RemoveIconBw"), Margin = new Thickness(4) };
                DockPanel.SetDock(this.clearButton, Dock.Right);

                stackPanel.Children.Add(this.clearButton);
            }

            this.openButton = new Button();
            this.openButton.Command = fieldDefinition.Command;
            // The command receives this element as its parameter.
            this.openButton.CommandParameter = this;
            // The can-execute state is raised again right away, so the button's enabled state
            // reflects the parameter that was just assigned.
            if (this.openButton.Command is ICanRaiseCanExecuteChanged canRaiseCanExecute)
            {
                canRaiseCanExecute.RaiseCanExecuteChanged();
            }

            this.openButton.SetResourceReference(FrameworkElement.StyleProperty, "ButtonElementButtons");

            // ButtonOnly shows the field's GuiText on a fixed 80-wide button and sets no dock. It
            // is the panel's only child, because no clear button, text box or combo box is created
            // for that type.
            if (this.buttonType == ButtonType.ButtonOnly)
            {
                this.openButton.Width = 80;
                this.openButton.Content = fieldDefinition.GuiText;
                this.openButton.Padding = new Thickness(2, 0, 2, 0);
            }
            else if (string.IsNullOrWhiteSpace(fieldDefinition.ButtonLabel))
            {
                // With no label, a "more" icon is shown instead of text.
                this.openButton.Content = new Image
                                                  {
                                                      Source = IconManager.GetImage("navigation-show-more.png"),
                                                      Margin = new Thickness(4)
                                                  };
                DockPanel.SetDock(this.openButton, Dock.Right);
            }
            else
            {
                this.openButton.Content = fieldDefinition.ButtonLabel;
                this.openButton.Width = double.NaN; // Auto
                this.openButton.Padding = new Thickness(2, 0, 2, 0);
                DockPanel.SetDock(this.openButton, Dock.Right);
            }

            stackPanel.Children.Add(this.openButton);

            // These are the three types that create the text box, and they match the cases handled
            // in SetControlText.
            if (this.buttonType == ButtonType.TextChooseClear || this.buttonType == ButtonType.ReadonlyTextChooseClear
                || this.buttonType == ButtonType.ReadonlyTextChoose)
            {
                this.textBox = new TextBox();
                this.textBox.SetResourceReference(FrameworkElement.StyleProperty, "TextField");
                stackPanel.Children.Add(this.textBox);

                // For these two types the text only displays Value. Only ButtonType.TextChooseClear lets
                // typing write back.
                if (this.buttonType == ButtonType.ReadonlyTextChoose || this.buttonType == ButtonType.ReadonlyTextChooseClear)
                {
                    this.textBox.IsReadOnly = true;
                    this.textBox.IsTabStop = false;
                }
                else
                {
                    // The flag lets SetControlText know whether it has to detach and reattach the
                    // handler around its own writes.
                    this.setTextBoxOnTextChangedListener = true;
                    this.textBox.TextChanged += this.TextBoxOnTextChanged;
                }
            }

            if (this.buttonType == ButtonType.ComboboxChooseClear)
            {
                this.combobox = new ComboBox { VerticalAlignment = VerticalAlignment.Center };
                this.combobox.SetResourceReference(FrameworkElement.StyleProperty, "ComboboxField");
                // The items come from the field definition's DataEnumCollection. AddOption appends
                // values to that collection, so an item is shown even when it was not among the
                // predefined options.
                this.combobox.SetBinding(
                    ItemsControl.ItemsSourceProperty,
                    new Binding("DataEnumCollection")
                    {
                        Mode = BindingMode.OneWay,
                        Source = fieldDefinition,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                // SelectedItem and Value are bound two-way, so picking an entry sets Value and
                // fires ValueChangedCallback. The converter sits between the two sides of this
                // binding.
                this.combobox.SetBinding(
                    Selector.SelectedItemProperty,
                    new Binding("Value")
                    {
                        Source = this,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Converter = new ComboBoxAllowingNullConverter()
                    });
                if (!string.IsNullOrEmpty(fieldDefinition.DisplayMemberPath))
                {
                    this.combobox.DisplayMemberPath = fieldDefinition.DisplayMemberPath;
                }

                stackPanel.Children.Add(this.combobox);
            }

            this.Control = stackPanel;
        }

        /// <summary>
        /// Gets the clear command.
        /// </summary>
        public DelegateCommand ClearCommand { get; }

        /// <summary>
        /// Gets a value indicating whether the value of the underlying control is resizable.
        /// </summary>
        public override bool IsResizable
        {
            get
            {
                // Only the bare command button is reported as not resizable.
                return this.buttonType != ButtonType.ButtonOnly;
            }
        }

        /// <summary>
        /// Sets the background of the element.
        /// </summary>
        public override Brush Background
        {
            set
            {
                base.Background = value;

                if (this.textBox != null)
                {
                    // Clearing the local value, instead of assigning null, lets the text box fall
                    // back to the background from its style.
                    if (value == null)
                    {
                        this.textBox.ClearValue(System.Windows.Controls.Control.BackgroundProperty);
                    }
                    else
                    {
                        this.textBox.Background = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets default width.
        /// </summary>
        protected override double DefaultWidth
        {
            get
            {
                // Example: a ButtonOnly field defaults to 90 wide, and any other type defaults to
                // 140.
                if (this.buttonType == ButtonType.ButtonOnly)
                {
                    return 90;
                }

                return 140;
            }
        }

        /// <summary>
        /// Sets command result.
        /// </summary>
        /// <param name="resultValue">The result value.</param>
        public void SetCommandResult(object resultValue)
        {
            // AddOption runs before the assignment, so the combo box already holds the new value
            // as an item when the SelectedItem binding receives it. Setting Value then fires
            // ValueChangedCallback, which calls AddOption again.
            this.AddOption(resultValue);
            this.SetValue(ValueProperty, resultValue);
        }

        /// <summary>
        /// Sets the read only.
        /// </summary>
        /// <param name="value">The value.</param>
        protected override void SetReadOnly(bool value)
        {
            // A button is enabled only when its command can execute and the element is not
            // read-only. ValueChangedCallback calls this method after each value change, so
            // clearing an empty field stays disabled even in edit mode.
            if (this.clearButton != null)
            {
                this.clearButton.IsEnabled = this.clearButton.Command.CanExecute(this) && !value;
            }

            if (this.openButton.Command != null)
            {
                this.openButton.IsEnabled = this.openButton.Command.CanExecute(this) && !value;
            }
            else
            {
                // With no command, the open button follows only the read-only flag.
                this.openButton.IsEnabled = !value;
            }

            if (this.buttonType == ButtonType.TextChooseClear)
            {
                // Only ButtonType.TextChooseClear has an editable text box. The other text boxes stay
                // read-only regardless of this value.
                this.textBox.IsReadOnly = value;
            }

            // Tab stops are turned off as well, so keyboard navigation skips a read-only combo
            // box.
            if (this.combobox != null) 
            {
                this.combobox.IsEnabled = !value;
                this.combobox.SetValue(System.Windows.Controls.Control.IsTabStopProperty, !value);
            }
        }

        /// <summary>
        /// The value changed callback.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        /// <param name="args">
        /// The args.
        /// </param>
        private static void ValueChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The metadata override registers this callback only for GuiElementButton, so the cast
            // holds.
            var guiElement = (GuiElementButton)obj;
            guiElement.AddOption(args.NewValue);
            // The callback's order matters. The option is added first, then the text is rewritten,
            // then the clear command's can-execute is raised, and finally SetReadOnly recomputes
            // the enabled states from that result.
            guiElement.SetControlText();
            ((DelegateCommand)guiElement.clearButton?.Command)?.RaiseCanExecuteChanged();

            // Need to change the read only state because the clear button state depends on the control value
            guiElement.SetReadOnly(guiElement.IsReadOnly);
        }

        /// <summary>
        /// The add option.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        private void AddOption(object value)
        {
            // Only the combo box type keeps an option list, so this does nothing for the other
            // types.
            if (this.buttonType == ButtonType.ComboboxChooseClear)
            {
                // Membership is checked against DataEnum, but the value is appended to
                // DataEnumCollection. A null value is handled like any other and is appended when
                // DataEnum has no null entry.
                object[] options = this.FieldDefinition.DataEnum;
                if (!options.Contains(value))
                {
                    ((IList<object>)this.FieldDefinition.DataEnumCollection).Add(value);
                }
            }
        }

        /// <summary>
        /// Sets control text from <see cref="GuiElement.ValueProperty"/>.
        /// </summary>
        private void SetControlText()
        {
            // Types without a text box have nothing to display here.
            if (this.textBox == null)
            {
                return;
            }

            switch (this.buttonType)
            {
                case ButtonType.TextChooseClear:
                case ButtonType.ReadonlyTextChoose:
                case ButtonType.ReadonlyTextChooseClear:
                    // The handler is removed while the text is written, so the programmatic write
                    // does not flow back through TextBoxOnTextChanged and set Value again inside
                    // its own change callback.
                    if (this.setTextBoxOnTextChangedListener)
                    {
                        this.textBox.TextChanged -= this.TextBoxOnTextChanged;
                    }

                    this.textBox.Text = this.GetControlText();

                    if (this.setTextBoxOnTextChangedListener)
                    {
                        this.textBox.TextChanged += this.TextBoxOnTextChanged;
                    }

                    break;
            }
        }

        /// <summary>
        /// The text box on text changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void TextBoxOnTextChanged(object sender, TextChangedEventArgs e)
        {
            // An IButtonValue is changed in place, and Value keeps the same reference. Any other
            // value is replaced by the typed string, which fires ValueChangedCallback.
            // SetControlText then writes that same string back with the handler detached.
            if (this.Value is IButtonValue)
            {
                ((IButtonValue)this.Value).SetTextValue(this.textBox.Text);
            }
            else
            {
                this.Value = this.textBox.Text;
            }
        }

        /// <summary>
        /// Gets the text based on the parameter <see cref="GuiElement.ValueProperty"/>
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string GetControlText()
        {
            // The value is turned into text in this order: null, string, string array, then any
            // other IList, and finally a single object.
            object value = this.GetValue(ValueProperty);
            if (value == null)
            {
                return string.Empty;
            }

            if (value is string strValue)
            {
                return strValue;
            }

            // Example: new[] { "a", "b" } becomes "a, b". A string array also implements IList,
            // but it is caught here first.
            if (value is string[] oArray)
            {
                return string.Join(", ", oArray);
            }

            if (value.GetType().GetInterfaces().Contains(typeof(IList)))
            {
                // The list is copied once so it can be counted and indexed. With more than one
                // item, each entry shows its displayMemberPath value. A null result becomes an
                // empty entry in the joined text.
                IList<object> list = ((IList)value).Cast<object>().ToList();
                int count = list.Count;
                if (count > 1)
                {
                    return string.Join(", ", list.Select(x => ReflectionHelper.GetPropertyValueByPath(x, this.displayMemberPath)?.ToString()));
                }

                if (count == 0)
                {
                    return string.Empty;
                }

                // A one-item list is unwrapped and handled like a single value below. If that item
                // is null, the result is an empty string.
                value = list[0];
            }

            // With a display path, the text is the property found at that path, or an empty string
            // when that property is null.
            if (!string.IsNullOrEmpty(this.displayMemberPath) && value != null)
            {
                object temp = ReflectionHelper.GetPropertyValueByPath(value, this.displayMemberPath);

                if (temp == null)
                {
                    return string.Empty;
                }

                return temp.ToString();
            }
            else if (value != null)
            {
                // With no display path, a non-null value that is not text shows only the localized
                // LANG_SET text, not its contents.
                return Language.GetLang("LANG_SET");
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
