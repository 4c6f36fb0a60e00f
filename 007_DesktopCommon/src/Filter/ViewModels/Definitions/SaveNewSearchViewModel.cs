/*
 * A small modal dialog that confirms the name and shared flag of a new search, starting from the
 * search's current values. OK writes them into the search's filter definition, passes the same
 * search object to the callback and closes. Cancel closes without calling back.
 */
using System;
using Desktop.Common.Filter.Views.Definitions;
using Domain;
using Domain.Services.Filter;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Language;

namespace Desktop.Common.Filter.ViewModels.Definitions
{
    public class SaveNewSearchViewModel : ViewModelBase<SaveNewSearchView>
    {
        private readonly ISearch search;
        private readonly Action<ISearch> callback;
        private string name;
        private bool shared;
        private string title;

        public SaveNewSearchViewModel(SaveNewSearchView view, ISearch search, Action<ISearch> callback) : base(view)
        {
            this.search = search;
            this.Name = search.Name;
            this.Shared = search.Shared;
            this.Title = Language.GetLang("LANG_SAVE_NEW_SEARCH");
            this.View.Ok += this.OnOk;
            this.View.Cancel += this.OnCancel;
            this.callback = callback;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                this.Notify(() => this.CanOk);
            }
        }

        public bool Shared
        {
            get
            {
                return this.shared;
            }
            set
            {
                this.shared = value;
                // The shared flag has no effect on CanOk, but the flag is renotified anyway.
                this.Notify(() => this.CanOk);
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            private set
            {
                this.title = value;
                this.Notify(() => this.Title);
            }
        }

        public bool CanOk
        {
            get
            {
                // Any non-empty name enables OK, including one made only of spaces.
                return !string.IsNullOrEmpty(this.Name);
            }
        }

        private void OnOk()
        {
            // Writes the dialog's values into the definition before the callback, so the receiver
            // sees the confirmed name and sharing.
            this.search.FilterDefinition.Name = this.name;
            this.search.FilterDefinition.Shared = this.shared;
            this.callback(this.search);
            this.View.Close();
        }

        private void OnCancel()
        {
            this.View.Close();
        }
    }
}
