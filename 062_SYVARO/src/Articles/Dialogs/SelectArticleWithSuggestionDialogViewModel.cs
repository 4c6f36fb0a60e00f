/*
 * Drives the article selection dialog. It hosts the combined search and selection view model and
 * keeps the latest selection that view model reports. On OK it passes that list to the caller's
 * callback and closes the window; Cancel only closes, so the callback is not called. Add opens an
 * item-creation dialog with the current search context and appends the created article to the
 * selection. CanAdd and CanOk expose the user's equipment rights and whether anything is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using SYVARO.Articles.Dialogs;
using Desktop.Common.Search;

namespace SYVARO.Articles.Dialogs
{
    public class SelectArticleWithSuggestionDialogViewModel
        : ViewModelBase<SelectArticleWithSuggestionDialogView>
    {
        private readonly IAddItemDialogService addItemDialogService;
        private readonly IUser currentUser;
        private readonly Action<IList<Article>> callBack;
        private IList<Article> selectedEntities;
        private ICommand cancelCommand;

        public SelectArticleWithSuggestionDialogViewModel(
            SelectArticleWithSuggestionDialogView view,
            Action<IList<Article>> callBack,
            TreeListSelectionDialogParameters<ArticleLevel, Article> options,
            IList<Article> defaultSelection,
            NamedEntityParameters<Article> prepoplulatedListOptions,
            IAddItemDialogService addItemDialogService,
            int? articleLevelId,
            IUser currentUser
        )
            : base(view)
        {
            this.callBack = callBack;
            this.addItemDialogService = addItemDialogService;
            this.currentUser = currentUser;
            // Starts empty and changes only through EntitiesSelected, so the defaultSelection
            // passed below counts here only once a change event reports it.
            this.selectedEntities = new List<Article>();

            this.View.OK += () =>
            {
                this.callBack(this.selectedEntities);
                this.View.Close();
            };

            this.View.Cancel += () => CancelCommand.Execute(null);
            this.View.Add += AddItem;

            this.Multiple = new ArticleSearchSelectionViewModel(options, defaultSelection, prepoplulatedListOptions, articleLevelId);
            this.Multiple.EntitiesSelected += OnSelectionChanged;
        }

        public ArticleSearchSelectionViewModel Multiple { get; private set; }

        public ICommand CancelCommand
        {
            get
            {
                return this.cancelCommand ?? (this.cancelCommand = new DelegateCommand(o => this.View.Close()));
            }
        }

        /// <summary>
        /// Only read-write equipment rights allow adding; any other PermissionState gives false.
        /// </summary>
        public bool CanAdd { get { return this.currentUser.EquipmentRights == PermissionState.Rw; } }

        public bool CanOk { get { return this.selectedEntities.Any(); } }

        private void AddItem()
        {
            // The created article is appended to the selection rather than replacing it.
            Action<Article> callback = article => this.Multiple.Selection.AddToSelection(new[] { article });
            this.addItemDialogService.Show(callback, this.Multiple.SearchContext);
        }

        private void OnSelectionChanged(IList<Article> entities)
        {
            this.selectedEntities = entities;
            // Raises change notification for CanOk so the bound OK state follows the new
            // selection.
            Refresh();
        }

        private void Refresh()
        {
            Notify(() => this.CanOk);
        }
    }
}
