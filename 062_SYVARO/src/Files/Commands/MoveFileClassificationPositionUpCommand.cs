/*
 * Moves the single selected file classification one place up among its siblings by swapping its
 * Position with the nearest lower Position. Siblings are the parent's Subclassifications, or every
 * parentless classification from the service for a root item. CanExecute requires an admin,
 * exactly one selected item, and that the item is not already the lowest-positioned sibling.
 * Execute swaps the two positions and saves both items through the scope's edit pipeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Files;
using Infrastructure.ORM.Persistence;
using Torvoza.Galtenix.Language;


namespace SYVARO.Files.Commands
{
    public class MoveFileClassificationPositionUpCommand : MidafenCommand
    {
        private readonly IFileClassificationService classificationService;
        private readonly IUserPermission userPermission;

        public MoveFileClassificationPositionUpCommand(Mediator scope, IFileClassificationService classificationService, IUserPermission userPermission)
            : base(scope)
        {
            this.classificationService = classificationService;
            this.userPermission = userPermission;
        }

        public override string Title
        {
            get { return Language.GetLang ("LANG_UP"); }
        }

        public override bool CanExecute(object parameter)
        {
            if (!userPermission.IsAdmin)
            {
                return false;
            }

            // With zero or several classifications selected, the move is disabled.
            if (Scope.For<FileClassification>().Selection.Get().Count() != 1)
            {
                return false;
            }

            var selection = Scope.For<FileClassification>().Selection.Get().First();

            // Root classifications are compared only with other roots, and child classifications
            // only with their parent's Subclassifications.
            var siblings = (selection.Parent == null) ? (classificationService.GetAll().Where(x => x.Parent == null).ToList()) : selection.Parent.Subclassifications;

            if (!siblings.Any())
            {
                return false;
            }

            // The command is disabled when the selection already holds the lowest Position. For
            // example, with siblings at 1, 2 and 5, only the item at 1 is blocked.
            return siblings.OrderBy(x => x.Position).First().Id != selection.Id;
        }

        public override void Execute(object parameter)
        {
            var selection = Scope.For<FileClassification>().Selection.Get().First();
            var siblings = selection.Parent == null ? classificationService.GetAll().Where(x => x.Parent == null) : selection.Parent.Subclassifications;

            // The neighbour above is the sibling with the largest Position below the selection's.
            // A sibling with an equal Position is never chosen.
            var sibling = siblings
                .Where(x => x.Position < selection.Position)
                .OrderByDescending(x => x.Position)
                .FirstOrDefault();

            // If there is no lower sibling, the method returns without changing anything.
            if (sibling == null)
            {
                return;
            }

            var persister = new DbItemPersister<FileClassification>(null);

            // The two values are swapped. For example, a selection at 5 and a sibling at 2 end up
            // at 2 and 5.
            var temp = selection.Position;
            selection.Position = sibling.Position;
            sibling.Position = temp;

            // Each of the two items is sent through Edit.Execute on its own, using persister.Save.
            new List<FileClassification> { selection, sibling }.
                ForEach(x => Scope.For<FileClassification>().Edit.Execute(new[] { x }, persister.Save));
        }

        /// <summary>
        /// The static check mirrors the IsAdmin test in CanExecute.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAdminRole (userPermission),
            };
        }
    }
}
