/*
 * Keeps the chosen items in one list field that the selection view model replaces whenever its
 * EntitiesSelected event fires, and enables OK only while that list has entries. Load stores the
 * caller's action, copies the default selection, passes it to the selection view model and
 * refreshes CanOk; the commands then act on whatever list is current. Adding goes through the
 * property dialog with the new-item data provider and validator, saves the item, and appends it
 * through Multiple.Selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Desktop.Articles.Commands;
using Desktop.Articles.Dialogs.AddItem;
using Desktop.Common.Lists;
using Desktop.Common.Property;
using Desktop.Common.Search;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using IArticleDisplayablePropertyMapperSettings = Domain.Services.IArticleDisplayablePropertyMapperSettings;

namespace Desktop.Articles.Dialogs
{
    /// <summary>
    /// The dialog that picks several items (RequestSelectMultipleArticlesDialog): the search side
    /// (suggestions, level tree, free text) beside the chosen list. OK hands the chosen items to the
    /// caller's action; Cancel closes without it. Add creates a new item in the search context's
    /// level (equipment write rights) and puts it among the chosen.
    /// </summary>
    public class SelectArticleWithSuggestionDialogViewModel : ViewModelBase<SelectArticleWithSuggestionDialogView>
    {
        private readonly IUser currentUser;
        private readonly ISqlExecuterWithParams executer;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory;
        /// <summary>
        /// Lazy, so the settings are resolved only when AddItem first reads Value.
        /// </summary>
        private readonly Lazy<IArticleDisplayablePropertyMapperSettings> settings;
        private Action<IList<Article>> okAction;
        /// <summary>
        /// Starts empty so CanOk is false before Load; Load turns a null default selection into an
        /// empty list.
        /// </summary>
        private IList<Article> selectedEntities = new List<Article>();

        public SelectArticleWithSuggestionDialogViewModel(ArticleSearchSelectionViewModel multiple, IUser currentUser, ISqlExecuterWithParams executer,
            IItemPropertyMapperFactory propertyMapperFactory, IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory,
            Lazy<IArticleDisplayablePropertyMapperSettings> settings)
            : base(new SelectArticleWithSuggestionDialogView())
        {
            this.currentUser = currentUser;
            this.executer = executer;
            this.propertyMapperFactory = propertyMapperFactory;
            this.displayablePropertiesProviderFactory = displayablePropertiesProviderFactory;
            this.settings = settings;
            Multiple = multiple;
            Multiple.EntitiesSelected += OnSelectionChanged;

            OkCommand = new DelegateCommand(o =>
            {
                // The action runs while the dialog is still open.
                okAction?.Invoke(selectedEntities);
                View.Close();
            });
            // Cancel closes without calling okAction, so the caller receives nothing.
            CancelCommand = new DelegateCommand(o => View.Close());
            AddCommand = new DelegateCommand(o => AddItem());
        }

        public ArticleSearchSelectionViewModel Multiple { get; }
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand AddCommand { get; }

        public bool CanAdd => currentUser.EquipmentRights <= PermissionLevel.Write;

        public bool CanOk => selectedEntities.Any();

        public void Load(Action<IList<Article>> okAction, TreeListSelectionDialogParameters<ArticleLevel, Article> options, IList<Article> defaultSelection,
            NamedEntityParameters<Article> prepopulatedListOptions, int? articleLevelId)
        {
            this.okAction = okAction;
            // ToList copies the caller's list, so changes made in the dialog do not alter
            // defaultSelection itself.
            selectedEntities = defaultSelection?.ToList() ?? new List<Article>();
            Multiple.Load(options, selectedEntities, prepopulatedListOptions, articleLevelId);
            Notify(() => CanOk);
        }

        private void AddItem()
        {
            var level = Multiple.SearchContext;
            // The first writable responsibility is only a fallback for levels that have no
            // responsibility of their own.
            var responsibility = settings.Value.WritableResponsibilitiesForCurrentUser.FirstOrDefault();
            // Without a search context or any writable responsibility, Add does nothing and shows
            // no message.
            if (level == null || responsibility == null)
                return;

            // Example: a level with no responsibility and a writable list [R1, R2] gives the new
            // item R1, while a level with its own responsibility keeps it whatever the list holds.
            var newArticle = new Article { Level = level, Responsibility = level.Responsibility ?? responsibility };
            var dialog = new PropertyDialog { Title = Language.GetLang("LANG_NEW_ARTICLE") };
            var dialogViewModel = (PropertyDialogViewModel)dialog.DataContext;
            // The validator carries the level and non-empty name rules of
            // ArticlePropertyDialogValidator.
            dialogViewModel.Load(
                new NewArticleDialogDataProvider(newArticle, displayablePropertiesProviderFactory.GetFor(newArticle), currentUser, executer, settings.Value),
                new ArticlePropertyDialogValidator(propertyMapperFactory.Get<Article>(), DbItemMapperManager.GetInstance<Article>()));
            // A cancelled dialog returns before any save, so the new item is dropped unsaved.
            if (!new WpfUtilWrapper().ShowDialog(dialog, dialogViewModel))
                return;

            // A new item joins the chosen ones; it does not replace them.
            if (new DbItemPersisterBase<Article>(DbItemMapperManager.GetInstance<Article>(), executer).Save(newArticle))
            {
                Multiple.Selection.AddToSelection(new[] { newArticle });
            }
        }

        private void OnSelectionChanged(IList<Article> entities)
        {
            // The chosen list sends its whole contents.
            selectedEntities = entities;
            // Refreshing CanOk here keeps the OK button in step with the list that OkCommand will
            // pass on.
            Notify(() => CanOk);
        }
    }
}
