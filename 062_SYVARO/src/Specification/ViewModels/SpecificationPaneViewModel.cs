/*
 * Drives the specification pane by keeping one current SpecificationViewModel and swapping it as
 * the selection changes: article selections build an article specification, product selections a
 * product one, and sub-article selections an empty one. Each swap first calls AskToSave on the
 * outgoing model, then loads the new one through the async helper and refreshes the bindings.
 * Selection, focus and tab events come from the mediator scope and the view. Changes are ignored
 * while the pane is hidden and replayed from the current selection when it is shown.
 */
using Desktop.Common.Lists.Selection;
using Desktop.Common.Notification;
using Desktop.Common.PaneTitles;
using Desktop.Common.ViewModels;
using Infrastructure.DynGUI;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.DynGui;
using Torvoza.Galtenix.Language;
using SYVARO.Specification.Views;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Multithreading;
using Frontend.WPF.Services;
using Domain.DynGui;
using System.Collections.Generic;
using System;
using Article = Domain.Article;

namespace SYVARO.Specification.ViewModels
{
    public class SpecificationPaneViewModel : BasePaneViewModel<SpecificationPaneView>
    {
        private readonly IAsyncHelper asyncHelper;
        private readonly SelectionEventHandler selectionEventHandler;
        private SpecificationViewModel specification;
        private IFlagDefinition selectedFlag;

        public SpecificationPaneViewModel(Mediator scope, IAsyncHelper asyncHelper) : base(new SpecificationPaneView(), scope)
        {
            this.asyncHelper = asyncHelper;

            WindowCache = ProjectBase.CurrentInstance.AppData.ArticleTypeWindowCache;

            SaveCommand = new DelegateCommand(o => SaveVOItems());
            View.GuiControl.SelectedTabChanged += OnSelectedFlagChanged;
            selectionEventHandler = new SelectionEventHandler(scope, GetType(), new List<Type>());
            selectionEventHandler.Add<Article>(OnArticleSelectionChanged);
            selectionEventHandler.Add<Product>(OnProductSelectionChanged);
            selectionEventHandler.Add<SubArticle>(OnSubArticleSelectionChanged);
            selectionEventHandler.FocusChangedWithNoSelectionChange += OnlyFocusChanged;
            // A completed article Edit also calls OnArticleSelectionChanged, which rebuilds the
            // pane.
            Scope.For<Article>().Edit.After += OnArticleSelectionChanged;

            // Starting with an empty model lets the first selection call AskToSave without a null
            // check.
            specification = new EmptySpecificationViewModel();
        }

        public DelegateCommand SaveCommand { get; private set; }

        public WindowCache WindowCache { get; private set; }

        public FieldDataBinder FieldDataBinder
        {
            // Sets the binder only on the current model, so a model created by a later swap has no
            // binder until this is set again.
            set
            {
                specification.FieldDataBinder = value;
            }
        }

        public IList<FieldDataManager> FieldDataManagers => specification.FieldDataManagers;

        public bool IsSaveButtonEnabled => !specification.IsReadOnly;

        public IViewFilter ViewFilter => specification.ViewFilter;

        public IList<DBItem> VOItems => specification.VOItems;

        protected override string PaneName => Language.GetLang("LANG_SPESIFICATION");

        public override void OnIsVisibleChanged()
        {
            // Handlers skip work while the pane is hidden, so showing it reloads from the present
            // selection.
            if (IsPaneVisible)
                OnShown();
        }

        protected override void Focused()
        {
            Scope.Focus.Set(GetType(), Scope.Focus.GetFocusedEntityType());
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            selectionEventHandler.RemoveAllHandlersFor<Article>();
            selectionEventHandler.RemoveAllHandlersFor<Product>();
            selectionEventHandler.RemoveAllHandlersFor<SubArticle>();
            selectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(OnlyFocusChanged);
        }

        protected override ITitleBuilder CreateTitleController()
        {
            return new PaneNameSelectionAndSearchTitleBuilder(PaneName, SupportsMultiSelection.NoMulliSelection);
        }

        protected override void OnShown()
        {
            base.OnShown();
            // Products are used only when they hold focus; any other focused type falls back to
            // the article selection.
            if (Scope.Focus.GetFocusedEntityType() == typeof(Product))
                OnProductSelectionChanged(Scope.For<Product>().Selection.Get());
            else
                OnArticleSelectionChanged(Scope.For<Article>().Selection.Get());
        }

        private void OnlyFocusChanged(Type focusedType)
        {
            // Rebuilds only when the current model doesn't match the focused type. For example,
            // focus moving to products while an article model is shown reloads from the product
            // selection.
            if (focusedType == typeof(Article) && !(specification is ArticleSpecificationViewModel))
                OnArticleSelectionChanged(Scope.For<Article>().Selection.Get());
            else if (focusedType == typeof(Product) && !(specification is ProductSpecificationViewModel))
                OnProductSelectionChanged(Scope.For<Product>().Selection.Get());
            else if (focusedType == typeof(SubArticle) && !(specification is EmptySpecificationViewModel))
                OnSubArticleSelectionChanged(Scope.For<SubArticle>().Selection.Get());
        }

        private void OnArticleSelectionChanged(IList<Article> selection)
        {
            if (!IsPaneVisible)
                return;

            // Called before the swap so pending edits of the old selection can be saved while its
            // model still holds them.
            specification.AskToSave();
            specification = new ArticleSpecificationViewModel(Scope, selection, new MessageBoxService());
            // Load is the work delegate, and the second delegate runs after it to refresh the
            // bindings and reselect the tab remembered in selectedFlag.
            asyncHelper.Async(View, () => specification.Load(), () =>
            {
                RefreshView();
                if (selectedFlag != null)
                    View.GuiControl.SetSelectedTab(selectedFlag);
            });
        }

        private void OnProductSelectionChanged(IList<Product> selection)
        {
            if (!IsPaneVisible)
                return;

            specification.AskToSave();
            specification = new ProductSpecificationViewModel(Scope, selection);
            asyncHelper.Async(View, () => specification.Load(), () =>
            {
                RefreshView();
                if (selectedFlag != null)
                    View.GuiControl.SetSelectedTab(selectedFlag);
            });
        }

        private void OnSubArticleSelectionChanged(IList<SubArticle> subs)
        {
            if (!IsPaneVisible)
                return;
            specification.AskToSave();
            // Sub-articles get an empty model and are refreshed at once, with no load step.
            specification = new EmptySpecificationViewModel();
            RefreshView();
        }

        private void OnSelectedFlagChanged(IFlagDefinition flag)
        {
            // Kept so the same tab can be reselected after the next swap loads.
            selectedFlag = flag;
        }

        private void RefreshView()
        {
            // Each forwarded property reads the current model, so these notifications make the
            // view read them again; the title then takes the model's Label.
            Notify(() => FieldDataManagers);
            Notify(() => ViewFilter);
            Notify(() => VOItems);
            Notify(() => Title);
            Notify(() => IsSaveButtonEnabled);
            Title.SelectionTitle = specification.Label;
        }

        private void SaveVOItems()
        {
            specification.Save();
        }
    }
}
