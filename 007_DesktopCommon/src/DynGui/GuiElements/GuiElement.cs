/*
 * Base type for one dynamic form field. It holds the field definition, the WPF control and
 * dependency properties for read-only and value. A subclass must assign Control in its
 * constructor, and each assignment applies the width, height and tooltip from the definition.
 * VisualElement later wraps a thin marker strip and the control in a panel that is built once. A
 * change to IsReadOnly calls the subclass's SetReadOnly and tints the background. Bind, Unbind and
 * forced-null handling run delegates supplied by callers, and these do nothing until they are
 * replaced.
 */
using System;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using JetBrains.Annotations;

namespace Desktop.Common.DynGui.GuiElements
{
    public abstract class GuiElement : DependencyObject
    {
        /// <summary>
        /// Defaults to false, so ReadOnlyChanged runs only when the value actually changes, for
        /// example on the first true.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(GuiElement), new PropertyMetadata(ReadOnlyChanged));
        /// <summary>
        /// Subclasses bind their control to this property, as the colour field does, so Value and
        /// the control stay in step.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(GuiElement),                new PropertyMetadata(null));
        [PublicAPI]
        public static readonly DependencyProperty DataEnumProperty = DependencyProperty.Register("DataEnumCollection", typeof(System.Collections.ObjectModel.ObservableCollection<object>), typeof(GuiElement), new PropertyMetadata(null));

        private System.Windows.FrameworkElement control;
        /// <summary>
        /// Strip drawn left of the control to flag a field. It has no Fill until Mark is called, so
        /// it only takes up its 2-pixel width.
        /// </summary>
        private readonly Rectangle markControl;
        private System.Windows.Controls.Panel visualElement;

        /// <summary>
        /// Both default to no-ops, so Bind and Unbind are safe to call before a caller assigns
        /// them.
        /// </summary>
        public Action BindAction { get; set; } = () => { };
        public Action<GuiElement> UnbindAction { get; set; } = e => { };
        public abstract bool IsResizable { get; }
        protected abstract double DefaultWidth { get; }
        protected abstract void SetReadOnly(bool value);
        // ReSharper disable once InconsistentNaming
        private Action onForceValueChange = () => {  };

        protected GuiElement(IFieldDefinition fieldDefinition)
        {
            FieldDefinition = fieldDefinition;
            markControl = new Rectangle { Width = 2 };
        }
        public virtual bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// Built on first access and cached, so Control must already be assigned. If Control is
        /// replaced later, the panel still holds the old control.
        /// </summary>
        public System.Windows.Controls.Panel VisualElement
        {
            get
            {
                if (visualElement != null)
                    return visualElement;

                visualElement = new DockPanel();
                DockPanel.SetDock(markControl, Dock.Left);
                visualElement.Children.Add(markControl);
                // Added last so that DockPanel's default last-child fill gives the control all
                // space right of the marker.
                visualElement.Children.Add(control);
                // Returns through the property. This second call finds the cached panel and
                // returns it at once.
                return VisualElement;
            }
        }

        public virtual object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Write-only. Null clears the local value, so the style's or the default background shows
        /// again. Controls that are neither a Panel nor a Control are ignored.
        /// </summary>
        public virtual Brush Background
        {
            set
            {
                if (Control is System.Windows.Controls.Panel panel)
                {
                    if (value == null)
                    {
                        panel.ClearValue(System.Windows.Controls.Panel.BackgroundProperty);
                    }
                    else
                    {
                        panel.Background = value;
                    }
                }
                else if (Control is System.Windows.Controls.Control control)
                {
                    if (value == null)
                    {
                        control.ClearValue(System.Windows.Controls.Control.BackgroundProperty);
                    }
                    else
                    {
                        control.Background = value;
                    }
                }
            }
        }
        public IFieldDefinition FieldDefinition { get; private set; }
        public FrameworkElement Control
        {
            get { return control; }
            // Every assignment reapplies the common sizing, so FieldDefinition and the subclass's
            // DefaultWidth must be ready before it.
            protected set
            {
                control = value;
                SetCommonProperties();
            }
        }

        public void Bind()
        {
            BindAction();
        }
        public void Unbind()
        {
            UnbindAction(this);
        }

        public void LockForm()
        {
            // Fixes the current rendered width as the maximum. Before layout ActualWidth is 0,
            // which would collapse the control.
            control.MaxWidth = control.ActualWidth;
        }

        public void UnlockForm()
        {
            control.MaxWidth = double.PositiveInfinity;
        }

        public virtual void SetForceNullValue()
        {
            onForceValueChange();
        }

        public void SetOnForceValueChange(Action action)
        {
            onForceValueChange = action;
        }

        /// <summary>
        /// Read-only gives a WhiteSmoke background. Going back to editable passes null, which
        /// clears the colour rather than painting white.
        /// </summary>
        private static void ReadOnlyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var isReadOnly = (bool)args.NewValue;
            ((GuiElement)obj).SetReadOnly(isReadOnly);
            ((GuiElement)obj).Background = isReadOnly ? new SolidColorBrush(Colors.WhiteSmoke) : null;
        }

        private void SetCommonProperties()
        {
            // A field width of 0 or less uses the subclass default, for example 120 for a colour
            // field. Height is set only when the definition gives a positive value, otherwise the
            // control keeps its own.
            Control.Width = FieldDefinition.Width > 0 ? FieldDefinition.Width : DefaultWidth;
            if (FieldDefinition.Height > 0)
                Control.Height = FieldDefinition.Height;
            if (!string.IsNullOrEmpty(FieldDefinition.Description))
                control.ToolTip = FieldDefinition.Description;
        }

        public override string ToString() => base.ToString() + " --  {0} - Value: {1}".FormatWith(FieldDefinition.Id, Value);
        public virtual bool Focus() => false;

        /// <summary>
        /// Replaces the description tooltip with the mark's text. RemoveMark restores the
        /// description, or clears the tooltip if the description is empty.
        /// </summary>
        public void Mark(Brush brush, string tooltip)
        {
            markControl.Fill = brush;
            control.ToolTip = tooltip;
            markControl.Visibility = Visibility.Visible;
        }
        public void RemoveMark()
        {
            markControl.Visibility = Visibility.Collapsed;
            control.ToolTip = !string.IsNullOrEmpty(FieldDefinition.Description) ? FieldDefinition.Description : null;
        }
    }
}
