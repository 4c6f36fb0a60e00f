/*
 * TextBlock subclass whose content is rebuilt from two bindable dependency properties, a sequence
 * of inlines and an indentation width. A change to either property runs the same callback. That
 * callback clears the existing inlines, adds a run of spaces as wide as the indentation, and then
 * appends the supplied inlines.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.View
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using Infrastructure.Extensions;

    public class FormattedTextBlock : TextBlock
    {
        public static readonly DependencyProperty FormatLinesProperty = DependencyProperty.Register(
           "FormatLines",
           typeof(IEnumerable<Inline>),
           typeof(FormattedTextBlock),
           new UIPropertyMetadata(Enumerable.Empty<Inline>(), OnPropertyChanged));

        public static readonly DependencyProperty IndentationProperty = DependencyProperty.Register(
           "Indentation",
           typeof(int),
           typeof(FormattedTextBlock),
           new UIPropertyMetadata(0, OnPropertyChanged));
 
        public IEnumerable<Inline> FormatLines
        {
            get { return (IEnumerable<Inline>)GetValue(FormatLinesProperty); }
            set { SetValue(FormatLinesProperty, value); } 
        }

        public int Indentation
        {
            get { return (int)GetValue(IndentationProperty); }
            set { SetValue(IndentationProperty, value); }
        }

        /// <summary>
        /// Reads both current values, so the result is the same whichever property changed. For
        /// example, Indentation 4 with two inlines gives three inlines: a four-space Run followed
        /// by the two.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = (FormattedTextBlock)sender;
            textBlock.Inlines.Clear();
            textBlock.Inlines.Add(new Run(new string(' ', textBlock.Indentation)));
            textBlock.FormatLines.ForEach(x => textBlock.Inlines.Add(x));
        }
    }
}
