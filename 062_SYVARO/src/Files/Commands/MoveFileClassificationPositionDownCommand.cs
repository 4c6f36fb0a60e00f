/*
 * Moves the single selected file classification one place down among its siblings by swapping its
 * Position with the nearest higher Position. Siblings are the parent's Subclassifications, or
 * every parentless classification from the service when there is no parent. CanExecute requires an
 * admin, exactly one selected item, and that the item is not already the highest-positioned
 * sibling. Execute swaps the two positions and saves both items through the scope's edit pipeline.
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
    public class MoveFileClassificationPositionDownCommand : MidafenCommand
    {
        private readonly IFileClassificationService classificationService;
        private readonly IUserPermission userPermission;

        public MoveFileClassificationPositionDownCommand(Mediator scope, IFileClassificationService classificationService, IUserPermission userPermission)
            : base(scope)
        {
            this.classificationService = classificationService;
            this.userPermission = userPermission;
        }

        public override string Title
        {
            get { return Language.GetLang ("LANG_DOWN"); }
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

            // A classification without a parent is compared with all root classifications, so the
            // move stays within one level.
            var siblings = (selection.Parent == null) ? (classificationService.GetAll().Where(x => x.Parent == null).ToList()) : selection.Parent.Subclassifications;

            if (!siblings.Any())
            {
                return false;
            }

            // The command is disabled when the selection already holds the highest Position. For
            // example, with siblings at 1, 2 and 5, only the item at 5 is blocked.
            return siblings.OrderByDescending(x => x.Position).First().Id != selection.Id;
        }

        public override void Execute(object parameter)
        {
            var selection = Scope.For<FileClassification>().Selection.Get().First();
            var siblings = selection.Parent == null ? classificationService.GetAll().Where(x => x.Parent == null) : selection.Parent.Subclassifications;

            // The neighbour below is the sibling with the smallest Position that is still greater
            // than the selection's. A sibling with an equal Position is never chosen.
            var sibling = siblings
                .Where(x => x.Position > selection.Position)
                .OrderBy(x => x.Position)
                .FirstOrDefault();

            // If there is no higher sibling, the method returns without changing anything.
            if (sibling == null)
            {
                return;
            }

            var persister = new DbItemPersister<FileClassification>(null);

            // The two values are swapped. For example, a selection at 2 and a sibling at 5 end up
            // at 5 and 2.
            var temp = selection.Position;
            selection.Position = sibling.Position;
            sibling.Position = temp;

            // Both items go through Edit.Execute one at a time, each with persister.Save, so each
            // one is saved and handled as its own edit.
            new List<FileClassification> { selection, sibling }.
                ForEach(x => Scope.For<FileClassification>().Edit.Execute(new[] { x }, persister.Save));
        }

        /// <summary>
        /// The static check matches the IsAdmin test in CanExecute.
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
