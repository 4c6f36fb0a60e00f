/*
 * Creates a room level from the UI. The command is enabled only when a level name can be found for
 * a child of the current selection. It then shows a property dialog for Number and Name. If the
 * user confirms, it sets the gross/net factor, saves the level through the room level add action,
 * and moves selection and focus to the new level. ExecuteCore passes FindName, DialogProperties
 * and ValidateRules to the dialog as its title source, field list and validation callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Property;
using Desktop.Rooms.Navigation;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Commands
{
    public class CreateRoomLevelCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IRoomFunctionNameLocator nameLocator;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IProject project;
        /// <summary>
        /// Resolved only when a level is actually saved, which happens after the dialog was
        /// confirmed.
        /// </summary>
        private readonly Lazy<IDbItemPersister<RoomLevel>> roomLevelPersister;
        private readonly IItemCache cache;
        private readonly IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory;

        public CreateRoomLevelCommand(Mediator scope, IUserPermission userPermission, IRoomFunctionNameLocator nameLocator, ISqlExecuter sqlExecuter, IProject project, Lazy<IDbItemPersister<RoomLevel>> roomLevelPersister, IItemCache cache, IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.nameLocator = nameLocator;
            this.sqlExecuter = sqlExecuter;
            this.project = project;
            this.roomLevelPersister = roomLevelPersister;
            this.cache = cache;
            this.displayablePropertiesProviderFactory = displayablePropertiesProviderFactory;

            // Re-evaluates CanExecuteCore whenever the room level selection changes, because the
            // result depends on the selected parent.
            RefreshCanExecuteWhenSelectionChange<RoomLevel>();
        }

        public override string Title => Language.GetLang("LANG_NEW");

        protected override bool CanExecuteCore(object parameter)
        {
            // Enabled only when the name locator returns a structure name for a child of the
            // selected level, or of no selection. ExecuteCore also uses that name for the dialog
            // title.
            return FindName() != null;
        }

        protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
            new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastWriteRoomPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            // The new level belongs to the current project. ParentId stays unset when no room
            // level is selected.
            var newLevel = new RoomLevel
                                  {
                                      ProjectId = project.Id
                                  };
            var parent = Scope.For<RoomLevel>().Selection.Get().FirstOrDefault();
            if (parent != null)
            {
                newLevel.ParentId = parent.Id;
            }

            var template = this.FindName();

            var properties = displayablePropertiesProviderFactory.GetFor(newLevel);

            var dialog = new PropertyDialog();
            var dialogData = (PropertyDialogViewModel)dialog.DataContext;

            SimpleDialogDataProvider<RoomLevel> dataProvider;
            // The provider is assigned inside the call so that the local holds it. The validator
            // gets its rules from ValidateRules and the visible fields from DialogProperties.
            dialogData.Load(dataProvider = new SimpleDialogDataProvider<RoomLevel>(newLevel, properties, this.DialogProperties, this.sqlExecuter)
                                               {
                                                   Title = $"{Language.GetLang("LANG_NEW")} {template.Name}"
                                               }, new PropertyValidator<RoomLevel>(this.ValidateRules));
            if (new WpfUtilWrapper().ShowDialog(dialog, dialogData))
            {
                // The factor is set only after confirmation. It comes from the parent, otherwise
                // from the first selected project entity, and a zero or missing source falls back
                // to 1: a parent factor of 0 gives 1, and 1.15 gives 1.15.
                if (parent != null)
                {
                    newLevel.GrossNetFactor = parent.GrossNetFactor != 0 ? parent.GrossNetFactor : 1;
                }
                else
                {
                    var projectEntity = Scope.For<ProjectEntity>().Selection.Get().FirstOrDefault();
                    newLevel.GrossNetFactor = projectEntity != null && projectEntity.RoomLevelGrossNetFactor != 0 ? projectEntity.RoomLevelGrossNetFactor : 1;
                }

                var persister = roomLevelPersister.Value;
                // The add action receives the single new level and saves it with the persister.
                // The follow-up steps run only when the add reports success.
                if (Scope.For<RoomLevel>().Add.Execute(new[] { newLevel }, level => persister.Save(newLevel)))
                {
                    // Drops cached room group data, clears the project selection, selects the new
                    // level and puts focus on the room function tree for it.
                    cache.ClearCache<RoomGroup>();
                    Scope.For<ProjectEntity>().Selection.Clear();
                    Scope.For<RoomLevel>().Selection.Set(newLevel);
                    Scope.Focus.Set<RoomFunctionTreeViewModel, RoomLevel>();
                }
            }
        }

        /// <summary>
        /// Looks up the structure name for a level created under the first selected room level.
        /// Null disables the command.
        /// </summary>
        private RoomFunctionStructureName FindName()
        {
            var room = Scope.For<RoomLevel>().Selection.Get().FirstOrDefault();
            return this.nameLocator.FindRoomLevelNameForChildLevel(room);
        }

        /// <summary>
        /// Number and Name each pass only when their value, cast to string, is neither null nor
        /// empty.
        /// </summary>
        private Dictionary<Infrastructure.Property.Model.IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> ValidateRules(Infrastructure.ORM.Property.Mapper.IItemPropertyMapper<RoomLevel> mapper)
        {
            var ruleList = new Dictionary<Infrastructure.Property.Model.IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>();

            var numberProperty = mapper.GetProperty(x => x.Number);
            ruleList[numberProperty] = model => !string.IsNullOrEmpty((string)model.Value);

            var descriptionProperty = mapper.GetProperty(x => x.Name);
            ruleList[descriptionProperty] = model => !string.IsNullOrEmpty((string)model.Value);

            return ruleList;
        }

        /// <summary>
        /// The dialog shows only the Number and Name properties, in that order.
        /// </summary>
        private IDisplayablePropertiesGroupCollection DialogProperties(IItemPropertyMapper<RoomLevel> mapper)
        {
            return DisplayablePropertiesGroupCollection.CreateFromDefinitions(new[] {
                mapper.GetProperty(x => x.Number),
                mapper.GetProperty(x => x.Name)
                });
        }
    }
}
