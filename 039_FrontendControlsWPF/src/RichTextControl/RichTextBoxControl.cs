/*
 * A WPF RichTextBox that exposes its content as one plain string through the bindable Text
 * property and turns absolute URIs with known schemes into clickable hyperlinks. Setting Text
 * rebuilds the document as a single paragraph and scans it for links at once. User edits return
 * through OnTextChanged, which either copies the document text into Text or, when the links may
 * have changed, schedules LookForLinks through an EventTrickler. LookForLinks rebuilds the whole
 * paragraph word by word and puts the caret back by matching the text that came before it.
 * Formatting commands are swallowed and paste inserts only plain text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Infrastructure.Extensions;
using Mouse = System.Windows.Input.Mouse;

namespace Frontend.Controls.WPF.RichTextControl
{
    public class RichTextBoxControl : System.Windows.Controls.RichTextBox
    {
        /// <summary>
        /// Changes run TextHasChangedEvent, which rebuilds the document only when the new value
        /// differs from the current document text.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(RichTextBoxControl), new PropertyMetadata(TextHasChangedEvent));

        /// <summary>
        /// Each of these is bound at class level to a handler that only marks it handled, so its
        /// key gestures leave the text unformatted.
        /// </summary>
        private static readonly RoutedUICommand[] FormattingCommands = new RoutedUICommand[]
        {
            EditingCommands.ToggleBold,
            EditingCommands.ToggleItalic,
            EditingCommands.ToggleUnderline,
            EditingCommands.ToggleSubscript,
            EditingCommands.ToggleSuperscript,
            EditingCommands.IncreaseFontSize,
            EditingCommands.DecreaseFontSize,
            EditingCommands.ToggleBullets,
            EditingCommands.ToggleNumbering
        };

        private readonly EventTrickler lookForLinksTrickler;
        /// <summary>
        /// Total length of the words LinkOrText turned into hyperlinks since LookForLinks last
        /// reset it; OnTextChanged compares it with fresh counts.
        /// </summary>
        private int totalLinkLength;

        public RichTextBoxControl()
        {
            RegisterCommandHandlers();
            lookForLinksTrickler = new EventTrickler(LookForLinks, 500);
            Padding = new Thickness(-3, 0, -3, 0);
            // Lets the hyperlinks inside the editable document receive mouse input.
            IsDocumentEnabled = true;
            TextChanged += OnTextChanged;
            SizeChanged += OnSizeChanged;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public RichTextBoxMode Mode { get; set; }

        public string DocumentText()
        {
            var text = new TextRange(Document.ContentStart, Document.ContentEnd).Text;

            // TextRange text ends each paragraph with a line break, so it is trimmed before
            // comparing with Text: multi-line mode drops the trailing break, single-line mode
            // drops every break.
            return Mode == RichTextBoxMode.MultiLine
                ? text.RemoveLastNewline()
                : text.RemoveNewlines();
        }

        private static void RegisterCommandHandlers()
        {
            foreach (var command in FormattingCommands)
            {
                CommandManager.RegisterClassCommandBinding(typeof(RichTextBoxControl), new CommandBinding(command, OnFormattingCommand, OnCanExecuteFormattingCommand));
            }

            CommandManager.RegisterClassCommandBinding(typeof(RichTextBoxControl), new CommandBinding(
                ApplicationCommands.Paste,
                OnPaste,
                OnCanExecutePaste));
        }

        private static void OnCanExecutePaste(object target, CanExecuteRoutedEventArgs args)
        {
            var rtf = (RichTextBoxControl)target;
            // Paste is offered only for an enabled, editable box and only when the clipboard holds
            // text.
            args.CanExecute = rtf.IsEnabled && !rtf.IsReadOnly && Clipboard.ContainsText();
        }

        private static void OnPaste(object sender, ExecutedRoutedEventArgs e)
        {
            var rtf = (RichTextBoxControl)sender;

            if (Clipboard.ContainsText())
            {
                // Assigning the clipboard string to the selection drops any rich formatting.
                // Marking the event handled keeps the base RichTextBox from pasting as well.
                rtf.Selection.Text = Clipboard.GetText();
            }

            e.Handled = true;
        }

        private static void OnFormattingCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Handled without action, so the base RichTextBox never applies the formatting.
            e.Handled = true;
        }

        private static void OnCanExecuteFormattingCommand(object target, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = true;
        }

        private static void TextHasChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var rtb = (RichTextBoxControl)dependencyObject;
            var text = e.NewValue == null ? string.Empty : e.NewValue.ToString();
            // Null becomes an empty string and is written back. That write re-enters this callback
            // once with the empty string, and the outer call then returns at the equality test.
            rtb.Text = text!;

            // Skipping equal text breaks the cycle in which OnTextChanged and LookForLinks write
            // DocumentText back into Text.
            if (text == rtb.DocumentText())
            {
                return;
            }

            try
            {
                // BeginChange and EndChange group the clear and the add into one change, so
                // TextChanged fires once for the rebuilt paragraph.
                rtb.BeginChange();
                rtb.Document.Blocks.Clear();
                rtb.Document.Blocks.Add(new Paragraph(new Run(text)));
            }
            finally
            {
                rtb.EndChange();
            }

            rtb.LookForLinks();
        }

        private static int LengthOfLinksInText(IEnumerable<string> lines)
        {
            return lines.Sum(i => i.Split(' ').Sum(p => IsLink(p) ? p.Length : 0));
        }

        private static bool IsLink(string word)
        {
            var uriResult = Uri.TryCreate(word, UriKind.Absolute, out var u) && UriParser.IsKnownScheme(u.Scheme);

            return uriResult;
        }

        private static int NumberOfLinkInCurrentDocument(FlowDocument doc)
        {
            // Counts hyperlinks placed directly among paragraph inlines, which is where
            // LookForLinks puts them.
            return doc.Blocks.OfType<Paragraph>().Sum(i => i.Inlines.Sum(p => p is Hyperlink ? 1 : 0));
        }

        private static void OpenLink(object sender)
        {
            var link = ((Hyperlink)sender).NavigateUri;
            UriHandler.LaunchUri(link);
        }

        private Inline LinkOrText(string word)
        {
            var linkOrText = Uri.TryCreate(word, UriKind.Absolute, out var u) && UriParser.IsKnownScheme(u.Scheme);

            if (!linkOrText)
            {
                return new Run(word);
            }

            var hyp = new Hyperlink { NavigateUri = u };
            hyp.Inlines.Add(word);
            // Both RequestNavigate and a left mouse press open the link. Enter and leave switch
            // the application-wide cursor override to a hand and back to normal.
            hyp.RequestNavigate += (sender, args) => { OpenLink(sender); };
            hyp.MouseLeftButtonDown += (sender, args) => { OpenLink(sender); };
            hyp.MouseEnter += (sender, args) => { Mouse.OverrideCursor = Cursors.Hand; };
            hyp.MouseLeave += (sender, args) => { Mouse.OverrideCursor = null!; };
            // Adds to the total that LookForLinks reset before the rebuild.
            totalLinkLength += word.Length;
            return hyp;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (Mode == RichTextBoxMode.MultiLine)
            {
                var width = DetermineNewSize(ActualWidth);
                Document.PageWidth = width;
                return;
            }

            // A fixed page width replaces the control width, so lines don't wrap at the control's
            // edge, and Enter no longer inserts line breaks.
            Document.PageWidth = 2000;
            AcceptsReturn = false;
        }

        private double DetermineNewSize(double actualWidth)
        {
            // Caps the page width at 1,000,000; smaller widths pass through unchanged.
            return Math.Min(1000000, actualWidth);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            // Text already matches the document, as after a rebuild or after setting Text from
            // code.
            if (Text == DocumentText())
            {
                return;
            }

            // With no links all three values are 0, so a plain edit only copies the text into
            // Text. Typing a URL changes the first value, and a rebuild is scheduled instead.
            if (LengthOfLinksInText(DocumentLines()) == totalLinkLength && totalLinkLength == NumberOfLinkInCurrentDocument(Document))
            {
                Text = DocumentText();
                return;
            }

            // The rebuild is handed to the trickler, which calls LookForLinks later.
            lookForLinksTrickler.ScheduleEvent();
        }

        private void LookForLinks()
        {
            var oldValue = false;

            try
            {
                oldValue = SpellCheck.IsEnabled;
                // Spell checking is off during the rebuild; finally restores the value read here.
                SpellCheck.IsEnabled = false;
                // The plain text before the caret is taken before the blocks are cleared.
                // DetermineNewCaretPosition later finds the same text in the new runs.
                var linkFreeTextFromStartToCaret = new TextRange(Document.ContentStart, CaretPosition).Text;
                // All lines go into this one paragraph, separated by newline runs.
                var temporaryFlowDocument = new Paragraph { Margin = new Thickness(0) };
                var lines = DocumentLines();

                totalLinkLength = 0;

                for (var lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    var words = lines[lineIndex].Split(' ');
                    for (var i = 0; i < words.Length; i++)
                    {
                        temporaryFlowDocument.Inlines.Add(LinkOrText(words[i]));

                        // Spaces are added only between words, so the text round-trips. Several
                        // spaces in a row split into empty words, which come back as empty runs
                        // with the spaces kept.
                        if (words.Length > i + 1)
                        {
                            temporaryFlowDocument.Inlines.Add(new Run(" "));
                        }
                    }

                    if (lines.Length > lineIndex + 1)
                    {
                        temporaryFlowDocument.Inlines.Add(new Run(Environment.NewLine));
                    }
                }

                // The clear, the add and the caret move form one change. The TextChanged it raises
                // reaches OnTextChanged with the link totals already updated.
                BeginChange();
                Document.Blocks.Clear();
                Document.Blocks.Add(temporaryFlowDocument);
                CaretPosition = DetermineNewCaretPosition(linkFreeTextFromStartToCaret);

                // Writing Text runs TextHasChangedEvent, which returns at once because the text
                // now equals the document.
                if (Text != DocumentText())
                {
                    Text = DocumentText();
                }
            }
            catch (NullReferenceException)
            {
                // Occasionally weird null exceptions
            }
            finally
            {
                EndChange();
                SpellCheck.IsEnabled = oldValue;
            }
        }

        private string[] DocumentLines()
        {
            // The exact Environment.NewLine string is the split pattern.
            return System.Text.RegularExpressions.Regex.Split(DocumentText(), Environment.NewLine);
        }

        /// <summary>
        /// Walks context positions forward, adding each text run cut short so the collected text
        /// never grows past the target; when they match, returns the position that far into the
        /// current run. For the target "ab " over runs "ab", " ", "cd", the second run completes
        /// the match at offset 1. Non-text positions add nothing; with no match the caret goes to
        /// the document end.
        /// </summary>
        private TextPointer DetermineNewCaretPosition(string textFromStartToCaret)
        {
            var newContentPart = string.Empty;

            for (var position = Document.ContentStart;
                position != null;
                position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                var textRunLength = position.GetTextRunLength(LogicalDirection.Forward);
                if (textFromStartToCaret.Length < newContentPart.Length + textRunLength)
                {
                    textRunLength = textFromStartToCaret.Length - newContentPart.Length;
                }

                var textInRun = position.GetTextInRun(LogicalDirection.Forward).Substring(0, textRunLength);
                newContentPart += textInRun;

                if (textFromStartToCaret == newContentPart)
                {
                    return (position.GetPositionAtOffset(textRunLength, LogicalDirection.Forward));
                }
            }

            return Document.ContentEnd;
        }
    }
}
