/*
 * Moves the single selected file classification one position down. CanExecute requires an admin, a
 * selected item and the service's CanMoveDown approval. ExecuteCore takes the items returned by
 * MoveDown and saves them as one list through the scope's Edit pipeline.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Common.FileClassifications.Commands
{
    public class MoveFileClassificationPositionDownCommand : DesktopCommand
    {
        private readonly IFileClassificationService fileClassificationService;
        private readonly IUserPermission userPermission;

        public MoveFileClassificationPositionDownCommand(Mediator scope, IFileClassificationService fileClassificationService, IUserPermission userPermission) 
            : base(scope)
        {
            this.fileClassificationService = fileClassificationService;
            this.userPermission = userPermission;
            RefreshCanExecuteWhenSelectionChange<FileClassification>();
            // Item changes are watched as well, because a move alters positions without changing
            // the selection, so CanMoveDown has to be asked again.
            RefreshCanExecuteWhenItemChange<FileClassification>();
        }

        public override string Title 
            => Language.GetLang("LANG_DOWN");

        protected override bool CanExecuteCore(object parameter)
        {
            if (!userPermission.IsAdmin)
                return false;

            var selectedItem = Scope.For<FileClassification>().Selection.Get().OnlyOrDefault();
            // A null result disables the command before the service is consulted.
            if (selectedItem == null)
                return false;

            return fileClassificationService.CanMoveDown(selectedItem);
        }

        protected override void ExecuteCore(object parameter)
        {
            // First relies on CanExecute having found a selected item; with an empty selection it
            // would throw.
            var selectedFileClassification = Scope.For<FileClassification>().Selection.Get().First();

            var result = fileClassificationService.MoveDown(selectedFileClassification);

            // The whole list returned by MoveDown is saved in one service call inside the Edit
            // pipeline, rather than item by item.
            Scope.For<FileClassification>().Edit.ExecuteMany(result.AsList(), list => fileClassificationService.Save(list));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAdminRole(userPermission)
            };
        }
    }
}
