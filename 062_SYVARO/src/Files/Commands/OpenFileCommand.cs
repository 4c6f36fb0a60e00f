/*
 * A command that opens one selected file through the file service, and is enabled only when
 * exactly one saved file is selected and is readable by the current user.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Infrastructure.FileService;
using Torvoza.Galtenix.Language;

namespace SYVARO.Files.Commands
{
    public class OpenFileCommand : MidafenCommand
    {
        private readonly IUser user;
        private readonly IFileServicePreferences preferences;

        public OpenFileCommand(Mediator scope, IUser user, IFileServicePreferences preferences)
            : base(scope)
        {
            this.user = user;
            this.preferences = preferences;
        }

        public override string Title => Language.GetLang("LANG_OPEN");

        public override bool CanExecute(object parameter)
        {
            var selection = Scope.For<File>().Selection.Get().ToList();
            
            // Open only for exactly one saved file and when the user may read the file that
            // Execute opens; new files have nothing stored to open.
            return selection.Count == 1 && !selection.First().IsNew && (parameter as Domain.File ?? selection.First()).CanBeRead(user);
        }

        /// <summary>
        /// A file passed as the parameter takes precedence. Otherwise the first selected file is
        /// used, which CanExecute has checked to be the only one.
        /// </summary>
        public override void Execute(object parameter)
        {
            var file = parameter as Domain.File;
            if (file == null)
                file = Scope.For<File>().Selection.Get().First();
            new Services.FileService(preferences).OpenFile(file, Scope);
        }

        /// <summary>
        /// Needs no static permission; the read check is made per file in CanExecute.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
