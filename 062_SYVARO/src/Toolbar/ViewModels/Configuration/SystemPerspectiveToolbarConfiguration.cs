/*
 * Supplies the system perspective's toolbar by delegation. BuildMenu constructs an
 * ArticlePerspectiveToolbarConfiguration from the stored dependencies and returns that object's
 * BuildMenu result unchanged. The constructor only keeps its twelve arguments. The stored
 * ProjectBase is cast to the Torvoza Project class each time BuildMenu runs. A new delegate is
 * created per call, so nothing built by one call is reused by the next.
 */
using System.Collections.Generic;
using Infrastructure.FileService;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using SYVARO.MainWindow.Layout;

namespace SYVARO.Toolbar.ViewModels.Configuration
{
    using Desktop.Common.Commands;
    using Desktop.Common.Notification;
    using Desktop.Common.Toolbar;
    using Desktop.Common.Toolbar.Controls;
    using Domain.Services;
    using IComponentFactory = Domain.Services.Components.IComponentFactory;
    using Domain.Services.Files;
    using Infrastructure.Data;
    using Project = Torvoza.Galtenix.Classes.Project;
    /// <summary>
    /// Holds no tab definitions of its own. Any change to the article configuration's constructor
    /// parameters must be matched in BuildMenu here.
    /// </summary>
    public class SystemPerspectiveToolbarConfiguration : IToolbarConfiguration
    {
        /// <summary>
        /// Desktop.Common mediator; its type differs from perspectiveScope below, and both are
        /// forwarded.
        /// </summary>
        private readonly Mediator scope;
        /// <summary>
        /// Kept as ProjectBase and narrowed to Project only inside BuildMenu.
        /// </summary>
        private readonly ProjectBase projectBase;
        private readonly IComponentFactory componentFactory;
        private readonly IFileServicePreferences preferences;
        private readonly IArticleSwapper swapper;
        private readonly IIfcConnectionStatus ifcConnectionStatus;
        private readonly ISqlExecuter executer;
        private readonly IFileClassificationService classificationService;
        private readonly LayoutMenuProvider layoutMenuProvider;
        private readonly IMenuItemProvider reportMenuItemProvider;
        private readonly ICommandFactory commandFactory;
        /// <summary>
        /// Frontend.Infrastructure mediator, a separate type from scope; it is passed last to the
        /// article configuration.
        /// </summary>
        private readonly Frontend.Infrastructure.Notification.Mediator perspectiveScope;

        public SystemPerspectiveToolbarConfiguration(Mediator scope,
                                                     ProjectBase project,
                                                     IComponentFactory componentFactory,
                                                     IFileServicePreferences preferences,
                                                     IArticleSwapper swapper,
                                                     IIfcConnectionStatus ifcConnectionStatus,
                                                     ISqlExecuter executer,
                                                     IFileClassificationService classificationService,
                                                     LayoutMenuProvider layoutMenuProvider,
                                                     Desktop.Common.Toolbar.Controls.IMenuItemProvider reportMenuItemProvider,
                                                     ICommandFactory commandFactory,
                                                     Frontend.Infrastructure.Notification.Mediator perspectiveScope)
        {
            // Only assignments; no argument is validated, so a null surfaces only when the
            // delegate uses it.
            this.scope = scope;
            this.projectBase = project;
            this.componentFactory = componentFactory;
            this.preferences = preferences;
            this.swapper = swapper;
            this.ifcConnectionStatus = ifcConnectionStatus;
            this.executer = executer;
            this.classificationService = classificationService;
            this.layoutMenuProvider = layoutMenuProvider;
            this.reportMenuItemProvider = reportMenuItemProvider;
            this.commandFactory = commandFactory;
            this.perspectiveScope = perspectiveScope;
        }

        /// <summary>
        /// The cast to the Project alias happens here on every call, so a ProjectBase that cannot
        /// be converted fails in BuildMenu, not at construction.
        /// </summary>
        public IEnumerable<ToolbarTabViewModel> BuildMenu()
        {
            // Arguments are passed in the order the article configuration's constructor declares
            // them; the result is that configuration's tab list, returned unchanged.
            return new ArticlePerspectiveToolbarConfiguration(scope,
                                                              (Project)projectBase,
                                                              componentFactory,
                                                              preferences,
                                                              swapper,
                                                              ifcConnectionStatus,
                                                              executer,
                                                              classificationService,
                                                              layoutMenuProvider,
                                                              reportMenuItemProvider,
                                                              commandFactory,
                                                              perspectiveScope).BuildMenu();
        }
    }
}
