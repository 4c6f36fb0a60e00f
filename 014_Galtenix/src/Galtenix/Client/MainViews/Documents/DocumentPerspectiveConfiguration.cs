/*
 * Configures the documents perspective on top of PerspectiveConfigurationBase, passing the
 * layouts, toolbar factory and focus rules through to the base with DocumentModule as its type.
 */
using Desktop.Common.Focus;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;
using Galtenix.Client.MainViews.Configuration;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;

namespace Galtenix.Client.MainViews.Documents
{
    class DocumentPerspectiveConfiguration : PerspectiveConfigurationBase
    {
        /// <summary>
        /// The typed factory converts to Func&lt;IToolbarConfiguration&gt; through delegate
        /// covariance, since DocumentPerspectiveToolbarConfiguration implements that interface.
        /// </summary>
        public DocumentPerspectiveConfiguration(Func<DocumentPerspectiveToolbarConfiguration> createToolbarConfiguration, DocumentPerspectiveFocusRules focusRules, Func<IEnumerable<Layout>> layouts) :
            base(layouts, ModuleType.DocumentModule, createToolbarConfiguration, focusRules)
        {
        }

        public override bool HasSidebarButton => true;
        public override int DesiredOrder => 5;
        public override string Title => Languages.Language.GetLang("LANG_DOCUMENTS");
        /// <summary>
        /// Combined with the base's fixed Control modifier, this binds Ctrl+5.
        /// </summary>
        public override Key KeybindingKey => Key.D5;
        /// <summary>
        /// No permission check at module level; the admin-only limit is applied to the
        /// classification group in the documents tab instead.
        /// </summary>
        public override bool AvailableToCurrentUser => true;
        public override string IconResourceName => "DocumentIcon";
    }
}
