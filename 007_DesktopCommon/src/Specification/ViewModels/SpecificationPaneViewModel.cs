/*
 * Dock pane that shows an editable dynamic-GUI specification for whichever entity type is focused.
 * Articles, products and existing equipment each get their own child view model, and sub-articles
 * get an empty one. Selection, focus and article-edit events all lead to RefreshPane, which asks
 * the current child to save, swaps in a new child and loads it asynchronously before raising
 * change notifications. Most bound properties forward to the current child, so they change only
 * when RefreshView announces them. Events are ignored while the pane is hidden, and becoming
 * visible reloads from the current selection.
 */
using Desktop.Common.DynGui;
using Desktop.Common.MainViews;
using Desktop.Common.Managers;
using Desktop.Common.PaneTitles;
using Domain;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Desktop.Common.Panes;
using Infrastructure.DynGUI;
using IViewFilter = Domain.IViewFilter;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Desktop.Common.Specification.ViewModels
{
    public class SpecificationPaneViewModel : BasePaneViewModel<SpecificationPaneView>
    {
        private readonly IMessageBoxService messageBoxService;
        private readonly ITitleGenerationRules titleGenerationRules;
        private readonly IUser user;
        private readonly IAsyncHelper asyncHelper;
        private readonly SelectionEventHandler selectionEventHandler;
        private readonly IArticleLevelInheritedPropertiesManager propertiesManager;
        private readonly Func<IArticleFieldDataManager> articleFieldDataManager;
        private readonly ISqlExecuter sqlExecuter;
        private readonly Func<IProductFieldDataManager> productFieldDataManager;
        private readonly Func<IExistingEquipmentFieldDataManager> existingEquipmentFieldDataManager;
        /// <summary>
        /// The current child starts as an empty control, so forwarded properties and AskToSave have
        /// a target before the first selection.
        /// </summary>
        private DynGuiControlViewModel specification;
        /// <summary>
        /// The tab the user last picked, reapplied after each reload so that switching selection
        /// keeps the same tab open.
        /// </summary>
        private IFlagDefinition selectedFlag;

        public SpecificationPaneViewModel(Mediator scope, IUser user, IAsyncHelper asyncHelper, IPerspectiveModule currentModule, IArticleLevelInheritedPropertiesManager propertiesManager,
            Func<IArticleFieldDataManager> articleFieldDataManager, Func<IExistingEquipmentFieldDataManager> existingEquipmentFieldDataManager, IWindowCacheProvider windowCacheProvider, 
            ISqlExecuter sqlExecuter, IMessageBoxService messageBoxService, ITitleGenerationRules titleGenerationRules, Func<IProductFieldDataManager> productFieldDataManager)
            : base(new SpecificationPaneView(), scope, currentModule)
        {
            this.messageBoxService = messageBoxService;
            this.titleGenerationRules = titleGenerationRules;
            this.user = user;
            this.asyncHelper = asyncHelper;
            this.propertiesManager = propertiesManager;
            this.articleFieldDataManager = articleFieldDataManager;
            this.existingEquipmentFieldDataManager = existingEquipmentFieldDataManager;
            WindowCache = windowCacheProvider.ArticleTypeWindowCache;
            this.sqlExecuter = sqlExecuter;
            this.productFieldDataManager = productFieldDataManager;
            // The save command ignores its parameter.
            SaveCommand = new DelegateCommand(o => SaveVOItems());
            View.GuiControl.SelectedTabChanged += OnSelectedFlagChanged;
            selectionEventHandler = new SelectionEventHandler(scope, GetType(), new List<Type>());
            specification = new EmptyDynGuiControlViewModel();
        }
        
        public DelegateCommand SaveCommand { get; }
        public WindowCache WindowCache { get; }
        public override PaneDockPosition DefaultPaneDockPosition => PaneDockPosition.BottomOfMainList;
        /// <summary>
        /// Setting the binder writes it into the current child, where the child's unsaved-change
        /// check and its save read it.
        /// </summary>
        public FieldDataBinder FieldDataBinder { get => specification.FieldDataBinder; set => specification.FieldDataBinder = value; }
        public IList<IFieldDataManager> FieldDataManagers => specification.FieldDataManagers;
        /// <summary>
        /// Mirrors the current child's IsReadOnly, and is announced only through RefreshView.
        /// </summary>
        public bool IsSaveButtonEnabled => !specification.IsReadOnly;


        public IViewFilter ViewFilter => specification.ViewFilter;
        public IList<int> VOItems => specification.VOItems;

        protected override string PaneName => Language.GetLang("LANG_ARTICLE_SPECIFICATION");
       
        public override void OnIsVisibleChanged()
        {
            // The pane reloads when it becomes visible because RefreshPane dropped the selection
            // events that arrived while it was hidden.
            if (IsPaneVisible)
                OnShown();
        }
        protected override void Focused()
        {
            // Focus is recorded for this pane type together with whatever entity type was already
            // focused.
            Scope.Focus.Set(GetType(), Scope.Focus.GetFocusedEntityType());
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            selectionEventHandler.Add<Article>(OnArticleSelectionChanged);
            selectionEventHandler.Add<Product>(OnProductSelectionChanged);
            selectionEventHandler.Add<ExistingEquipment>(OnExistingEquipmentChanged);
            selectionEventHandler.Add<SubArticle>(OnSubArticleSelectionChanged);
            selectionEventHandler.FocusChangedWithNoSelectionChange += OnlyFocusChanged;
            // Completed article edits also rebuild the article specification, using the list that
            // the edit event passes.
            Scope.For<Article>().Edit.After += OnArticleSelectionChanged;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            selectionEventHandler.RemoveAllHandlersFor<Article>();
            selectionEventHandler.RemoveAllHandlersFor<Product>();
            selectionEventHandler.RemoveAllHandlersFor<ExistingEquipment>();
            selectionEventHandler.RemoveAllHandlersFor<SubArticle>();
            selectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(OnlyFocusChanged);
        }

        protected override ITitleBuilder CreateTitleController()
        {
            return new PaneNameSelectionAndSearchTitleBuilder(PaneName, SupportsMultiSelection.Yes, titleGenerationRules);
        }

        protected override void OnShown()
        {
            base.OnShown();
            // The focused type decides which child to build, and any type other than Product or
            // ExistingEquipment, including SubArticle or no focus, falls back to the article
            // selection.
            if (Scope.Focus.GetFocusedEntityType() == typeof(Product))
                OnProductSelectionChanged(Scope.For<Product>().Selection.Get());
            else if (Scope.Focus.GetFocusedEntityType() == typeof(ExistingEquipment))
                OnExistingEquipmentChanged(Scope.For<ExistingEquipment>().Selection.Get());
            else
                OnArticleSelectionChanged(Scope.For<Article>().Selection.Get());
        }

        private void OnlyFocusChanged(Type focusedType)
        {
            // The child is rebuilt only when it does not already match the newly focused type. For
            // example, focusing Product while an article specification is shown builds a product
            // specification from the current product selection, while focusing Product again does
            // nothing. For SubArticle the check is whether the child is already the empty one.
            if (focusedType == typeof(Article) && !(specification is ArticleSpecificationViewModel))
                OnArticleSelectionChanged(Scope.For<Article>().Selection.Get());
            else if (focusedType == typeof(Product) && !(specification is ProductSpecificationViewModel))
                OnProductSelectionChanged(Scope.For<Product>().Selection.Get());
            else if (focusedType == typeof(SubArticle) && !(specification is EmptyDynGuiControlViewModel))
                OnSubArticleSelectionChanged(Scope.For<SubArticle>().Selection.Get());
            else if (focusedType == typeof(ExistingEquipment) && !(specification is ExistingEquipmentSpecificationViewModel))
                OnExistingEquipmentChanged(Scope.For<ExistingEquipment>().Selection.Get());
        }

        private void OnArticleSelectionChanged(IList<Article> selection)
        {
            RefreshPane(() => new ArticleSpecificationViewModel(Scope, user, selection, propertiesManager, messageBoxService, articleFieldDataManager));
        }

        private void OnProductSelectionChanged(IList<Product> selection)
        {
            RefreshPane(() => new ProductSpecificationViewModel(Scope, user, selection, propertiesManager, messageBoxService, sqlExecuter, productFieldDataManager));
        }

        private void OnExistingEquipmentChanged(IList<ExistingEquipment> selection)
        {
            RefreshPane(() => new ExistingEquipmentSpecificationViewModel(Scope, user, selection, propertiesManager, messageBoxService, sqlExecuter, existingEquipmentFieldDataManager));
        }

        private void RefreshPane(Func<DynGuiControlViewModel> getSpec)
        {
            if (!IsPaneVisible)
                return;
            // The outgoing child may prompt for and save pending edits before it is dropped.
            specification.AskToSave();
            specification = getSpec();
            // Load runs through asyncHelper, and the completion callback then announces the
            // forwarded properties and reopens the remembered tab on the new control.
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
            // Sub-articles have no specification, so the empty child is set directly without a
            // load.
            specification = new EmptyDynGuiControlViewModel();
            RefreshView();
        }
        private void OnSelectedFlagChanged(IFlagDefinition flag)
        {
            selectedFlag = flag;
        }
        private void RefreshView()
        {
            // The forwarded properties have no change events of their own, so every swap must
            // announce all of them, and the title text is taken from the child's Label.
            Notify<IList<IFieldDataManager>>(() => FieldDataManagers);
            Notify<IViewFilter>(() => ViewFilter);
            Notify<IList<int>>(() => VOItems);
            Notify<Title>(() => Title);
            Notify<bool>(() => IsSaveButtonEnabled);

            Title.SelectionTitle = specification.Label;
        }

        private void SaveVOItems()
        {
            // Each child decides whether anything is written, and the product child, for one,
            // returns early when nothing changed or it is read-only.
            specification.Save();
        }
    }
}
