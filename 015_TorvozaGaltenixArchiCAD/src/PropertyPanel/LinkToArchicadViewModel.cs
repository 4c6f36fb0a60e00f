/*
 * Backs the view that offers to link one selected ArchiCAD element. Load reads the mediator's
 * external selection and picks the first linker that accepts the single selected element. It then
 * sets the selection and button texts and refreshes the link command; Unload clears the linker and
 * text. The command rechecks the live selection each time it is evaluated or run, and links only
 * when exactly one element is selected and a linker was found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.Panel;
using Collections = System.Collections;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Integration.Concepts.Model;
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel;
using Language = Languages.Language;

internal class LinkToArchicadViewModel : ViewModelBase<IView>, IViewModelFirstViewModelBase
{
    public LinkToArchicadViewModel(ILinkToArchicadView view, Mediator scope, Lazy<IExternalSelectionProvider> externalSelectionProvider, ILinkerProvider linkerProvider) : base(view)
    {
        this.scope = scope;
        this.externalSelectionProvider = externalSelectionProvider;
        this.linkerProvider = linkerProvider;
        LinkCommand = new ACDelegateCommand(LinkCurrentExternalSelection, CanLinkCurrentExternalSelection);
    }

    public string SelectionText
    {
        get
        {
            return selectionText;
        }
        set
        {
            selectionText = value;
            // Change notifications use literal property names, so a renamed property needs its
            // string changed too.
            Notify("SelectionText");
        }
    }

    public string LinkButtonText
    {
        get
        {
            return linkButtonText;
        }
        set
        {
            linkButtonText = value;
            Notify("LinkButtonText");
        }
    }

    public ACDelegateCommand LinkCommand { get; }

    public IElementLinker CurrentLinker
    {
        get
        {
            return currentLinker;
        }
        private set
        {
            currentLinker = value;
            Notify("CurrentLinker");
        }
    }

    /// <summary>
    /// LinkButtonText keeps its last value.
    /// </summary>
    public void Unload()
    {
        CurrentLinker = null;
        SelectionText = string.Empty;
    }

    public void Load()
    {
        DetermineLinker();
        // Must follow DetermineLinker, since can-execute depends on the CurrentLinker it sets.
        LinkCommand.RaiseCanExecuteChanged();
    }

    public void LinkCurrentExternalSelection(object unused)
    {
        List<IExternalItem> list = (from selection in scope.For<ExternalSelection>().Selection.Get()
                                    select selection.Item.ExternalElement).AsList();
        if (list.Count != 1) { return; }
        // CurrentLinker is not null-checked here; can-execute returns false while it is null.
        CurrentLinker.Link(list.Single());
    }

    public bool CanLinkCurrentExternalSelection(object unused)
    {
        if (CurrentLinker == null) { return false; }
        List<IExternalItem> list = (from ds in scope.For<ExternalSelection>().Selection.Get()
                                    select ds.Item.ExternalElement).AsList();
        if (list.Count != 1) { return false; }
        return CurrentLinker.CanLink(list.Single());
    }

    private static string BuildLabel(IExternalItem externalItem)
    {
        if (externalItem.Label.IsNullOrEmpty() == false) { return externalItem.Label; }
        // With an empty label, an ArchiCAD item of type name Wall and key value K1 is shown as
        // Wall ("K1").
        if (externalItem is IArchiCadExternalItem acItem) { return acItem.AcTypeName + " (\"" + acItem.KeyValue + "\")"; }

        // Any other item without a label falls back to this placeholder.
        return "<no name>";
    }

    private void DetermineLinker()
    {
        var mediatorSelection = scope.For<ExternalSelection>().Selection.Get()
                                     .Select(selection => selection.Item.ExternalElement).AsList();

        if (mediatorSelection.Count != 1)
        {
            CurrentLinker = null;
            SelectionText = string.Empty;
            return;
        }
        // The first linker in provider order that accepts the element wins; if none does,
        // CurrentLinker becomes null and the command stays disabled.
        CurrentLinker = linkerProvider.Linkers.FirstOrDefault(linker => linker.CanLink(mediatorSelection.Single()));
        string name = BuildLabel(mediatorSelection.Single());
        // Joining a single name gives just that name, and the text is set even when no linker was
        // found.
        SelectionText = Language.GetLang("LANG_CAN_BE_LINKED", string.Join(", ", name));
        // The lazy selection provider is first resolved here, and only when exactly one element is
        // selected.
        LinkButtonText = externalSelectionProvider.Value.GetNeedConfigurationToBeLinkedStatus() ? Language.GetLang("LANG_ENABLE_CATEGORY_AND_LINK") : Language.GetLang("LANG_LINK_TO_GALTENIX");
    }

    private readonly Mediator scope;
    private readonly Lazy<IExternalSelectionProvider> externalSelectionProvider;
    private readonly ILinkerProvider linkerProvider;
    private IElementLinker currentLinker;
    private string selectionText;
    private string linkButtonText;
}
