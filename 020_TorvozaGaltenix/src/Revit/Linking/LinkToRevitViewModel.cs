/*
 * Drives a panel that links the single element currently selected in Revit. Load picks the first
 * linker from the provider that accepts the selection and sets the selection and button texts;
 * Unload clears the linker and the selection text. LinkCommand is enabled only when exactly one
 * element is selected and the current linker can link it. When the selection provider reports that
 * a configuration is needed, running the command first adds the element's category to the current
 * categories in a queued Revit task and links there. Otherwise it links directly. Each method
 * rereads the selection from the mediator instead of caching it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.Panel;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Autodesk.Revit.UI;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.Revit.Linking
{
    public class LinkToRevitViewModel : ViewModelBase<IView>, IViewModelFirstViewModelBase, IViewModelBase
    {
        /// <summary>
        /// Source of the current external selection, read through
        /// For&lt;ExternalSelection&gt;().Selection.Get() each time it is needed.
        /// </summary>
        private readonly Mediator scope;
        private readonly ILinkerProvider linkerProvider;
        private readonly Lazy<IExternalSelectionProvider> externalSelectionProvider;

        private string selectionText;
        private IElementLinker currentLinker;
        private string linkButtonText;

        public LinkToRevitViewModel(LinkToRevitView view,
                                    Mediator scope,
                                    Lazy<IExternalSelectionProvider> externalSelectionProvider,
                                    ILinkerProvider linkerProvider) : base(view)
        {
            this.scope = scope;
            this.externalSelectionProvider = externalSelectionProvider;
            this.linkerProvider = linkerProvider;

            this.LinkCommand = new DelegateCommand(LinkCurrentExternalSelection, CanLinkCurrentExternalSelection);
        }

        public DelegateCommand LinkCommand { get; }

        public string SelectionText
        {
            get
            {
                return this.selectionText;
            }
            set
            {
                this.selectionText = value;
                this.Notify(nameof(SelectionText));
            }
        }

        public string LinkButtonText
        {
            get
            {
                return this.linkButtonText;
            }
            set
            {
                this.linkButtonText = value;
                this.Notify(nameof(LinkButtonText));
            }
        }

        /// <summary>
        /// Null when the selection does not hold exactly one element or when no linker accepts it;
        /// the setter notifies so bindings update.
        /// </summary>
        public IElementLinker CurrentLinker
        {
            get
            {
                return this.currentLinker;
            }
            private set
            {
                this.currentLinker = value;
                this.Notify(nameof(CurrentLinker));
            }
        }

        public void Unload()
        {
            this.CurrentLinker = null;
            this.SelectionText = string.Empty;
        }

        public void Load()
        {
            this.DetermineLinker();

            // DetermineLinker may have replaced CurrentLinker, so the command's enabled state has
            // to be re-queried after it.
            this.LinkCommand.RaiseCanExecuteChanged();
        }

        public void LinkCurrentExternalSelection(object unused)
        {
            var revitSyselectedElements = this.scope.For<ExternalSelection>()
                .Selection
                .Get()
                .Select(selection => selection.Item.ExternalElement)
                .AsList();
            // Zero or several selected elements make the command do nothing, because the linkers
            // work on a single element.
            if (revitSyselectedElements.Count != 1)
            {
                return;
            }

            // In this branch the link is made inside the task queued by EnableCategoryAndLink, so
            // this method returns before the link exists.
            if (this.externalSelectionProvider.Value.GetNeedConfigurationToBeLinkedStatus())
            {
                this.EnableCategoryAndLink(revitSyselectedElements);

                return;
            }

            this.CurrentLinker.Link(revitSyselectedElements.Single());
        }

        public bool CanLinkCurrentExternalSelection(object unused)
        {
            if (this.CurrentLinker == null)
            {
                return false;
            }

            var revitSelectedElements = this.scope.For<ExternalSelection>()
                .Selection
                .Get()
                .Select(ds => ds.Item.ExternalElement)
                .AsList();
            if (revitSelectedElements.Count != 1)
            {
                return false;
            }

            return this.CurrentLinker.CanLink(revitSelectedElements.Single());
        }

        private void EnableCategoryAndLink(IList<IExternalItem> selectedRevitElements)
        {
            // An element without a category is skipped: no task is queued and nothing is linked.
            var categoryOwner = selectedRevitElements.Single() as IHaveCategory;
            if (categoryOwner != null)
            {
                GaltenixRevitPlugin.EnqueueOneTimeTask(uiApplication =>
                {
                    var commandData = new RevitIdlingCommandData(uiApplication.ActiveUIDocument.Document);
                    var defaultCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(commandData);
                    var currentCategories = RevitExternalArticleAttributeManager.GetAllCategories(commandData);
                    // The element's category is matched by its integer id against all categories
                    // of the document; if none matches, only the default categories are set.
                    var newCategory = currentCategories.FirstOrDefault(cat => cat.Id.IntegerValue == categoryOwner.CategoryId);
                    if (newCategory != null)
                    {
                        defaultCategories.Add(newCategory);
                    }

                    // Categories are passed by name only, and persistToFile is false, so this
                    // change to the current categories is not written to file.
                    RevitExternalArticleAttributeManager.SetCurrentCategories(defaultCategories.Select(cat => new CategoryRead { Name = cat.Name }), persistToFile: false);
                    this.CurrentLinker.Link(selectedRevitElements.Single());
                }, EmptyTaskOwner.Instance);
            }
        }

        private void DetermineLinker()
        {
            var revitSelectedElements = this.scope.For<ExternalSelection>()
                .Selection
                .Get()
                .Select(selection => selection.Item.ExternalElement)
                .AsList();   
            if (revitSelectedElements.Count != 1)
            {
                this.CurrentLinker = null;
                this.SelectionText = string.Empty;
                return;
            }

            // The first linker, in provider order, whose CanLink accepts the element is chosen. If
            // none does, CurrentLinker becomes null, but the selection text below is still set.
            this.CurrentLinker = this.linkerProvider.Linkers
                .FirstOrDefault(linker => linker.CanLink(revitSelectedElements.Single()));

            // With one element labelled "Door 12", the join yields just "Door 12", which is
            // inserted into the LANG_CAN_BE_LINKED text.
            this.SelectionText = Language.Language.GetLang("LANG_CAN_BE_LINKED", string.Join(", ", revitSelectedElements.Select(et => et.Label)));
            if (this.externalSelectionProvider.Value.GetNeedConfigurationToBeLinkedStatus())
            {
                this.LinkButtonText = Language.Language.GetLang("LANG_ENABLE_CATEGORY_AND_LINK");
                return;
            }

            this.LinkButtonText = Language.Language.GetLang("LANG_LINK_TO_GALTENIX");
        }
    }
}
