using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Desktop.Common;
using Desktop.Common.Classification;
using Desktop.Common.Registry;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Read;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using ArticleLevel = Domain.ArticleLevel;

namespace Torvoza.Galtenix.ViewModel
{
    /// <summary>
    /// Dialog state for creating an article. The user picks a leaf level, a responsibility and
    /// optional numbering classifications; when the user has made no choice, the level's defaults
    /// are used.
    /// </summary>
    public class NewArticleViewModel : ViewModelBase
    {
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private ArticleLevelVM selectedLevel;
        private ClassificationEntry userSelectedItemNumberGivingClassification;
        private ClassificationEntry userSelectedSystemNumberGivingClassification;
        private ClassificationEntry defaultItemNumberGivingClassification;
        private ClassificationEntry defaultSystemNumberGivingClassification;
        private bool? uploadFamilySymbol;





        public NewArticleViewModel(
            DbItemMapperBuilder<ArticleLevel> builder,
            IClassificationTreeWidgetBoldManager boldManager,
            IInjectionFactory<IColumnBuilder<ClassificationEntry>> columnBuilderFactory,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IListExporter listExporter,
            bool showUploadFamilySymbolChkBox = false)
        {
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;

            var levelObjects = builder.Get().Select(l => new ArticleLevelVM(l)).ToList();

            // Only levels without a parent become roots. Every level, roots included, then gets
            // its children assigned in the loop below.
            Levels = new ObservableCollection<ArticleLevelVM>(levelObjects.Where(l => !l.ParentId.HasValue));
            SetSort(Levels);

            foreach (var level in levelObjects)
            {
                // Every level gets a collection, even an empty one, so a level without children
                // has Count 0 rather than null. That counts as a leaf for the OK command. This
                // scan is quadratic in the number of levels.
                level.SubLevels = new ObservableCollection<ArticleLevelVM>(levelObjects.Where(l => l.ParentId == level.Id));
                SetSort(level.SubLevels);
            }

            #region ok command

            this.OkCommand = new DelegateCommand(
                o =>
                {
                    this.DialogResult = true;
                    this.Close();
                },
                o => (this.SelectedLevel != null && (this.SelectedLevel.SubLevels == null || this.SelectedLevel.SubLevels.Count == 0)) ||
                     this.TreeVisibility == Visibility.Collapsed);

            #endregion

            this.TreeVisibility = Visibility.Visible;

            this.Responsibilities = ProjectBase.CurrentInstance.CurrentUser.WritableResponsibilitiesForArticles.ToList();
            // Null when the user has no writable responsibility.
            this.SelectedResponsibility = this.Responsibilities.FirstOrDefault();

            // Null when no type is flagged. The set and load logic below then skips item
            // numbering.
            this.ItemNumberGivingClassificationType = ProjectBase.CurrentInstance.Cache.Items<ClassificationType>()
                .FirstOrDefault(x => x.IsItemNumberGivingClassification);

            var appData = (BaseAppData)ProjectBase.CurrentInstance.AppData;
            var executer = new SqlExecuter(ErrorHandling.UI);
            var project = ProjectBase.CurrentInstance;
            var itemCache = ProjectBase.CurrentInstance.Cache;

            SetItemNumberGivingClassificationCommand = new DelegateCommand(o =>
            {
                SYVARO.Dialogs.ClassificationSingle(
                    ((DialogService)DialogService.CommonDialogService).FindOwnerWindow(this),
                    this.ItemNumberGivingClassificationType,
                    (Action<Domain.ClassificationEntry>)(res => this.UserSelectedItemNumberGivingClassification = res),
                    appData,
                    executer,
                    boldManager,
                    project,
                    itemCache,
                    columnBuilderFactory,
                    itemPropertyMapperFactory,
                    listExporter,
                    PermissionLevel.Standard);
            });

            ClearItemNumberGivingClassificationCommand =
                new DelegateCommand(o => this.UserSelectedItemNumberGivingClassification = null);

            this.SystemNumberGivingClassificationType = ProjectBase.CurrentInstance.Cache
                .Items<ClassificationType>()
                .FirstOrDefault(t => t.IsItemSystemNumberGivingClassification);

            SetSystemNumberGivingClassificationCommand = new DelegateCommand(o =>
            {
                SYVARO.Dialogs.ClassificationSingle(
                    ((DialogService)DialogService.CommonDialogService).FindOwnerWindow(this),
                    this.SystemNumberGivingClassificationType,
                    (Action<Domain.ClassificationEntry>)(res => this.UserSelectedSystemNumberGivingClassification = res),
                    appData,
                    executer,
                    boldManager,
                    project,
                    itemCache,
                    columnBuilderFactory,
                    itemPropertyMapperFactory,
                    listExporter,
                    PermissionLevel.Standard);
            });

            ClearSystemNumberGivingClassificationCommand =
                new DelegateCommand(o => this.UserSelectedSystemNumberGivingClassification = null);

            this.ShowUploadFamilySymbolChkBox = showUploadFamilySymbolChkBox;
        }

        public ClassificationType ItemNumberGivingClassificationType { get; }

        public ClassificationEntry SelectedItemNumberGivingClassification
        {
            get
            {
                // A user choice wins over the level default. Clearing the user choice falls back
                // to the default again.
                var value = this.UserSelectedItemNumberGivingClassification ??
                            this.DefaultItemNumberGivingClassification;


                // Fills in a missing type on the entry itself, not on a copy, so the object held
                // by the caller changes.
                if (value != null && value.ClassificationType == null)
                {
                    value.ClassificationType = ItemNumberGivingClassificationType;
                }
                return value;
            }
        }

        public DelegateCommand SetSystemNumberGivingClassificationCommand { get; }
        public DelegateCommand ClearSystemNumberGivingClassificationCommand { get; }
        public ClassificationType SystemNumberGivingClassificationType { get; }
        /// <summary>
        /// Same precedence and type fill-in as the item numbering classification.
        /// </summary>
        public ClassificationEntry SelectedSystemNumberGivingClassification
        {
            get
            {
                var value = this.UserSelectedSystemNumberGivingClassification ??
                            this.DefaultSystemNumberGivingClassification;

                if (value != null && value.ClassificationType == null)
                {
                    value.ClassificationType = SystemNumberGivingClassificationType;
                }

                return value;
            }
        }

        public DelegateCommand SetItemNumberGivingClassificationCommand { get; }
        public DelegateCommand ClearItemNumberGivingClassificationCommand { get; }

        public ArticleLevelVM SelectedLevel
        {
            get { return this.selectedLevel; }
            set
            {
                this.selectedLevel = value;
                // CanExecute depends on the selected level, so the OK button has to be re-queried
                // on every change.
                this.OkCommand.RaiseCanExecuteChanged();

                // Deselecting keeps the defaults from the previous level.
                if (this.selectedLevel != null)
                {
                    this.LoadDefaultClassificationsForLevelId(this.selectedLevel.Id);
                }
            }
        }

        public Visibility TreeVisibility { get; set; }
        public ICollection<string> Responsibilities { get; set; }
        public string SelectedResponsibility { get; set; }
        public ObservableCollection<ArticleLevelVM> Levels { get; set; }

        public DelegateCommand OkCommand { get; }

        public bool UploadFamilySymbol
        {
            get
            {
                // Read from the registry lazily, once, on first access.
                if (!uploadFamilySymbol.HasValue)
                {
                    uploadFamilySymbol = Registry.ReadBoolean(Registry.Key.ArticleSyncUploadFamilyFiles);
                }
                return uploadFamilySymbol.Value;
            }
            set
            {
                // Writes to the registry only on a real change, which avoids a write on every
                // binding update.
                if (uploadFamilySymbol != value)
                {
                    Registry.WriteBoolean(Registry.Key.ArticleSyncUploadFamilyFiles, value);
                    uploadFamilySymbol = value;
                }
            }
        }

        public bool ShowUploadFamilySymbolChkBox { get; set; }

        /// <summary>
        /// The setters of these four backing properties raise the change for the combined Selected*
        /// property. The view binds only to that combined property.
        /// </summary>
        private ClassificationEntry DefaultSystemNumberGivingClassification
        {
            get => defaultSystemNumberGivingClassification;
            set
            {
                defaultSystemNumberGivingClassification = value;
                OnPropertyChanged("SelectedSystemNumberGivingClassification");
            }
        }

        private ClassificationEntry UserSelectedSystemNumberGivingClassification
        {
            get => userSelectedSystemNumberGivingClassification;
            set
            {
                userSelectedSystemNumberGivingClassification = value;
                OnPropertyChanged("SelectedSystemNumberGivingClassification");
            }
        }

        private ClassificationEntry DefaultItemNumberGivingClassification
        {
            get => defaultItemNumberGivingClassification;
            set
            {
                defaultItemNumberGivingClassification = value;
                OnPropertyChanged("SelectedItemNumberGivingClassification");
            }
        }

        private ClassificationEntry UserSelectedItemNumberGivingClassification
        {
            get => userSelectedItemNumberGivingClassification;
            set
            {
                userSelectedItemNumberGivingClassification = value;
                OnPropertyChanged("SelectedItemNumberGivingClassification");
            }
        }

        public ArticleLevel GetSelectedArticleLevel()
        {
            return this.SelectedLevel?.Model;
        }
        public class ArticleLevelVM : ViewModelBase
        {
            private readonly ArticleLevel level;

            public ArticleLevelVM(ArticleLevel level)
            {
                this.level = level;
            }

            public ArticleLevel Model
            {
                get
                {
                    return this.level;
                }
            }

            public int Id
            {
                get
                {
                    return this.level.Id;
                }
            }

            public int? ParentId
            {
                get
                {
                    return this.level.ParentId;
                }
            }

            public string Name
            {
                get
                {
                    return this.level.Name;
                }
            }

            public ObservableCollection<ArticleLevelVM> SubLevels { get; set; }

            public string Number
            {
                get
                {
                    return this.level.Number;
                }
            }
        }

        /// <summary>
        /// Sorts the default view, not the collection itself. Numbers compare as strings, so "10"
        /// sorts before "9".
        /// </summary>
        private static void SetSort(ObservableCollection<ArticleLevelVM> collection)
        {
            CollectionViewSource.GetDefaultView(collection).SortDescriptions.Add(new SortDescription("Number", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Loads the default classifications for a level. Each type may have a default on the level
        /// or any of its ancestors, and the deepest one wins.
        /// </summary>
        private void LoadDefaultClassificationsForLevelId(int articleLevelId)
        {
            // No numbering type is configured, so no query is needed.
            if (this.SystemNumberGivingClassificationType == null &&
                this.ItemNumberGivingClassificationType == null)
            {
                return;
            }

            // Row 1 per type_id, ordered by depth DESC, is the assignment on the deepest level:
            // either the level itself or its closest ancestor. For example, if the root has depth
            // 0 and the level depth 2, a level 2 entry beats a root entry of the same type.
            const string subQuery =
                @"SELECT cls.entry_id FROM
                    (SELECT *, article_level_depth(level_id) AS depth,
                    row_number() over(partition by type_id order by article_level_depth(level_id) DESC) as rowno
                    FROM article_level_classification c LEFT JOIN article_func_structure_tree_helper h ON(c.level_id = h.parent_id)
                    WHERE h.child_id = :levelId OR c.level_id = :levelId) AS cls
                WHERE rowno = 1";

            var classificationEntries = new DbItemMapperBuilder<ClassificationEntry>().Filter(w => w
                    .Where(e => e.Id).In(subQuery, new[] { new KeyValuePair<string, object>("levelId", articleLevelId) }))
                .Including(e => e.ClassificationType)
                .Get()
                .ToList();

            // FirstOrDefault gives null when no level defines this type, which clears an earlier
            // default.
            if (this.SystemNumberGivingClassificationType != null)
            {
                this.DefaultSystemNumberGivingClassification =
                    classificationEntries.FirstOrDefault(e => e.ClassificationType.Id == this.SystemNumberGivingClassificationType.Id);
            }

            if (this.ItemNumberGivingClassificationType != null)
            {
                this.DefaultItemNumberGivingClassification =
                    classificationEntries.FirstOrDefault(e => e.ClassificationType.Id == this.ItemNumberGivingClassificationType.Id);
            }
        }
    }
}
