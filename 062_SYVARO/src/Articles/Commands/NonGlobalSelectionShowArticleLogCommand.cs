/*
 * Opens a log view for an article passed as the command parameter, not taken from the global
 * selection. It invokes a method named GetArticleLogViewModel through reflection on the static
 * VulcanWindowSource object. The window returned last time is passed back into that call and the
 * new result is kept for the next run.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Frontend.Infrastructure.Commands;
using Torvoza.Galtenix.Language;

namespace SYVARO.Articles.Commands
{
    public class NonGlobalSelectionShowArticleLogCommand : MidafenCommand, ICanRaiseCanExecuteChanged
    {
        /// <summary>
        /// Holds the object returned by the last reflective call; null before the first execution.
        /// </summary>
        private object logWindow;

        public NonGlobalSelectionShowArticleLogCommand(Mediator scope) : base(scope)
        {
        }

        /// <summary>
        /// Must be set before Execute runs, because Execute looks the method up on this object's
        /// runtime type.
        /// </summary>
        public static object VulcanWindowSource
        {
            get;
            set;
        }

        public override string Title
        {
            get
            {
                return Language.GetLang("LANG_SHOW_LOG");
            }
        }

        public override bool CanExecute(object parameter)
        {
            // Exact type comparison, so an instance of a type derived from Article is rejected.
            return parameter != null && parameter.GetType() == typeof(Article);
        }

        public override void Execute(object parameter)
        {
            // we are using an parameter based approach
            if (parameter == null)
                return;

            var article = parameter as Article;

            if (article == null)
                return;

            int articleId = article.Id;

            // Arguments go in this order: the stored window, then the article id.
            object declaredLogWindow = VulcanWindowSource.GetType().GetMethod("GetArticleLogViewModel").Invoke(VulcanWindowSource, new object[] {logWindow, articleId});
            if (logWindow == null || logWindow != declaredLogWindow)
            {
                logWindow = declaredLogWindow;
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
