/*
 * Builds context-menu entries with spelling suggestions for the word at the caret of a Telerik
 * RadRichTextBox. GetSpellingSuggestionMenuItems reads the word and asks the box's spell checker.
 * When the word is misspelled and has suggestions, it selects the word and returns one bold menu
 * item per suggestion, followed by a separator. Choosing an item replaces the word at the caret
 * with that suggestion through the active document editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Frontend.Infrastructure.Commands;
using DelegateCommand = Frontend.Infrastructure.Commands.DelegateCommand;
using Infrastructure.Extensions;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Layout;

namespace Frontend.Controls.WPF.RichTextControl
{
    public class SpellingSuggestionsProvider
    {
        private readonly RadRichTextBox textBox;

        public SpellingSuggestionsProvider(RadRichTextBox textBox)
        {
            this.textBox = textBox;
        }

        public IEnumerable<Control> GetSpellingSuggestionMenuItems()
        {
            var spellingSuggestionMenuItems = new List<Control>();

            var currentWord = GetCurrentWord();
            if (String.IsNullOrWhiteSpace(currentWord))
            {
                return Enumerable.Empty<Control>();
            }

            var isWordCorrectspelled = textBox.SpellChecker.CheckWordIsCorrect(currentWord);
            var isCurrentWordLineBreak = IsCurrentWordLineBreak(currentWord);
            var spellingSuggestions = GetSuggestionsForWord(currentWord);
            // An empty or whitespace word, a correctly spelled word, the paragraph mark and a word
            // with no suggestions all yield an empty menu.
            if (spellingSuggestions.IsNullOrEmpty() || isWordCorrectspelled || isCurrentWordLineBreak)
            {
                return Enumerable.Empty<Control>();
            }

            // The selection changes only after all checks pass, so an empty menu leaves the
            // selection as it was.
            SelectCurrentWord(CreateDocumentPositionFromCaret());

            spellingSuggestionMenuItems.AddRange(CreateSuggestions(spellingSuggestions));
            return spellingSuggestionMenuItems;
        }

        private static bool IsCurrentWordLineBreak(string currentWord)
        {
            const string lineBreak = "¶";
            return currentWord.TechnicalEquals(lineBreak);
        }

        private static TextBlock CreateBoldHeaderText(string suggestion)
        {
            TextBlock header = new TextBlock();
            header.Inlines.AddRange(new Inline[]
                                    {
                                        new Run(suggestion) {FontWeight = FontWeights.Bold}
                                    });
            return header;
        }

        private Telerik.Windows.Documents.DocumentPosition CreateDocumentPositionFromCaret()
        {
            // Builds a separate position from the caret, so SelectCurrentWord moves this object
            // and not the caret.
            return new Telerik.Windows.Documents.DocumentPosition(new Telerik.Windows.Documents.DocumentPosition(textBox.Document.CaretPosition));
        }

        private void SelectCurrentWord(Telerik.Windows.Documents.DocumentPosition position)
        {
            // One position is moved to the word start and used as the selection start, then moved
            // to the word end for the selection end, so these calls must stay in this order.
            position.MoveToCurrentWordStart();
            textBox.Document.Selection.SetSelectionStart(position);
            position.MoveToCurrentWordEnd();
            textBox.Document.Selection.AddSelectionEnd(position);
        }

        private IEnumerable<Control> CreateSuggestions(IEnumerable<string> suggestions)
        {
            var spellingSuggestionMenuItems = new List<Control>();
            foreach (var suggestion in suggestions)
            {
                var menuItem = new MenuItem
                               {
                                   Header = CreateBoldHeaderText(suggestion),
                                   Command = new DelegateCommand(sender =>
                                                                 {
                                                                     // The caret is read when the command runs, not when
                                                                     // the menu was built. Its layout box is found so
                                                                     // ReplaceCurrentWord can jump to the start of that
                                                                     // inline.
                                                                     var lineBox = textBox.Document.GetLayoutBoxByPosition(CreateDocumentPositionFromCaret().Location);
                                                                     ReplaceCurrentWord(lineBox as InlineLayoutBox, suggestion);
                                                                 })
                               };
                spellingSuggestionMenuItems.Add(menuItem);
            }
            // The separator comes after the last suggestion and is part of the returned list.
            spellingSuggestionMenuItems.Add(new Separator());
            return spellingSuggestionMenuItems;
        }

        private void ReplaceCurrentWord(InlineLayoutBox spanBox, string newWord)
        {
            if (spanBox == null)
            {
                // When the layout box at the caret is not an InlineLayoutBox, nothing is replaced.
                return;
            }
            // The caret moves to offset 0 of the inline box, and the selection then runs from
            // there to the end of the word. Insert overwrites that selection with newWord.
            textBox.Document.CaretPosition.MoveToInline(spanBox, 0);
            var currentPosition = new Telerik.Windows.Documents.DocumentPosition(textBox.Document.CaretPosition);
            currentPosition.MoveToCurrentWordEnd();

            // Clearing first drops the selection made when the menu opened.
            textBox.Document.Selection.Clear();
            textBox.Document.Selection.AddSelectionStart(textBox.Document.CaretPosition);
            textBox.Document.Selection.AddSelectionEnd(currentPosition);
            textBox.ActiveDocumentEditor.Insert(newWord);
        }

        private IList<string> GetSuggestionsForWord(string word)
        {
            var spellingSuggestions = new List<string>();

            try
            {
                // This call can throw, causing a crash. Not sure why.
                spellingSuggestions.AddRange(textBox.SpellChecker.GetSuggestions(word));
            }
            catch (ArgumentNullException)
            { }

            // An ArgumentNullException from the checker leaves the list empty, and the caller then
            // shows no menu.
            return spellingSuggestions.AsList();
        }

        private string GetCurrentWord()
        {
            // Takes the text between the first two double quotes in the caret position's string
            // form. For the string form x "abc" y, the tokens are x, abc and y, giving abc. With
            // no quote, the split gives one token and the empty string is returned.
            var tokens = textBox.Document.CaretPosition.ToString().Split('"');
            if (tokens.Length < 2)
            {
                return string.Empty;
            }
            return tokens[1];
        }
    }
}
