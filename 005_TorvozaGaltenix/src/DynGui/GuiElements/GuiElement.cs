using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Torvoza.Galtenix.Classes;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.DynGui.GuiElements
{
    /// <summary>
    /// Base class of a field gui element.
    /// </summary>
    public abstract class GuiElement
    {
        /// <summary>
        /// Wraps the WPF control of one field and keeps a baseline value for change detection.
        /// </summary>
        private FrameworkElement control;
        private TextBlock mark;
        private object originalValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="GuiElement"/> class.
        /// </summary>
        /// <param name="field">The field.</param>
        protected GuiElement( FieldCache field)
        {
            this.Field = field;
        }

        /// <summary>
        /// Gets the field cache.
        /// </summary>
        /// <value>
        /// The field cache.
        /// </value>
        public FieldCache Field { get; private set; }

        /// <summary>
        /// Gets or sets the control.
        /// </summary>
        /// <value>
        /// The control.
        /// </value>
        internal FrameworkElement Control
        {
            get { return control; }
            // Setting the control applies width, height and tooltip, then reads the current value
            // as the baseline. Subclasses must have their own control field assigned before this
            // assignment.
            set
            {
                control = value;
                SetCommonProperties();
                originalValue = Value;
            }
        }

        /// <summary>
        /// Gets or sets the gui element's value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public object Value
        {
            get { return GetValue(); }
            // The baseline is taken from the value as read back, not as passed in. A programmatic
            // set is therefore never reported as a change.
            set
            {
                SetValue(value);
                originalValue = GetValue();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this GuiElement has its value changed since last setting it.
        /// </summary>
        /// <value>
        /// <c>true</c> if value has changed; otherwise, <c>false</c>.
        /// </value>
        public bool HasChanged
        {
            // Uses object.Equals, so boxed values compare by value and two nulls count as equal.
            get
            { return !Equals(Value, originalValue); }
        }

        /// <summary>
        /// Gets or sets the GuiElement's background color.
        /// </summary>
        /// <value>
        /// The background.
        /// </value>
        public virtual Brush Background
        {
            // Panels and Controls have separate Background properties. Null clears the local value
            // so the style's background shows again. Other element types are left untouched.
            set
            {
                var control = Control as Panel;
                if ( control != null)
                {
                    if (value == null)
                    {
                        control.ClearValue(Panel.BackgroundProperty);
                    }
                    else
                    {
                        control.Background = value;
                    }
                    return;
                }

                var selectableControl = Control as Control;
                if (selectableControl != null )
                {
                    if (value == null)
                    {
                        selectableControl.ClearValue(System.Windows.Controls.Control.BackgroundProperty);
                    }
                    else
                    {
                        selectableControl.Background = value;
                    }           
                }
            }
        }

        /// <summary>
        /// Indicates whether the containing control should be resizable in the parent control or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is resizable; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsResizable { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsReadOnly { get; set; }

        /// <summary>
        /// Gets the default with of this element.
        /// This is used if the field cache doesn't provide a value for this element.
        /// </summary>
        /// <value>
        /// The default with.
        /// </value>
        protected abstract double DefaultWith { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns></returns>
        protected abstract object GetValue();

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        protected abstract void SetValue(object value);

        /// <summary>
        /// Marks the field.
        /// </summary>
        /// <param name="brush">The brush.</param>
        public void MarkField(Brush brush)
        {
            // Inserts a "*" directly before the control in its parent Panel. Each call adds
            // another star, and only the latest one is kept for removal.
            Panel parent = Control.GetVisualParent<Panel>();
            int index = parent.Children.IndexOf(Control);
            mark = new TextBlock { Text = "*", Foreground = brush };
            parent.Children.Insert(index, mark);
        }

        /// <summary>
        /// Removes the field mark.
        /// </summary>
        public void RemoveMark()
        {
            // Nothing to remove if the field was never marked.
            if (mark == null)
            {
                return;
            }

            Panel parent = Control.GetVisualParent<Panel>();
            parent.Children.Remove(mark);
        }

        /// <summary>
        /// Sets the common properties on the control of this field.
        /// </summary>
        private void SetCommonProperties()
        {
            // A width of 0 or less means the field defines none, and the element default applies.
            // Height is set only when positive; otherwise style and layout decide it.
            Control.Width = Field.Width > 0
                ? Field.Width
                : DefaultWith;
            if (Field.Height > 0)
            {
                Control.Height = Field.Height;
            }
            if ( !String.IsNullOrEmpty( Field.Description ) )
            {
                this.control.ToolTip = Field.Description;
            }
        }
    }
}
