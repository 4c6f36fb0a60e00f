/*
 * Creates a new ArticleLevel as a child of the selected level, or at the top when nothing is
 * selected. The group name whose Position equals the new level's depth decides whether the command
 * is available and supplies the dialog title. A property dialog edits Number and Name, and both
 * must be non-empty. Only after the dialog is confirmed is the level added through the scope and
 * saved with the persister. It is then selected and focused in the lazy tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Articles.PropertyPane;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.LazyTreeViews;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Articles.Commands
{
    public class CreateArticleLevelCommand : DesktopCommand
    {
        private readonly ISqlExecuter sqlExecuter;
        private readonly IUserPermission userPermission;
        private readonly IItemCache cache;
        /// <summary>
        /// Lazy, so the persister is resolved only when a confirmed level is actually saved.
        /// </summary>
        private readonly Lazy<IDbItemPersister<ArticleLevel>> articleLevelPersister;
        private readonly Lazy<ArticleLevelDisplayablePropertiesProvider> articleLevelDisplayablePropertiesProvider;

        public CreateArticleLevelCommand(Mediator scope, ISqlExecuter sqlExecuter, IUserPermission userPermission, IItemCache cache,
            Lazy<IDbItemPersister<ArticleLevel>> articleLevelPersister,
            Lazy<ArticleLevelDisplayablePropertiesProvider> articleLevelDisplayablePropertiesProvider)
            : base(scope)
        {
            this.sqlExecuter = sqlExecuter;
            this.userPermission = userPermission;
            this.cache = cache;
            this.articleLevelPersister = articleLevelPersister;
            this.articleLevelDisplayablePropertiesProvider = articleLevelDisplayablePropertiesProvider;
            // Availability depends on the selected level, so it is re-evaluated whenever the
            // ArticleLevel selection changes.
            RefreshCanExecuteWhenSelectionChange<ArticleLevel>();
        }

        public override string Title
        {
            get
            {
                return Language.GetLang("LANG_NEW");
            }
        }

        /// <summary>
        /// Example: a selected level with Depth 2 needs an ArticleGroupName with Position 3, and no
        /// selection needs Position 1. If no such group name exists, the command is disabled, so
        /// the nesting depth is capped by the configured group names.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            var selectedLevel = Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();

            var levels = this.cache.Items<ArticleGroupName>();
            var groupName = selectedLevel != null
                ? levels.FirstOrDefault(g => g.Position == selectedLevel.Depth + 1)
                : levels.FirstOrDefault(g => g.Position == 1);

            return groupName != null;
        }

        protected override void ExecuteCore(object parameter)
        {
            var articleLevel = new ArticleLevel();

            // Without a selection, ParentId is left unset and the level is created at the top.
            ArticleLevel selectedLevel = Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();
            if (selectedLevel != null)
                articleLevel.ParentId = selectedLevel.Id;

            var levels = this.cache.Items<ArticleGroupName>();
            // Uses First, which throws when nothing matches. It relies on CanExecuteCore having
            // found the same group name. The group's Name becomes part of the title, as in "New"
            // followed by the group name.
            var group = selectedLevel != null
                ? levels.First(g => g.Position == selectedLevel.Depth + 1)
                : levels.First(g => g.Position == 1);

            // Loads the displayable properties for the new instance before the dialog data
            // provider reads them.
            this.articleLevelDisplayablePropertiesProvider.Value.Load(articleLevel);

            var dlg = new PropertyDialog();
            var vm = (PropertyDialogViewModel) dlg.DataContext;
            IPropertyDialogDataProvider dataProvider = new SimpleDialogDataProvider<ArticleLevel>(articleLevel,
                articleLevelDisplayablePropertiesProvider.Value,
                DialogProperties,
                sqlExecuter) {Title = "{0} {1}".FormatWith(Language.GetLang("LANG_NEW"), group.Name)};

            vm.Load(dataProvider, new PropertyValidator<ArticleLevel>(ValidateRules));

            // On cancel, nothing has been added or persisted, so the new level is simply
            // discarded.
            if (!new WpfUtilWrapper().ShowDialog(dlg, vm))
                return;

            // The save delegate ignores its argument and saves the captured articleLevel.
            // Selection and tree focus change only when Add reports success.
            if (Scope.For<ArticleLevel>().Add.Execute(new[] {articleLevel}, a => articleLevelPersister.Value.Save(articleLevel)))
            {
                Scope.For<ArticleLevel>().Selection.Set(articleLevel);
                Scope.Focus.Set<LazyArticleLevelTreeViewModel, ArticleLevel>();
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            yield return new HasAtLeastWriteEquipmentPermission(userPermission);
        }

        /// <summary>
        /// Each rule casts the property value to string. A null value counts as empty, so it fails
        /// the rule.
        /// </summary>
        private Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> ValidateRules(IItemPropertyMapper<ArticleLevel> mapper)
        {
            var validateRules = new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>();
            validateRules.Add(mapper.GetProperty(x => x.Number), model => !string.IsNullOrEmpty((string)model.Value));
            validateRules.Add(mapper.GetProperty(x => x.Name), model => !string.IsNullOrEmpty((string)model.Value));

            return validateRules;
        }

        /// <summary>
        /// Only Number and Name are shown in the dialog, matching the two validated properties.
        /// </summary>
        private IDisplayablePropertiesGroupCollection DialogProperties(IItemPropertyMapper<ArticleLevel> mapper)
        {
            return DisplayablePropertiesGroupCollection.CreateFromDefinitions(new[] {
                    mapper.GetProperty(x => x.Number),
                    mapper.GetProperty(x => x.Name)
                });
        }
    }
}
