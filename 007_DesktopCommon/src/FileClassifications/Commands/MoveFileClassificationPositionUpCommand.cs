/*
 * Moves the single selected file classification one position up. CanExecute requires an admin, a
 * selected item and the service's CanMoveUp approval. ExecuteCore takes the items returned by
 * MoveUp and saves them as one list through the scope's Edit pipeline.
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
    public class MoveFileClassificationPositionUpCommand : DesktopCommand
    {
        private readonly IFileClassificationService fileClassificationService;
        private readonly IUserPermission userPermission;

        public MoveFileClassificationPositionUpCommand(Mediator scope, IFileClassificationService fileClassificationService, IUserPermission userPermission) 
               : base(scope)
        {
            this.fileClassificationService = fileClassificationService;
            this.userPermission = userPermission;
            RefreshCanExecuteWhenSelectionChange<FileClassification>();
            // Item changes are watched as well, since moving an item changes its position while
            // the selection stays the same, so CanMoveUp must be checked again.
            RefreshCanExecuteWhenItemChange<FileClassification>();
        }

        public override string Title 
            => Language.GetLang("LANG_UP");

        protected override bool CanExecuteCore(object parameter)
        {
            if (!userPermission.IsAdmin)
                return false;

            var selectedItem = Scope.For<FileClassification>().Selection.Get().OnlyOrDefault();
            // A null result disables the command without asking the service.
            if (selectedItem == null)
                return false;

            return fileClassificationService.CanMoveUp(selectedItem);
        }

        protected override void ExecuteCore(object parameter)
        {
            // First depends on CanExecute having found a selected item; an empty selection here
            // would throw.
            var selectedFileClassification = Scope.For<FileClassification>().Selection.Get().First();

            var result = fileClassificationService.MoveUp(selectedFileClassification);

            // All items returned by MoveUp are saved together by one service call inside the Edit
            // pipeline.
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
