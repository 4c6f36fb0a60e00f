/*
 * Backs a dialog that names a search and marks it shared. Assigning Search copies its name and
 * shared flag into the editable fields. OK writes them into the search's FilterDefinition, passes
 * the search to Callback and closes; Cancel only closes.
 */
using System;
using Desktop.Common.Filter.Views;
using Domain.Services.Filter;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Languages;

namespace Desktop.Common.Filter.ViewModels
{
    internal class SaveNewSearchViewModel : ViewModelBase
    {
      private Domain.Services.Filter.ISearch search;
      private string name;
      private bool shared;
      private string title;

      public SaveNewSearchViewModel()
      {
        // OK is enabled only while Name is non-empty; its state is re-evaluated whenever Name or
        // Shared changes.
        this.OkCommand = new DelegateCommand(_ => this.OnOk(), _ => this.CanOk);
        this.CancelCommand = new DelegateCommand(_ => this.OnCancel());
        this.Title = Language.GetLang("LANG_SAVE_NEW_SEARCH");
      }

      public Action<ISearch> Callback { get; set; }

      /// <summary>
      /// Search must be non-null when assigned, since its Name and Shared are read right away.
      /// </summary>
      public ISearch Search
      {
        get => this.search;
        set
        {
          this.search = value;
          this.Name = this.search.Name;
          this.Shared = this.search.Shared;
        }
      }

      public DelegateCommand OkCommand { get; }

      public DelegateCommand CancelCommand { get; }

      public string Name
      {
        get => this.name;
        set
        {
          this.name = value;
          this.Notify<string>(() => this.Name);
          this.OkCommand.RaiseCanExecuteChanged();
        }
      }

      public bool Shared
      {
        get => this.shared;
        set
        {
          this.shared = value;
          this.Notify<bool>(() => this.Shared);
          this.OkCommand.RaiseCanExecuteChanged();
        }
      }

      public string Title
      {
        get => this.title;
        private set
        {
          this.title = value;
          this.Notify<string>(() => this.Title);
        }
      }

      private bool CanOk => !string.IsNullOrEmpty(this.Name);

      private void OnOk()
      {
        // The edits are written to FilterDefinition, not back to the Search properties that the
        // fields were loaded from.
        this.Search.FilterDefinition.Name = this.Name;
        this.Search.FilterDefinition.Shared = this.Shared;
        // Callback is invoked without a null check, so it must be set before OK can run.
        this.Callback(this.Search);
        this.Close();
      }

      private void OnCancel() => this.Close();
    }
}
