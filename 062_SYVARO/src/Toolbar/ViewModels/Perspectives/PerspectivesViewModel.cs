/*
 * Builds the row of perspective buttons (articles, systems, documents, firms) that the current
 * user's rights allow, each tied to its default layout and to a delegate that builds its toolbar
 * from a perspective-specific configuration and focus rules. Every button gets ChangeLayout as its
 * callback, which switches the current perspective and the window's module, reconnects the scope
 * bridge to that module's mediator, fires LoadingLayout, moves the selection flag and fires
 * LoadedLayout. The public methods forward saving, default-loading and showing to the selected
 * button or the one matching a perspective type, and do nothing when there is no such button.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Desktop.Articles.Reports;
using Desktop.Common.Commands;
using Desktop.Common.Perspective;
using Desktop.Common.Reports;
using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.ViewModels;
using Desktop.Common.Notification;
using Domain;
using Domain.Services;
using Domain.Services.Component;
using Domain.Services.Files;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Framework.Commands;
using Infrastructure.Framework.Configuration;
using Infrastructure.Notification;
using Infrastructure.Preferences;
using Ninject;
using Ninject.Parameters;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.SYVARO.Reports;
using Torvoza.Galtenix.ORM;
using Telerik.Windows.Controls.Docking;
using SYVARO.MainWindow.Layout;
using SYVARO.Toolbar.ViewModels.Configuration;
using SYVARO.Toolbar.ViewModels.Configuration.FocusRules;
using SYVARO.Toolbar.Views;
using Torvoza.Galtenix.Library;

namespace SYVARO.Toolbar.ViewModels.Perspectives
{
    public class PerspectivesViewModel : BasePaneViewModel<PerspectivesView>
    {
        /// <summary>
        /// Fired by ChangeLayout as its last step, with the button that is flagged as selected once
        /// the flags have been updated.
        /// </summary>
        public WeakEvent<PerspectiveButtonViewModel> LoadedLayout = new WeakEvent<PerspectiveButtonViewModel>();
        /// <summary>
        /// Fired by ChangeLayout with the layout and toolbar it was given, before any selection
        /// flag changes, so handlers still see the previous button flagged.
        /// </summary>
        public WeakEvent<Layout, ViewModelBase> LoadingLayout = new WeakEvent<Layout, ViewModelBase>();
        private readonly IPerspectiveManager perspectiveManager;
        private readonly LayoutMenuProvider layoutMenuProvider;
        private readonly LayoutManager layoutManager;
        private readonly ISqlExecuter sqlExecuter;
        /// <summary>
        /// Made once from the window's scope and reconnected to a different module mediator on each
        /// layout change.
        /// </summary>
        private readonly PerspectiveScopeBridge scopeBridge;

        /// <summary>
        /// Each perspective's Layouts.First lookup throws if the layout manager holds no default
        /// layout for that perspective type, so construction then fails.
        /// </summary>
        public PerspectivesViewModel(PerspectivesView view, Mediator scope, Project project, IPerspectiveManager perspectiveManager, IIfcConnectionStatus ifcConnectionStatus, LayoutMenuProvider layoutMenuProvider, LayoutManager layoutManager, ISqlExecuter sqlExecuter)
            : base(view, scope)
        {
            this.sqlExecuter = sqlExecuter;
            this.perspectiveManager = perspectiveManager;
            this.layoutMenuProvider = layoutMenuProvider;
            this.layoutManager = layoutManager;
            // The order of the Add calls below fixes the list order: articles, systems, documents,
            // firms, skipping any that the rights exclude.
            this.Perspectives = new List<PerspectiveButtonViewModel>();
            this.scopeBridge = new PerspectiveScopeBridge(scope);

            // One preferences object, swapper and preference service are shared by every
            // configuration and button built below.
            Torvoza.Galtenix.Classes.FileServicePreferences fileServicePreferences = new Torvoza.Galtenix.Classes.FileServicePreferences();
            IArticleSwapper swapper = Configure.Instance.Container.Get<IArticleSwapper>();
            IUserPreferenceService userPreferenceService = Configure.Instance.Container.Get<IUserPreferenceService>();
            // This one executer, showing an error and cancelling the statement (the first
            // commit's ErrorHandling.Cancel, held nowhere: UI), is passed to the article, system and
            // document configurations; the companies toolbar uses the injected sqlExecuter
            // instead.
            SqlExecuter executer = new SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.UI);

            // The file classification service the program binds (its class is internal to
            // Domain.Services); none when nothing binds it.
            IFileClassificationService classificationService = Configure.Instance.Container.Get<IFileClassificationService>(true);

            //Article Perspective
            if ((int)project.CurrentUser.EquipmentRights < 4)
            {
                // Built only when the article perspective is allowed, and shared by the article
                // and system configurations, which both read components through it and the
                // UI-error executer.
                Domain.Services.Components.ComponentFactory componentFactory = new Domain.Services.Components.ComponentFactory(new Domain.Services.Components.PrimarySystemService(
                        ItemPropertyMapperFactory.Create<Domain.Occurrence>(),
                        executer,
                        project));

                // The article perspective's report menu (the current generation's provider, made in
                // that perspective).
                IMenuItemProvider reportMenuItemProvider = Frontend.Infrastructure.DI.Container.NinjectInstance.Kernel.Get<IArticleReportMenuItemProvider>(
                        new Parameter("module", ModuleType.Articles, true));

                // Each button receives its type, view, localized caption, default layout, a
                // toolbar-building delegate, the ChangeLayout callback and the user preference
                // service; the delegate closes over the locals above, so every toolbar it builds
                // shares them.
                this.Perspectives.Add(
                    new PerspectiveButtonViewModel(
                        PerspectiveTypes.Articles,
                        new PerspectiveButtonView(),
                        Language.GetLang("LANG_ARTICLES"),
                        this.layoutManager.Layouts.First(l => l.ForPerspective == PerspectiveTypes.Articles && l.IsDefaultForType),
                        () => new ToolbarViewModel(
                            new ToolbarView(),
                            Scope,
                            new ArticlePerspectiveToolbarConfiguration(
                                scope,
                                project,
                                componentFactory,
                                fileServicePreferences,
                                swapper,
                                ifcConnectionStatus,
                                executer,
                                classificationService,
                                layoutMenuProvider,
                                reportMenuItemProvider,
                                new PerspectiveCommandFactory(Frontend.Infrastructure.DI.Container.NinjectInstance, ModuleType.Articles),
                                MediatorList.Instance.GetOrAdd(ModuleType.Articles)),
                            new ArticlePerspectiveFocusRules(),
                            project),
                        ChangeLayout,
                        userPreferenceService));

                //SystemPerspective
                if (project.CurrentUser.SystemRights < PermissionLevel.None)
                {
                    // Reached only inside the equipment-rights check, so systems also requires the
                    // article perspective; the system rights must additionally be below
                    // PermissionLevel.None.
                    this.Perspectives.Add(
                        new PerspectiveButtonViewModel(
                            PerspectiveTypes.Systems,
                            new PerspectiveButtonView(),
                            Language.GetLang("LANG_SYSTEMS"),
                            this.layoutManager.Layouts.First(l => l.ForPerspective == PerspectiveTypes.Systems && l.IsDefaultForType),
                            () => new ToolbarViewModel(
                                new ToolbarView(),
                                Scope,
                                new SystemPerspectiveToolbarConfiguration(
                                    scope,
                                    project,
                                    componentFactory,
                                    fileServicePreferences,
                                    swapper,
                                    ifcConnectionStatus,
                                    executer,
                                    classificationService,
                                    layoutMenuProvider,
                                    reportMenuItemProvider,
                                    new PerspectiveCommandFactory(Frontend.Infrastructure.DI.Container.NinjectInstance, ModuleType.Systems),
                                    MediatorList.Instance.GetOrAdd(ModuleType.Systems)),
                                new SystemPerspectiveFocusRules(),
                                project),
                            ChangeLayout,
                            userPreferenceService));
                }
            }

            //DocumentPerspective
            this.Perspectives.Add(
                new PerspectiveButtonViewModel(
                    PerspectiveTypes.Documents,
                    new PerspectiveButtonView(),
                    Language.GetLang("LANG_DOCUMENTS"),
                    this.layoutManager.Layouts.First(l => l.ForPerspective == PerspectiveTypes.Documents && l.IsDefaultForType),
                    () => new ToolbarViewModel(
                        new ToolbarView(),
                        Scope,
                        new DocumentPerspectiveToolbarConfiguration(
                            scope,
                            project.CurrentUser,
                            fileServicePreferences,
                            executer,
                            project,
                            classificationService,
                            new PerspectiveCommandFactory(Frontend.Infrastructure.DI.Container.NinjectInstance, ModuleType.Docs)),
                        new DocumentPerspectiveFocusRules(),
                        project),
                    ChangeLayout,
                    userPreferenceService));

            //FirmPerspective
            if ((int)project.CurrentUser.EquipmentRights < 4)
            {
                // Gated by the same equipment-rights check as articles; unlike the others, its
                // configuration uses the injected sqlExecuter.
                this.Perspectives.Add(
                    new PerspectiveButtonViewModel(
                        PerspectiveTypes.Firms,
                        new PerspectiveButtonView(),
                        Language.GetLang("LANG_COMPANY"),
                        this.layoutManager.Layouts.First(l => l.ForPerspective == PerspectiveTypes.Firms && l.IsDefaultForType),
                        () => new ToolbarViewModel(
                            new ToolbarView(),
                            Scope,
                            new FirmsPerspectiveToolbarConfiguration(scope, project.CurrentUser, this.sqlExecuter),
                            new FirmsPerspectiveFocusRules(),
                            project),
                        ChangeLayout,
                        userPreferenceService));
            }
        }

        /// <summary>
        /// Get-only, yet the list itself stays mutable; it is filled only in the constructor shown
        /// here.
        /// </summary>
        public IList<PerspectiveButtonViewModel> Perspectives { get; }

        /// <summary>
        /// Exposes the same list instance, with no copy, as a read-only sequence.
        /// </summary>
        public IEnumerable<PerspectiveButtonViewModel> PerspectiveButtonViewModels => this.Perspectives;

        /// <summary>
        /// Saves into whichever button is flagged selected; with none selected, for example before
        /// the first ChangeLayout, nothing is saved.
        /// </summary>
        public void UpdateLayout(string layout)
        {
            var currentlySelected = this.Perspectives.FirstOrDefault(x => x.IsSelected);
            currentlySelected?.SaveLayout(layout);
        }

        /// <summary>
        /// Delegates to the selected button and is a no-op when none is selected.
        /// </summary>
        public void LoadDefaultLayoutOnSelected()
        {
            var currentlySelected = this.Perspectives.FirstOrDefault(x => x.IsSelected);
            currentlySelected?.LoadDefaultLayout();
        }

        /// <summary>
        /// Matches on perspective type, so asking for a perspective the user's rights left out (say
        /// Firms with equipment rights 4 or more) does nothing.
        /// </summary>
        public void ShowPerspective(PerspectiveTypes perspectiveTypeKey)
        {
            this.Perspectives.FirstOrDefault(x => x.PerspectiveType == perspectiveTypeKey)?.LoadThisLayout();
        }

        /// <summary>
        /// Sealed to an empty name, so subclasses cannot give this pane a name.
        /// </summary>
        protected sealed override string PaneName => string.Empty;

        /// <summary>
        /// Intentionally empty; gaining focus triggers no work in this pane.
        /// </summary>
        protected override void Focused()
        {

        }

        /// <summary>
        /// The callback shared by every button; the steps run in a fixed order: the perspective and
        /// module are set first, then focus is cleared and the bridge reconnected, then
        /// LoadingLayout is raised before the flags change and LoadedLayout after.
        /// </summary>
        private void ChangeLayout(PerspectiveButtonViewModel button, Layout layout, ViewModelBase toolbar)
        {
            this.perspectiveManager.CurrentPerspective = button.PerspectiveType;
            // The window's panes are made in the perspective its toolbar's commands act in (the
            // module each PerspectiveCommandFactory above is given; ModuleType names the
            // perspectives in PerspectiveTypes' order), so both share that perspective's mediator.
            this.Scope.Views.Module = (ModuleType)button.PerspectiveType;

            // Clears the window scope's focus before the bridge is connected to the new module's
            // mediator.
            this.Scope.Focus.Clear();
            // 062's own commands and rules read the window's scope: the selection and focus the
            // panes set on that perspective's mediator are handed on to it, and what the commands
            // put on the scope goes back to the panes.
            this.scopeBridge.Connect(MediatorList.Instance.GetOrAdd(this.Scope.Views.Module));
            this.LoadingLayout.Fire(layout, toolbar);
            // Flags exactly the buttons whose type matches; since each type is added once, picking
            // Systems sets only the systems button and clears articles, documents and firms.
            this.Perspectives.ForEach(x => x.IsSelected = button.PerspectiveType == x.PerspectiveType);
            // FirstOrDefault returns the button just flagged, so handlers get the newly selected
            // perspective.
            this.LoadedLayout.Fire(this.Perspectives.FirstOrDefault(x => x.IsSelected));
        }
    }
}
