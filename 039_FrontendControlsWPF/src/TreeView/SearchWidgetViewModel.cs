/*
 * Holds the search state behind SearchWidgetView. Setting SearchTerm raises Search with the term
 * and this instance, so the handler can report results through UpdateMatches. UpdateMatches keeps
 * the list, jumps to the first hit and refreshes the count and next-button bindings. The view's
 * Next cycles through the matches with wraparound, and Close clears the search and hides the
 * widget. hasSearchedOnce decides whether MatchingCount shows any text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Frontend.WPF.ViewModel;
using Languages;

namespace Frontend.Controls.WPF.TreeView
{
    public class SearchWidgetViewModel : ViewModelBase<SearchWidgetView>
    {
        /// <summary>
        /// Passed to Search in place of a blank term, and again when the widget closes.
        /// </summary>
        private const string ClearToken = "§";
        private Visibility closeVisibility;
        private ITreeItemViewModel current;
        private bool hasSearchedOnce;
        private List<ITreeItemViewModel> matches = new List<ITreeItemViewModel>();
        private string searchTerm = string.Empty;
        private Visibility controlVisibility = Visibility.Collapsed;

        public SearchWidgetViewModel(SearchWidgetView view) : base(view)
        {
            View.Next += View_Next;
            View.Close += View_Close;
        }

        public string MatchingCount
        {
            get
            {
                // Empty until a term is set and again after closing. For example, three matches
                // give the LANG_MATCHES text followed by ": 3".
                if (hasSearchedOnce)
                {
                    if (matches.Any())
                        return Language.GetLang("LANG_MATCHES") + ": " + matches.Count;
                    return Language.GetLang("LANG_NO_MATCHES");
                }

                return string.Empty;
            }
        }

        public string SearchTerm
        {
            get => searchTerm;
            set
            {
                hasSearchedOnce = true;
                // Cleared before Search is raised, so a handler that calls UpdateMatches during
                // the event fills a fresh list. A handler that does not call it leaves zero
                // matches.
                matches = new List<ITreeItemViewModel>();
                searchTerm = value;
                Search(string.IsNullOrWhiteSpace(searchTerm) ? ClearToken : value, this);
                Notify(() => SearchTerm);
                Notify(() => MatchingCount);
            }
        }

        public Visibility ControlVisibility
        {
            get => controlVisibility;
            set
            {
                controlVisibility = value;
                Notify(() => ControlVisibility);
            }
        }

        public Visibility CloseVisibility
        {
            get => closeVisibility;
            set
            {
                closeVisibility = value;
                Notify(() => CloseVisibility);
            }
        }

        public Visibility NextVisibility => matches.Any() ? Visibility.Visible : Visibility.Collapsed;

        public event Action<ITreeItemViewModel> GoNext;
        public event Action<string, SearchWidgetViewModel> Search;

        /// <summary>
        /// With an empty sequence, current keeps its old value and no GoNext is raised; only the
        /// bindings refresh.
        /// </summary>
        public void UpdateMatches(IEnumerable<ITreeItemViewModel> matches)
        {
            this.matches = matches.ToList();
            if (this.matches.Any())
            {
                current = this.matches.First();
                GoNext(this.matches.First());
            }

            Refresh();
        }

        private void View_Close()
        {
            Search(ClearToken, this);
            ControlVisibility = Visibility.Collapsed;
            // Writes the field instead of SearchTerm, so the setter's search does not run again.
            searchTerm = string.Empty;
            Notify(() => SearchTerm);
            hasSearchedOnce = false;
        }

        private void View_Next()
        {
            if (!matches.Any())
                return;

            // For example, with matches [a, b, c], b moves to c and c wraps to a. A current that
            // is not in the list gives IndexOf -1 and so selects a.
            if (current == matches.Last())
            {
                current = matches.First();
            }
            else
            {
                current = matches[matches.IndexOf(current) + 1];
            }

            GoNext(current);
        }

        private void Refresh()
        {
            Notify(() => NextVisibility);
            Notify(() => MatchingCount);
        }
    }
}
