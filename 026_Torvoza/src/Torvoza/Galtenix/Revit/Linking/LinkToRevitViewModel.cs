/*
 * Backs the link panel: it takes the single current Revit selection, picks the first linker that
 * accepts it and exposes a command that links it. Load must run to choose CurrentLinker and
 * refresh the command's enabled state, and Unload clears the linker and the selection text. The
 * selection is read fresh from the ExternalSelection channel of the shared Mediator in each method
 * rather than stored in a field. When the selection provider reports that a configuration is
 * needed, linking first sets the document's categories in a deferred Revit task and then calls the
 * linker inside that same task.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.Panel;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.Model;
using Languages;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;

#endregion

namespace Torvoza.Galtenix.Revit.Linking
{
    using Language = Languages.Language;
    /// <summary>
    /// ViewModel to be used with <see cref="LinkToRevitView"/> View
    /// </summary>
    public class LinkToRevitViewModel : ViewModelBase<IView>, IViewModelFirstViewModelBase
    {
        #region Fields

        private readonly Mediator scope;
        /// <summary>
        /// Supplies the candidate linkers, which are tried in order.
        /// </summary>
        private readonly ILinkerProvider linkerProvider;
        /// <summary>
        /// Lazy, so the provider is only resolved when Load or the link command first queries it.
        /// </summary>
        private readonly Lazy<IExternalSelectionProvider> externalSelectionProvider;
        private string selectionText;
        /// <summary>
        /// Null when the selection is not exactly one item or no linker accepts it; the command
        /// stays disabled while it is null.
        /// </summary>
        private IElementLinker currentLinker;
        private string linkButtonText;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkToRevitViewModel"/> class.
        /// </summary>
        public LinkToRevitViewModel(LinkToRevitView view, Mediator scope, Lazy<IExternalSelectionProvider> externalSelectionProvider, ILinkerProvider linkerProvider)
            : base(view)
        {
            this.scope = scope;
            this.externalSelectionProvider = externalSelectionProvider;
            this.linkerProvider = linkerProvider;
            // The command only re-queries CanLinkCurrentExternalSelection when
            // RaiseCanExecuteChanged is called, which Load does.
            LinkCommand = new DelegateCommand(LinkCurrentExternalSelection, CanLinkCurrentExternalSelection);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the link command
        /// </summary>
        public DelegateCommand LinkCommand { get; }

        /// <summary>
        /// SelectionText
        /// </summary>
        public string SelectionText
        {
            get => selectionText;
            set
            {
                selectionText = value;
                Notify("SelectionText");
            }
        }

        public string LinkButtonText
        {
            get => linkButtonText;
            set
            {
                linkButtonText = value;
                Notify("LinkButtonText");
            }
        }

        public IElementLinker CurrentLinker
        {
            get { return currentLinker; }
            private set
            {
                currentLinker = value;
                Notify("CurrentLinker");
            }
        }

        #endregion

        #region Public methods

        public void Unload()
        {
            CurrentLinker = null;
            SelectionText = string.Empty;
        }

        /// <summary>
        /// The linker is chosen first and the command is notified afterwards, so a bound button
        /// re-evaluates against the new CurrentLinker.
        /// </summary>
        public void Load()
        {
            DetermineLinker();
            LinkCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Commands

        /// <summary>
        /// The parameter is ignored, and the selection is re-read rather than trusted from
        /// CanExecute, so the method returns silently unless exactly one element is selected.
        /// </summary>
        public void LinkCurrentExternalSelection(object unused)
        {
            var selectedRevitElements = scope.For<ExternalSelection>().Selection.Get().Select(selection => selection.Item.ExternalElement).AsList();
            if (selectedRevitElements.Count != 1)
            {
                return;
            }
            // The configuration status is queried again here, so it can differ from what
            // LinkButtonText showed when Load ran.
            if (externalSelectionProvider.Value.GetNeedConfigurationToBeLinkedStatus())
            {
                EnableCategoryAndLink(selectedRevitElements);
            }
            else
            {
                // This relies on CanExecute having required a non-null CurrentLinker.
                CurrentLinker.Link(selectedRevitElements.Single());
            }
        }

        /// <summary>
        /// Enabled only when a linker is chosen and exactly one selected element is accepted by it,
        /// e.g. two selected instances disable the command even if each could be linked.
        /// </summary>
        public bool CanLinkCurrentExternalSelection(object unused)
        {
            if (CurrentLinker == null)
            {
                return false;
            }
            var selectedRevitElements = scope.For<ExternalSelection>().Selection.Get().Select(ds => ds.Item.ExternalElement).AsList();
            return selectedRevitElements.Count == 1 && CurrentLinker.CanLink(selectedRevitElements.Single());
        }

        private void EnableCategoryAndLink(IList<IExternalItem> selectedRevitElements)
        {
            IExternalItem selectedItem = selectedRevitElements.Single();
            // Items that carry no category are ignored silently, and no link happens for them.
            if (!(selectedItem is IHaveCategory))
            {
                return;
            }
            GaltenixRevitPlugin.EnqueueOneTimeTask(uiApplication =>
            {
                // Unload may clear the linker between enqueueing and running the task, so the task
                // stops here in that case.
                if (CurrentLinker == null)
                {
                    return;
                }
                RevitIdlingCommandData commandData = new RevitIdlingCommandData(uiApplication.ActiveUIDocument.Document);
                // Starts from the default categories and adds the selected item's category,
                // matched by integer id against all categories; if nothing matches, only the
                // defaults are set.
                IList<Autodesk.Revit.DB.Category> categoriesToAdd = RevitExternalArticleAttributeManager.GetDefaultCategories(commandData);

                IList<Autodesk.Revit.DB.Category> categoriesToSearch = RevitExternalArticleAttributeManager.GetAllCategories(commandData);
                Autodesk.Revit.DB.Category preserveCategory = categoriesToSearch.FirstOrDefault(cat => cat.Id.IntegerValue == ((IHaveCategory)selectedItem).CategoryId);
                if (preserveCategory != null)
                {
                    categoriesToAdd.Add(preserveCategory);
                }
                //Add new categories
                RevitExternalArticleAttributeManager.SetCurrentCategories(categoriesToAdd.Select(cat => new CategoryRead { Name = cat.Name }), false);

                //Link after
                CurrentLinker.Link(selectedRevitElements.Single());
            });
        }

        #endregion

        private void DetermineLinker()
        {
            var selectedRevitElements = scope.For<ExternalSelection>().Selection.Get().Select(selection => selection.Item.ExternalElement).AsList();
            if (selectedRevitElements.Count != 1)
            {
                CurrentLinker = null;
                SelectionText = string.Empty;
                return;
            }
            // The first linker whose CanLink accepts the element wins, and the result is null when
            // none accepts it.
            CurrentLinker = linkerProvider.Linkers.FirstOrDefault(linker => linker.CanLink(selectedRevitElements.Single()));

            // SelectionText is set even when no linker was found, listing the element's label.
            SelectionText = Language.GetLang("LANG_CAN_BE_LINKED", string.Join(", ", selectedRevitElements.Select(et => et.Label)));
            LinkButtonText = externalSelectionProvider.Value.GetNeedConfigurationToBeLinkedStatus() ? Language.GetLang("LANG_ENABLE_CATEGORY_AND_LINK") : Language.GetLang("LANG_LINK_TO_GALTENIX");
        }
    }
}
