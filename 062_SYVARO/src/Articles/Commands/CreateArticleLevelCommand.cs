/*
 * Creates a new article level, either at the root or as a child of the selected level. The depth
 * of a level is tied to the ArticleGroupName entries in the project cache by Position. A child of
 * a level at depth d needs a group name with Position d + 1, and a root level needs Position 1.
 * CanExecute checks that such a name exists and that the user has write rights. Execute repeats
 * the lookup to title the dialog, asks only for Number and Name, both required, and saves through
 * the Add pipeline. On success it focuses the level tree and selects the new level.
 */
using System;
using Desktop.Common.Commands;
using Frontend.Controls.WPF.Property;
using Desktop.Common.Property;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Infrastructure.Property.Model;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using SYVARO.Articles.ViewModels;
using SYVARO.PropertyPane.Provider.DbParametricItem;
using Desktop.Common.Notification;
using System.Linq;
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using System.Windows.Controls;
using StaticRules = Desktop.Common.Commands.StaticRules;
using ArticleLevel = Domain.ArticleLevel;
using PermissionSet = Domain.PermissionLevel;

namespace SYVARO.Articles.Commands
{
    /// <summary>
    /// The create article command.
    /// </summary>
    public class CreateArticleLevelCommand : MidafenCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateArticleLevelCommand"/> class.
        /// </summary>
        /// <param name="scope">
        /// Die mediator parents description.
        /// </param>
        public CreateArticleLevelCommand(Mediator scope)
            : base(scope)
        {
        }

        /// <summary>
        /// Gets a value indicating whether the user has the right permissions to execute this command.
        /// </summary>
        private static bool HasPermission
        {
            // Reads the current user's rights on every call, so a change of user or rights takes
            // effect without rebuilding the command.
            get
            {
                return ProjectBase.CurrentInstance.CurrentUser.EquipmentRights <= PermissionSet.ReadWrite;
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public override string Title => Language.GetLang("LANG_NEW");

        /// <see cref="MidafenCommand.CanExecute"/>
        public override bool CanExecute(object parameter)
        {
            var level = this.Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();

            var articleGroupNames = ProjectBase.CurrentInstance.Cache.Items<ArticleGroupName>();

            // For example, a selected level at depth 2 needs a group name with Position 3. With
            // nothing selected, Position 1 is needed.
            ArticleGroupName requiredGroupName = level != null
                                                         ? articleGroupNames.FirstOrDefault(g => g.Position == level.Depth + 1)
                                                         : articleGroupNames.FirstOrDefault(g => g.Position == 1);

            // When no group name exists for the next depth, no deeper level can be created,
            // whatever the user's rights.
            return requiredGroupName != null && HasPermission;
        }

        /// <see cref="MidafenCommand.Execute"/>
        public override void Execute(object parameter)
        {
            ArticleLevel editLevel = new ArticleLevel();

            var selectedLevel = this.Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();
            // Without a selection, ParentId keeps its default value and the new level is created
            // at the root.
            if (selectedLevel != null)
            {
                // der ausgewählte level ist das parent vom neuen level!
                editLevel.ParentId = selectedLevel.Id;
            }

            var articleGroupNames = ProjectBase.CurrentInstance.Cache.Items<ArticleGroupName>();

            // First throws when no group name matches. This relies on the same condition that
            // CanExecute tests before enabling the command.
            ArticleGroupName originalLevelGroupName = selectedLevel != null ? 
                articleGroupNames.First(g => g.Position == selectedLevel.Depth + 1) : 
                articleGroupNames.First(g => g.Position == 1);

            PropertyDialog dialog = new PropertyDialog();
            var viewmodel = (PropertyDialogViewModel)dialog.DataContext;

            // The provider edits editLevel and shows only the fields from DialogProperties.
            // ValidateRules decides whether the input may be accepted.
            viewmodel.Load(
                new SimpleDialogDataProvider<ArticleLevel>(editLevel, new ArticleLevelDisplayablePropertiesProvider(Scope, editLevel), DialogProperties, new SqlExecuter()) { Title = $"{Language.GetLang("LANG_NEW")} {originalLevelGroupName.Name}" },
                new PropertyValidator<ArticleLevel>(ValidateRules));

            var dialogResult = new WpfUtilWrapper(this.Scope.Views.DialogOwner).ShowDialog(dialog, viewmodel);

            if (!dialogResult)
            {
                return;
            }

            // Add.Execute receives the new level together with the save delegate. Its boolean
            // result is taken as the success flag for the steps below.
            var result = this.Scope.For<ArticleLevel>().Add.Execute(
                new[] { editLevel },
                a =>
                    {
                        DbItemPersister<ArticleLevel> persister = new DbItemPersister<ArticleLevel>();
                        return persister.Save(a);
                    });

            if (result)
            {
                // The tree view model gets focus before the selection is set, so the new level is
                // selected in the tree.
                Scope.Focus.Set<ArticleLevelTreeViewModel, ArticleLevel>();
                Scope.For<ArticleLevel>().Selection.Set(editLevel);
            }
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new System.Collections.Generic.List<IStaticPermissionCheck>()
                       {
                            new StaticRules.HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser),
                       };
        }

        /// <summary>
        /// Maps each property to a predicate over the dialog value. Number and Name are valid only
        /// when they are neither null nor empty; for example, a Name of "" fails.
        /// </summary>
        private Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> ValidateRules(ItemPropertyMapper<Domain.ArticleLevel> mapper)
        {
            var result = new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>
                              {
                                  { mapper.GetProperty(x => x.Number), model => !string.IsNullOrEmpty((string)model.Value) },
                                  { mapper.GetProperty(x => x.Name), model => !string.IsNullOrEmpty((string)model.Value) },
                              };
            return result;
        }

        private IDisplayablePropertiesGroupCollection DialogProperties(ItemPropertyMapper<Domain.ArticleLevel> mapper)
        {
            // The dialog shows exactly two fields, Number followed by Name.
            return Frontend.Controls.WPF.Property.DisplayablePropertiesGroupCollection.CreateFromDefinitions(new AttributeDefinition[] { mapper.GetProperty(x => x.Number), mapper.GetProperty(x => x.Name), });
        }
    }
}
