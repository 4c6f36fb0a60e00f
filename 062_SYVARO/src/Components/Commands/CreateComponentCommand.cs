/*
 * Creates a component occurrence from the single selected article, saves it and announces it to
 * the rest of the UI. CanExecute and Execute apply the same two checks to the article selection
 * held by the shared Mediator scope. Execute then builds the occurrence through the injected
 * factory for the injected project and persists it. Only after a successful save does it show the
 * system browser, fire an Add event and select the new occurrence.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Domain.Services.Component;

namespace SYVARO.Components.Commands {
    public class CreateComponentCommand : MidafenCommand {
        private readonly IComponentFactory componentFactory;
        private readonly IProject project;

        public CreateComponentCommand(Mediator scope, IComponentFactory componentFactory, IProject project)
            : base(scope) {
            this.componentFactory = componentFactory;
            this.project = project;
        }

        public override string Title => Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW_COMPONENT");

        public override bool CanExecute(object parameter) {
            bool hasValidSelection = this.HasValidSelection();
            bool hasSufficientPermissions = this.HasSufficientPermissions();

            return hasValidSelection && hasSufficientPermissions;
        }

        public override void Execute(object parameter) {
            // The checks are repeated because Execute can be called without a preceding CanExecute
            // call, and the steps below assume exactly one saved article is selected.
            if (!this.HasValidSelection() || !this.HasSufficientPermissions()) {
                return;
            }

            Article article = this.Scope.For<Article>().Selection.Get().FirstOrDefault();
            Occurrence occurrence = this.componentFactory.CreateComponentFromArticle(article, project, null);

            // If saving fails the method stops here, so no view is opened and no Add or selection
            // event refers to an unsaved occurrence.
            if (!new DbItemPersister<Occurrence>(null).Save(occurrence)) {
                return;
            }

            this.Notify(occurrence);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() {
            return new List<IStaticPermissionCheck> {
                new HasAtLeastLimitedEquipmentPermission((IUserPermission)Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser),
            };
        }

        private void Notify(Occurrence occurrence) {
            // Opens the system browser only when it is not already visible, then publishes the new
            // occurrence as added and makes it the current occurrence selection, in that order.
            if (!this.Scope.Views.IsVisible<SYVARO.Systems.SystemBrowser.SystemBrowserViewModel> ()) {
                this.Scope.Views.Show(typeof(SYVARO.Systems.SystemBrowser.SystemBrowserViewModel));
            }

            this.Scope.For<Occurrence>().Add.Fire(new[] { occurrence });
            this.Scope.For<Occurrence>().Selection.Set(occurrence);
        }

        private bool HasValidSelection() {
            var selection = this.Scope.For<Article>().Selection.Get();

            // Exactly one article must be selected and it must already be persisted (IsNew false),
            // so an empty or multiple selection disables the command.
            return selection.Count == 1 && selection.First().IsNew == false;
        }

        private bool HasSufficientPermissions() {
            // All returns true for an empty selection, so this check alone blocks nothing there;
            // HasValidSelection supplies the one-article requirement.
            return this.Scope.For<Article>().Selection.Get()
                .All(article => article.UserPermission <= PermissionLevel.Limited);
        }
    }
}
