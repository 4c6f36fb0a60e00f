/*
 * Copies the one selected Image to the system clipboard as a bitmap converted from its raw Data
 * bytes. The command is enabled only while exactly one image is selected, and it declares no
 * minimum permissions, so copying needs no right beyond what the base command checks.
 */
namespace Desktop.Common.Images.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using Common.Commands;
    using Common.Notification;

    using Domain;

    using Frontend.Infrastructure.Images;

    using Torvoza.Galtenix.Language;

    public class CopyCommand : MidafenCommand
    {
        #region Constructors and Destructors

        public CopyCommand(Mediator scope)
            : base(scope)
        {
            this.Title = Language.GetLang("LANG_COPY");
        }

        #endregion

        #region Public Properties

        public override string Title { get; }

        #endregion

        #region Public Methods and Operators

        public override bool CanExecute(object parameter)
        {
            // Two or more selected images disable copying, as does none.
            return this.Scope.For<Image>().Selection.Get().Count == 1;
        }

        public override void Execute(object parameter)
        {
            var image = this.Scope.For<Image>().Selection.Get().FirstOrDefault();

            // With an empty selection FirstOrDefault gives null and nothing is copied.
            if (image == null)
            {
                return;
            }

            // A NotSupportedException raised while converting or copying is swallowed, so the
            // command ends without a message.
            try
            {
                Clipboard.SetImage(new ImageConverter().ToBitmapImage(image.Data));
            }
            catch (NotSupportedException)
            {
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// An empty list adds no static permission requirement for copying.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        #endregion
    }
}
