/*
 * Backs a product edit dialog. Load binds one product to the properties and specification tabs
 * and, depending on SelectionBehavior, to the global selection. Save writes property edits back to
 * the product and persists it through the global mediator's edit pipeline, then saves the
 * specification separately. Next/previous navigation is delegated to commands that the host
 * supplies through RegisterNextPrevCallbacks, and every close or navigation first asks whether to
 * save pending changes. Unload detaches tabs and handlers once the dialog is finished.
 */
using Desktop.Common;
using Desktop.Common.Configuration;
using Desktop.Common.DynGui;
using Desktop.Common.Events;
using Desktop.Common.Images.ViewModels;
using Desktop.Common.MainViews;
using Desktop.Common.Managers;
using Desktop.Common.Property;
using Desktop.Common.Property.Model;
using Desktop.Common.Products;
using Desktop.Common.Specification.ViewModels;
using Domain;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Domain.Services.Reports;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Frontend.WPF.VisualTree;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.ORM.Persistence;
using Infrastructure.Data;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.Reports;
using Infrastructure.ORM;

namespace Desktop.Articles.ProductDialog
{
    public class ProductDialogViewModel : ViewModelBase
    {
        private readonly Mediator globalMediator;
        private readonly ISqlExecuter sqlExecuter;
        private readonly Mediator dialogMediator;
        private readonly IPerspectiveModule module;
        private readonly IMessageBoxService messageBoxService;
        /// <summary>
        /// Invoked on every Load, so each loaded product gets its own displayable-properties
        /// provider.
        /// </summary>
        private readonly Func<ProductDisplayablePropertiesProvider> getDisplayablePropertiesProvider;
        private readonly IVisualTreeService visualTreeService;

        private Product product;
        /// <summary>
        /// Navigation commands owned by the host. They stay null until RegisterNextPrevCallbacks
        /// runs, and until then the dialog's own next/previous commands report that they cannot
        /// execute.
        /// </summary>
        private DelegateCommand callbackGoNextCommand;
        private DelegateCommand callBackGoPrevCommand;
        private string commandText;
        private bool showHelpText;

        public ProductDialogViewModel(
            [PerspectiveContext] Mediator globalMediator,
            ISqlExecuter sqlExecuter,
            IUser user,
            Mediator dialogMediator,
            IPerspectiveModule module,
            IArticleLevelInheritedPropertiesManager propertiesManager,
            IMessageBoxService messageBoxService,
            IWindowCacheProvider windowCacheProvider,
            Func<IProductFieldDataManager> productFieldDataManager,
            IProductDialogTabFactory tabFactory,
            Func<ProductDisplayablePropertiesProvider> getDisplayablePropertiesProvider,
            IVisualTreeService visualTreeService, 
            DialogSelectionBehavior selectionBehavior = DialogSelectionBehavior.ChangeMainSelection)
        {
            this.globalMediator = globalMediator;
            this.sqlExecuter = sqlExecuter;
            this.dialogMediator = dialogMediator;
            this.module = module;
            this.messageBoxService = messageBoxService;
            this.getDisplayablePropertiesProvider = getDisplayablePropertiesProvider;
            this.visualTreeService = visualTreeService;
            this.SelectionBehavior = selectionBehavior;

            Properties = new PropertyDialogViewModel(new ElementGroupBuilder());
            WindowCache = windowCacheProvider.ArticleTypeWindowCache;
            Specification = new ProductSpecificationViewModel(this.globalMediator, user, new List<Product>(), propertiesManager, messageBoxService, this.sqlExecuter, productFieldDataManager);

            Images = tabFactory.CreateImagesTab();
            Documents = tabFactory.CreateDocumentTab();

            this.SaveCommand = new DelegateCommand(obj => this.Save(), o => this.CanSave());
            this.CloseCommand = new DelegateCommand(this.Cancel);
            this.GoNextCommand = new DelegateCommand(o => this.GoNext(), this.CanGoNext);
            this.GoPrevCommand = new DelegateCommand(o => this.GoPrev(), this.CanGoPrev);
            this.SelectionChangedCommand = new DelegateCommand(this.TabSelectionChanged);

            // Edits announced on the dialog-local mediator are handled by OnProductChanged.
            this.dialogMediator.For<Product>().Edit.After += this.OnProductChanged;
        }
        
        public bool ShowHelpText
        {
            get => this.showHelpText;
            set
            {
                this.showHelpText = value;
                this.Notify(nameof(ShowHelpText));
            }
        }
        public DialogSelectionBehavior SelectionBehavior { get; set; }
        public DocumentTabViewModel Documents { get; private set; }
        public ImageTabViewModel Images { get; private set; }
        public PropertyDialogViewModel Properties { get; }
        public ProductSpecificationViewModel Specification { get; }
        public WindowCache WindowCache { get; }
        public DelegateCommand SaveCommand { get; }
        public DelegateCommand CloseCommand { get; }
        public DelegateCommand GoNextCommand { get; }
        public DelegateCommand GoPrevCommand { get; }
        public DelegateCommand SelectionChangedCommand { get; }
        public Product Product
        {
            get => this.product;
            set
            {
                if (Equals(this.product, value)) return;
                this.product = value;
                this.Notify(() => this.Product);
            }
        }
        /// <summary>
        /// Resolved straight from the container on every read rather than injected through the
        /// constructor.
        /// </summary>
        public IEnumerable<IReportDropDownViewModel> Reports
        {
            get
            {
                var productReportManager = Infrastructure.DI.Container.BypassIoC().Get<ProductReportManager>();
                return productReportManager.Reports;
            }
        }
        public string CommandText
        {
            get => this.commandText;
            set
            {
                this.commandText = value;
                this.Notify("CommandText");
            }
        }

        /// <summary>
        /// Product is assigned first, so the selection check below and the property provider both
        /// use the new product.
        /// </summary>
        public void Load(Product newProduct)
        {
            this.Product = newProduct;
            if (this.SelectionBehavior == DialogSelectionBehavior.ChangeMainSelection)
            {
                var articleSelection = this.globalMediator.For<Product>().Selection.Get();
                // The global selection is replaced only when it is empty or lacks this product. A
                // multi-selection that already includes it stays as it is.
                if (articleSelection == null || !articleSelection.Contains(this.product))
                {
                    this.globalMediator.For<Product>().Selection.Set(this.product);
                }
            }

            var dbItemBuilder = DbItemBuilder<Product>.CreateInternal(DbItemMapperManager.GetInstance<Product>(), this.sqlExecuter);
            this.dialogMediator.For<Product>().Selection.Set(newProduct);
            // No second argument is passed to the property dialog's Load.
            this.Properties.Load(new ProductPropertyDialogDataProvider(this.product, this.getDisplayablePropertiesProvider.Invoke(), dbItemBuilder), null);
            this.Specification.LoadProducts(new List<Product> { this.product });

            // Properties and Specification keep the same instances, so change notifications and
            // CanExecute refreshes are raised by hand to make bindings re-read state for the new
            // product.
            this.Notify(() => this.Properties);
            this.Notify(() => this.Specification);
            this.SaveCommand.RaiseCanExecuteChanged();
            this.GoNextCommand.RaiseCanExecuteChanged();
            this.GoPrevCommand.RaiseCanExecuteChanged();
        }
        public void Unload()
        {
            this.Documents.Unload();
            this.Documents = null;
            this.Images.Unload();
            this.Images = null;
            this.Properties.Unload();
            this.globalMediator.RemoveAllHandlersFor(this);
            ((IHandlerHolder)this.module.Views).RemoveHandlersFor(this);
            // Both callbacks are always assigned together in RegisterNextPrevCallbacks, so
            // checking one of them is enough to know that the handlers were attached.
            if (this.callBackGoPrevCommand != null)
            {
                this.callbackGoNextCommand.CanExecuteChanged -= this.OnNextPrevCallbacksChanged;
                this.callBackGoPrevCommand.CanExecuteChanged -= this.OnNextPrevCallbacksChanged;
            }
        }

        /// <summary>
        /// Replacing an earlier pair first detaches its handlers, so repeated registration never
        /// stacks duplicate subscriptions.
        /// </summary>
        public void RegisterNextPrevCallbacks(DelegateCommand nextCommand, DelegateCommand prevCommand)
        {
            if (this.callBackGoPrevCommand != null)
            {
                this.callbackGoNextCommand.CanExecuteChanged -= this.OnNextPrevCallbacksChanged;
                this.callBackGoPrevCommand.CanExecuteChanged -= this.OnNextPrevCallbacksChanged;
            }

            this.callbackGoNextCommand = nextCommand;
            this.callBackGoPrevCommand = prevCommand;
            this.callBackGoPrevCommand.CanExecuteChanged += this.OnNextPrevCallbacksChanged;
            this.callbackGoNextCommand.CanExecuteChanged += this.OnNextPrevCallbacksChanged;
            // Called once by hand so the dialog's buttons reflect the new callbacks' state
            // immediately, without waiting for their first CanExecuteChanged.
            this.OnNextPrevCallbacksChanged(null, null);
        }

        private void TabSelectionChanged(object o)
        {
            // SelectionChanged bubbles up from nested selectors such as lists inside a tab. Only
            // events whose Source is a TabControl go on.
            var args = o as SelectionChangedEventArgs;
            var tabControl = args?.Source as TabControl;
            if (tabControl == null)
            {
                return;
            }

            // The help text is shown only when the selected tab contains a FlagColumnGrid.
            this.ShowHelpText = this.ShouldShowHelpText(tabControl);

            var tabItem = (TabItem)tabControl.SelectedItem;
            var customTabContent = tabItem?.DataContext as ICustomTabContent;
            if (customTabContent == null)
            {
                return;
            }

            // Dialog focus is set to the product before the tab content loads. Tabs without
            // ICustomTabContent get neither.
            this.dialogMediator.Focus.Set(typeof(ProductDialogViewModel), typeof(Product));

            customTabContent.Load();
        }

        private bool ShouldShowHelpText(TabControl tabControl)
        {
            var specTab = (TabItem)tabControl.SelectedItem;
            var dynGridControl = this.visualTreeService.FindContentOfType<FlagColumnGrid>(specTab);
            return dynGridControl != null;
        }

        private void OnNextPrevCallbacksChanged(object sender, EventArgs eventArgs)
        {
            this.GoPrevCommand.RaiseCanExecuteChanged();
            this.GoNextCommand.RaiseCanExecuteChanged();
        }

        private void Cancel(object obj)
        {
            if (!this.AskToSaveIfUnsavedChanges())
            {
                return;
            }

            // Reached after the user picks Yes (changes saved) or No (changes discarded), or when
            // nothing is pending. Cancelling the prompt keeps the dialog open.
            this.DialogResult = true;
            this.Close();
        }
        private void Save()
        {
            // Property edits are written into the product first. That can mark it IsModified,
            // which the check below depends on.
            if (this.Properties.CanSave())
            {
                this.Properties.Save(null);

                if (this.product.IsModified)
                {
                    // The persister runs inside the global Edit pipeline, so other listeners to
                    // global product edits are involved in the save.
                    Func<Product, bool> fullSaveAction = p => new DbItemPersisterBase<Product>(DbItemMapperManager.GetInstance<Product>(), this.sqlExecuter).Save(p);

                    this.globalMediator.For<Product>().Edit.Execute(new[] { this.product }, fullSaveAction);
                }
            }

            // The specification is saved on its own path and only when it is editable and has
            // changes, whether or not the properties were saved.
            if (!this.Specification.IsReadOnly && this.Specification.HasUnsavedChanges())
            {
                this.Specification.Save();
            }
        }
        private bool CanSave()
        {
            // Permission levels are compared by enum order: any level ordered at or below CanWrite
            // allows saving.
            return this.product.ProductUserPermission <= PermissionLevel.CanWrite;
        }
        private bool HasUnsavedChanges()
        {
            // Properties.CanSave doubles as the signal that property edits are pending. The null
            // checks cover calls after Unload has cleared state.
            return this.Properties != null && this.Specification != null && (this.Properties.CanSave() || this.Specification.HasUnsavedChanges());
        }
        private bool CanGoNext(object obj)
        {
            return this.callbackGoNextCommand != null && this.callbackGoNextCommand.CanExecute(null);
        }
        private bool CanGoPrev(object obj)
        {
            return this.callBackGoPrevCommand != null && this.callBackGoPrevCommand.CanExecute(null);
        }

        private void GoNext()
        {
            if (!this.AskToSaveIfUnsavedChanges())
            {
                return;
            }
            this.callbackGoNextCommand.Execute(null);
        }

        /// <summary>
        /// Returns false only when the user cancels. Yes saves and then returns true. No and the
        /// no-changes case return true without saving.
        /// </summary>
        private bool AskToSaveIfUnsavedChanges()
        {
            if (this.HasUnsavedChanges())
            {
                var result = this.messageBoxService.YesNoCancel(Languages.Language.GetLang("LANG_DATA_CHANGED_DESC"), Languages.Language.GetLang("LANG_DATA_CHANGED_CAPTION"));
                if (result == MessageBoxResult.Cancel)
                {
                    return false;
                }

                if (result == MessageBoxResult.Yes)
                {
                    this.Save();
                }
            }

            return true;
        }

        private void GoPrev()
        {
            if (!this.AskToSaveIfUnsavedChanges())
            {
                return;
            }

            this.callBackGoPrevCommand.Execute(null);
        }
        private void OnProductChanged(IList<Product> products)
        {
            // Matches by Id rather than by reference, because the edited list may hold other
            // instances of the same product.
            var productFound = products.FirstOrDefault(p => p.Id == this.Product.Id);
            if (productFound == null)
            {
                return;
            }

            // The dialog's original product instance is reloaded and re-announced on the global
            // mediator, so views outside the dialog see the edit.
            this.Specification.LoadProducts(new List<Product> { this.product });
            this.globalMediator.For<Product>().Edit.After.Fire(new List<Product> { this.product });
        }
    }
}
