/*
 * Shows and saves dynamic-GUI field data for a selection of existing equipment, using each item's
 * article for permissions and the view filter. The constructor copies the equipment into an
 * observable list. Load first reloads any equipment whose Article is not set. It then builds one
 * field data manager per item, a view filter from the articles and the list of equipment ids.
 * LoadArticles replaces the selection, reruns Load and raises change notices for those three
 * properties. Saving runs through the scope's edit command for equipment field data managers.
 */
namespace Desktop.Common.Specification.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Desktop.Common.DynGui;
    using Desktop.Common.Managers;
    using Domain;
    using Domain.Services.DynGUI;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Services;
    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Languages;

    public class ExistingEquipmentSpecificationViewModel : DynGuiControlViewModel
    {
        /// <summary>
        /// A copy of the selection; clearing it leaves the caller's collection as it was.
        /// </summary>
        readonly ObservableCollection<ExistingEquipment> existingEquipment;
        private readonly Mediator scope;
        private readonly IMessageBoxService messageBoxService;
        private readonly ISqlExecuter executer;
        private readonly Func<IExistingEquipmentFieldDataManager> existingEquipmentFieldDataManagerFunc;

        public ExistingEquipmentSpecificationViewModel(
            Mediator scope,
            IUserPermission user,
            IEnumerable<ExistingEquipment> existingEquipment,
            IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager,
            IMessageBoxService messageBoxService,
            ISqlExecuter executer,
            Func<IExistingEquipmentFieldDataManager>  existingEquipmentFieldDataManagerFunc)
            : base(user.ArticleSpecificationFlags)
        {
            this.scope = scope;
            this.existingEquipment = new ObservableCollection<ExistingEquipment>(existingEquipment);
            this.messageBoxService = messageBoxService;
            this.executer = executer;
            this.existingEquipmentFieldDataManagerFunc = existingEquipmentFieldDataManagerFunc;
            FilterManager = articleLevelInheritedPropertiesManager;
        }

        public IArticleLevelInheritedPropertiesManager FilterManager { get; }

        public override bool IsReadOnly
        {
            get
            {
                if (existingEquipment.Empty())
                {
                    return true;
                }

                // The ?. makes the comparison false for equipment without an article. So only
                // equipment whose article has a permission level of ReadOnly or above makes the
                // selection read-only.
                return existingEquipment.Any(a => a.Article?.UserPermission >= PermissionLevel.ReadOnly);
            }
        }

        public override string Label
        {
            get
            {
                if (existingEquipment.Empty())
                {
                    return Language.GetLang("LANG_NO_SELECTION");
                }

                const int MaxLength = 40;

                // Names are joined whatever the count, e.g. "Pump, Valve", and then cut to 40
                // characters.
                return string.Join(", ", existingEquipment.Select(a => a.Name)).Truncate(MaxLength);
            }
        }

        public override void AskToSave()
        {
            if (!HasUnsavedChanges() || IsReadOnly)
            {
                return;
            }

            if (messageBoxService.Confirm(
                Language.GetLang("LANG_DATA_CHANGED_DESC"),
                Language.GetLang("LANG_SPESIFICATION") + ":  " + Language.GetLang("LANG_DATA_CHANGED_CAPTION")))
            {
                DoSave();
            }

            // The selection is cleared whether the user confirmed or declined, unless the early
            // return above was taken.
            existingEquipment.Clear();
        }

        public override void Load()
        {
            // Equipment whose article is not set is reloaded from the database with Article
            // included. The permission check and the view filter both read that article.
            DbItemBuilder<ExistingEquipment>.CreateInternal(DbItemMapperManager.GetInstance<ExistingEquipment>(), executer)
                .Including(x => x.Article)
                .Reload(existingEquipment.Where(p => p.Article == null).ToList());

            // If any article is still missing, the method returns before setting
            // FieldDataManagers, ViewFilter or VOItems, and these keep the values from the last
            // full load.
            if (!AllExistingEquipmentHaveArticle())
            {
                return;
            }

            // For an empty selection, All is true, so this gives an empty manager list, a null
            // filter and no ids.
            FieldDataManagers = existingEquipment
                .Select(a => existingEquipmentFieldDataManagerFunc())
                .Cast<IFieldDataManager>().ToList();

            ViewFilter = GetViewFilter(existingEquipment.Select(e => e.Article).ToList());

            VOItems = existingEquipment.Select(a => a.Id).ToList();
        }

        /// <summary>
        /// Takes ExistingEquipment items, not articles. It replaces the selection, reloads, then
        /// notifies bindings once all three properties are set.
        /// </summary>
        public void LoadArticles(IEnumerable<ExistingEquipment> newArticles)
        {
            existingEquipment.Clear();
            existingEquipment.AddRangeUnique(newArticles);
            Load();

            Notify(() => FieldDataManagers);
            Notify(() => ViewFilter);
            Notify(() => VOItems);
        }

        public override void Save()
        {
            if (!HasUnsavedChanges() || IsReadOnly)
            {
                return;
            }

            DoSave();
        }

        public bool HasUnsavedChanges()
        {
            return
                existingEquipment.Any() &&
                FieldDataBinder != null &&
                FieldDataBinder.HasAnyFieldDataChanged();
        }

        bool AllExistingEquipmentHaveArticle()
        {
            return existingEquipment.All(equipment => equipment.Article != null);
        }

        IViewFilter GetViewFilter(IList<Article> articlelist)
        {
            if (articlelist.Empty())
            {
                return null;
            }

            return FilterManager.GetViewFilter(articlelist);
        }

        void DoSave()
        {
            // Only the binder's equipment managers are saved, each one through
            // FieldDataBinder.SaveItem. A false result from the edit command shows the
            // saving-failed message.
            var itemsToSave = FieldDataBinder.Managers.OfType<IExistingEquipmentFieldDataManager>();
            if (!scope.For<IExistingEquipmentFieldDataManager>().Edit.Execute(itemsToSave,
                x => FieldDataBinder.SaveItem(x),
                this
                ))
            {
                messageBoxService.Error(Language.GetLang("LANG_SAVING_DYN_GUI_FAILED"));
            }
        }
    }
}
