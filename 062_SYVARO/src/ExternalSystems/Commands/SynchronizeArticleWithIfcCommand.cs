/*
 * A menu command that sends the selected articles to IFC by their ids. CanExecute looks only at
 * the first selected article: it must exist, be saved, and have a UserPermission ordered at or
 * below ReadOnly. Execute then sends every selected article, not just the first.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Article = Domain.Article;

namespace SYVARO.ExternalSystems.Commands
{
    public class SynchronizeArticleWithIfcCommand : MidafenCommand
    {
        public SynchronizeArticleWithIfcCommand(Mediator scope) : base(scope)
        {
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_IFC_SYNC"); }
        }

        public override bool CanExecute(object parameter)
        {
            var selected = Scope.For<Article>().Selection.Get();

            var article = selected.FirstOrDefault();

            if (article == null || article.IsNew) return false;
            return article.UserPermission <= AccessLevelType.ReadOnly;
        }

        public override void Execute(object parameter)
        {
            var selected = Scope.For<Article>().Selection.Get();

            if (selected == null || selected.Count == 0) return;

            var project = ProjectBase.CurrentInstance;

            // The ids are boxed into an object array, so three selected articles give a
            // three-element array passed in a single call.
            new IfcArticleWriter(project).IfcSyncArticlesById(selected.Select(x => (object)x.Id).ToArray());
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
