/*
 * Drives the dialog for editing one existing-equipment item, combining a property panel and a
 * specification panel over the same item. Load must run first: it sets the item, publishes it as
 * the dialog's selection and fills both panels, and Save and the close path rely on that item.
 * Saving writes properties before the specification and reloads the properties afterwards. Closing
 * asks whether to save when either panel reports changes, and Unload detaches the handlers this
 * instance holds on the global mediator and module views.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.Configuration;
using Desktop.Common.ExistingEquipments;
using Desktop.Common.Managers;
using Desktop.Common.MainViews;
using Desktop.Common.Property;
using Desktop.Common.Property.Model;
using Desktop.Common.Queries;
using Desktop.Common.Specification.ViewModels;
using Domain;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM.Persistence;
using Languages;
using ExistingEquipmentSpecificationViewModel = Desktop.Common.Specification.ViewModels.ExistingEquipmentSpecificationViewModel;

namespace Desktop.Common.ExistingEquipments
{
    public class ExistingEquipmentDialogViewModel : ViewModelBase
    {
        private readonly Mediator globalMediator;
        private readonly Mediator dialogMediator;
        private readonly IUserPermission user;
        private readonly IPerspectiveModule module;
        private readonly IMessageBoxService messageBoxService;
        private readonly ISqlExecuter executer;
        private readonly IDbItemPersister<ExistingEquipment> persister;
        private readonly ExistingEquipmentLabel label;
        private readonly Func<ExistingEquipmentDisplayablePropertiesProvider> propertiesProvider;
        private ExistingEquipment item;

        /// <summary>
        /// Specification starts with an empty article list and is filled by Load; the commands are
        /// wired here, with Save enabled only while CanSave holds.
        /// </summary>
        public ExistingEquipmentDialogViewModel(
            [PerspectiveContext] Mediator globalMediator,
            Mediator dialogMediator,
            IUserPermission user,
            IPerspectiveModule module,
            IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager,
            IMessageBoxService messageBoxService,
            ISqlExecuter executer,
            IWindowCacheProvider windowCacheProvider,
            Func<IExistingEquipmentFieldDataManager> getFieldDataManager,
            IDbItemPersister<ExistingEquipment> persister,
            ExistingEquipmentLabel label,
            Func<ExistingEquipmentDisplayablePropertiesProvider> propertiesProvider)
        {
            this.globalMediator = globalMediator;
            this.dialogMediator = dialogMediator;
            this.user = user;
            this.module = module;
            this.messageBoxService = messageBoxService;
            this.executer = executer;
            this.persister = persister;
            this.label = label;
            this.propertiesProvider = propertiesProvider;
            WindowCache = windowCacheProvider.ArticleTypeWindowCache;
            Properties = new PropertyDialogViewModel(new ElementGroupBuilder());
            Specification = new ExistingEquipmentSpecificationViewModel(this.globalMediator, this.user, new List<ExistingEquipment>(), articleLevelInheritedPropertiesManager, messageBoxService, executer, getFieldDataManager);
            SaveCommand = new DelegateCommand(obj => Save(), o => CanSave());
            CloseCommand = new DelegateCommand(Cancel);
            SelectionChangedCommand = new DelegateCommand(TabSelectionChanged);
        }

        public PropertyDialogViewModel Properties { get; }

        public ExistingEquipmentSpecificationViewModel Specification { get; }

        public WindowCache WindowCache { get; }

        public DelegateCommand SaveCommand { get; }

        public DelegateCommand CloseCommand { get; }

        public DelegateCommand SelectionChangedCommand { get; }

        public ExistingEquipment Item
        {
            get { return item; }
            set
            {
                // Skips notification when the same item is assigned again.
                if (Equals(item, value))
                    return;
                item = value;
                Notify(() => Item);
            }
        }

        public string Title => label.Get(Item);

        /// <summary>
        /// Sets the item and the dialog selection, loads the property panel from a provider
        /// obtained from the factory, and gives the specification a one-item list. The
        /// notifications and RaiseCanExecuteChanged make bound views and the Save button re-read
        /// state after both panels change.
        /// </summary>
        public void Load(ExistingEquipment existingItem)
        {
            Item = existingItem;
            dialogMediator.For<ExistingEquipment>().Selection.Set(existingItem);

            Properties.Load(new EditExistingEquipmentDialogDataProvider(existingItem, propertiesProvider(), executer));
            Specification.LoadArticles(new List<ExistingEquipment> { item });

            Notify(() => Properties);
            Notify(() => Specification);

            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Call when the dialog goes away, so the global mediator and module views stop holding
        /// handlers registered for this instance.
        /// </summary>
        public void Unload()
        {
            Properties.Unload();
            globalMediator.RemoveAllHandlersFor(this);
            module.Views.RemoveHandlersFor(this);
        }

        /// <summary>
        /// Properties are saved only when the panel reports it can save. The item then goes through
        /// the global mediator's Edit with the persister only if that save marked it modified.
        /// After a specification save, the property panel is reloaded from the item with a fresh
        /// provider so it shows the values as they stand after that save.
        /// </summary>
        private void Save()
        {
            // properties must be saved first since the specification depends on properties for updating
            if (Properties.CanSave())
            {
                Properties.Save(null);
                if (item.IsModified)
                {
                    globalMediator.For<ExistingEquipment>().Edit.Execute(new[] { item }, e => persister.Save(e));
                }
            }
            if (!Specification.IsReadOnly && Specification.HasUnsavedChanges())
            {
                Specification.Save();
                Properties.Load(new EditExistingEquipmentDialogDataProvider(Item, propertiesProvider(), executer));
                Notify(() => Properties);
            }
        }

        /// <summary>
        /// Compares the user's equipment rights against ReadUpdateDelete using the enum's ordering;
        /// the result decides whether SaveCommand is enabled.
        /// </summary>
        private bool CanSave()
        {
            return user.EquipmentRights <= PermissionLevel.ReadUpdateDelete;
        }

        /// <summary>
        /// Closes with DialogResult true whether the user saved or declined; only Cancel in the
        /// prompt keeps the dialog open.
        /// </summary>
        private void Cancel(object obj)
        {
            if (!AskToSaveIfUnsavedChanges())
                return;

            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Returns false only when the user picks Cancel. Yes saves before returning true, and No
        /// returns true without saving. With no changes, no prompt is shown.
        /// </summary>
        private bool AskToSaveIfUnsavedChanges()
        {
            if (HasUnsavedChanges())
            {
                MessageBoxResult boxResult = messageBoxService.YesNoCancel(Language.GetLang("LANG_DATA_CHANGED_DESC"), Language.GetLang("LANG_DATA_CHANGED_CAPTION"));

                if (boxResult == MessageBoxResult.Cancel)
                    return false;

                if (boxResult == MessageBoxResult.Yes)
                {
                    Save();
                }
            }

            return true;
        }

        /// <summary>
        /// Counts the property panel as changed when it can save, or the specification when it
        /// reports unsaved changes; returns false if either panel is null.
        /// </summary>
        private bool HasUnsavedChanges()
        {
            return Properties != null && Specification != null
                   && (Properties.CanSave() || Specification.HasUnsavedChanges());
        }

        /// <summary>
        /// SelectionChanged is a bubbling routed event, so the Source check ignores selections
        /// raised by other selectors inside the tabs. Only a selected tab whose DataContext is
        /// ICustomTabContent is loaded, after focus is set to this dialog and the equipment type.
        /// </summary>
        private void TabSelectionChanged(dynamic o)
        {
            var selectionChangedEventArgs = o as SelectionChangedEventArgs;
            var tabControl = selectionChangedEventArgs?.Source as TabControl;

            if (tabControl == null) return;

            var tabItem = tabControl.SelectedItem as TabItem;
            var customTabContent = tabItem?.DataContext as ICustomTabContent;

            if (customTabContent == null) return;

            dialogMediator.Focus.Set(typeof(ExistingEquipmentDialogViewModel), typeof(ExistingEquipment));
            customTabContent.Load();
        }
    }
}
