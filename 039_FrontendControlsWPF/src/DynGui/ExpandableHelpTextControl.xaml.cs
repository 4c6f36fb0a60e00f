/*
 * Code-behind for a help-text box with two fixed heights, collapsed and expanded. Its text block
 * is sized to the measured height of the text, capped by the limit for the current mode. Changing
 * CurrentHelpText sets the text, shows or hides the icon and resizes the block. Changing
 * IsExpanded, or using the toggle button's handlers, resizes both the control and the block
 * through SetHeight.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Frontend.WPF.VisualTree;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.DynGui
{
    public partial class ExpandableHelpTextControl
    {
        /// <summary>
        /// Whole-control heights per mode; the two text block limits below are the matching caps.
        /// </summary>
        public const double ExpandedHeight = 100;
        public const double CollapsedHeight = 46;
        public const double ExpandedTextBlockMaxHeight = 82;
        public const double CollapsedTextBlockMaxHeight = 34;

        /// <summary>
        /// The callback runs only when the value changes, so nothing happens until a value other
        /// than null is set.
        /// </summary>
        public static readonly DependencyProperty CurrentHelpTextProperty = DependencyProperty.Register(
            "CurrentHelpText",
            typeof(string),
            typeof(ExpandableHelpTextControl),
            new PropertyMetadata(null, OnHelpTextChangedCallback));

        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
            "IsExpanded",
            typeof(bool),
            typeof(ExpandableHelpTextControl),
            new PropertyMetadata(false, OnIsExpandedChanged));

        public ExpandableHelpTextControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because SetHeight uses the TextBlock element; here
            // it applies the collapsed sizes.
            SetHeight(this, IsExpanded);
        }

        [System.ComponentModel.Bindable(true)]
        public bool IsExpanded
        {
            get => (bool) GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        [System.ComponentModel.Bindable(true)]
        public string CurrentHelpText
        {
            get => (string) GetValue(CurrentHelpTextProperty);
            set => SetValue(CurrentHelpTextProperty, value);
        }

        private static void OnHelpTextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newHelpText = (string) e.NewValue;
            var expandableHelpTextControl = (ExpandableHelpTextControl) d;
            var textBlock = expandableHelpTextControl.TextBlock;

            // Hidden, unlike Collapsed, keeps the icon's layout space when there is no text.
            expandableHelpTextControl.Icon.Visibility = newHelpText.IsNullOrEmpty() ? Visibility.Hidden : Visibility.Visible;

            textBlock.Text = newHelpText;
            textBlock.Height = DetermineTextBlockHeight(textBlock, newHelpText, expandableHelpTextControl);
        }

        private static double DetermineTextBlockHeight(TextBlock textBlock, string newHelpText, ExpandableHelpTextControl expandableHelpTextControl)
        {
            var typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);

            // No maximum width is set, so the text is measured without wrapping; its height grows
            // only with explicit line breaks.
            var formattedText = new FormattedText(newHelpText ?? string.Empty, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, textBlock.FontSize, Brushes.Black);
            // Reads IsExpanded rather than a passed flag; every caller sets IsExpanded first, so
            // the two agree.
            var maxHeight = expandableHelpTextControl.IsExpanded ? ExpandedTextBlockMaxHeight : CollapsedTextBlockMaxHeight;

            // The measured height is capped: 16 stays 16 when collapsed, and 120 becomes 82 when
            // expanded. A non-positive measurement falls back to the cap.
            return Math.Min(formattedText.Height > 0 ? formattedText.Height : maxHeight, maxHeight);
        }

        private static void OnIsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var useExpandedHeight = (bool) e.NewValue;
            SetHeight((ExpandableHelpTextControl) d, useExpandedHeight);
        }

        private static void SetHeight(ExpandableHelpTextControl expandableHelpTextControl, bool useExpandedHeight)
        {
            // The cap is set before the control height and before the text height is recalculated
            // from the current text.
            expandableHelpTextControl.TextBlock.MaxHeight = useExpandedHeight ? ExpandedTextBlockMaxHeight : CollapsedTextBlockMaxHeight;
            expandableHelpTextControl.Height = useExpandedHeight ? ExpandedHeight : CollapsedHeight;
            expandableHelpTextControl.TextBlock.Height = DetermineTextBlockHeight(expandableHelpTextControl.TextBlock, expandableHelpTextControl.TextBlock.Text, expandableHelpTextControl);
        }

        private void ExpandButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var helpControl = ((System.Windows.Controls.Primitives.ToggleButton) sender).GetVisualParent<ExpandableHelpTextControl>();
            // Setting IsExpanded triggers OnIsExpandedChanged only when the value changes; the
            // explicit SetHeight call also covers the case where it was already true.
            helpControl.IsExpanded = true;
            SetHeight(helpControl, true);
        }

        private void ExpandButton_OnUnchecked(object sender, RoutedEventArgs e)
        {
            var helpControl = ((System.Windows.Controls.Primitives.ToggleButton) sender).GetVisualParent<ExpandableHelpTextControl>();
            // Mirror of the checked handler, applying the collapsed sizes.
            helpControl.IsExpanded = false;
            SetHeight(helpControl, false);
        }
    }
}
