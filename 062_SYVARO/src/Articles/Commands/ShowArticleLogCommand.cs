/*
 * Opens the article log through an object that is supplied at runtime in the static
 * VulcanWindowSource, calling its GetArticleLogViewModel method by reflection. The call receives
 * the window object returned last time and the selected article's id, and its result is kept for
 * the next call. The command is always enabled and has no minimum permissions.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using SYVARO.Commands;
using Article = Domain.Article;

namespace SYVARO.Articles.Commands
{
    public class ShowArticleLogCommand : MidafenCommand
    {
        #region Members

        /// <summary>
        /// Result of the last GetArticleLogViewModel call; null until the first Execute, then
        /// passed back on each later call.
        /// </summary>
        private object logWindow;  

        #endregion

        #region Constructor

        public ShowArticleLogCommand(Mediator scope= null)
            : base(scope)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Shared by all instances and must be set before Execute, because the method lookup calls
        /// GetType on it.
        /// </summary>
        public static object VulcanWindowSource { get; set; }

        public override string Title { get { return Language.GetLang("LANG_SHOW_LOG"); } }

        #endregion

        #region Public

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            // Stays 0 when no article is selected, and 0 is then passed to the log method.
            int aId = 0;
            var selectedArticle = Scope.For<Article>().Selection.Get().FirstOrDefault();

            
            var generic = VulcanWindowSource.GetType().GetMethod("GetArticleLogViewModel");
            if(selectedArticle!=null)
            {
                aId = selectedArticle.Id;
            }
            var result = generic.Invoke(VulcanWindowSource, new object[] {logWindow, aId});
            if (logWindow == null || logWindow != result)
            {
                logWindow = result;
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        #endregion
    }
}
