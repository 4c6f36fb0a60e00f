/*
 * Shows formatted text supplied as a list of inlines, so a binding can hand over ready-made runs.
 * Each time the FormatLines property changes, its callback empties the block's Inlines and adds
 * every inline from the new list in order.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Languages;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.View
{
    public class MatchResultTextBlock: TextBlock
	{
        /// <summary>
        /// The default is null, so the block stays empty until a list is assigned.
        /// </summary>
        public static readonly DependencyProperty FormatLinesProperty = DependencyProperty.Register(
            "FormatLines",
            typeof(IList<Inline>),
            typeof(MatchResultTextBlock),
            new UIPropertyMetadata(null, OnPropertyChanged)
            );


        public IList<Inline> FormatLines
        {
            get { return (IList<Inline>) GetValue(FormatLinesProperty); }
            set { SetValue(FormatLinesProperty, value); }
        }

        static void OnPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = (MatchResultTextBlock)sender;
            // Clearing first stops runs from an earlier list from piling up, and a null list
            // leaves the block blank.
            textBlock.Inlines.Clear();
            if (textBlock.FormatLines != null)
                textBlock.FormatLines.ForEach(x => textBlock.Inlines.Add(x));
        }
    }
}
