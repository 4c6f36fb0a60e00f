/*
 * Extends the shared sync filter result list so that selected unlinked items can be shown in the
 * open Revit model. A context menu entry appears only while unlinked items are selected. Its
 * command gathers their linked Revit elements, warns when any lack a location, and queues a
 * one-time task that selects and shows the placed ones. After queueing, the list closes and raises
 * an event for the hosting dialog.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Frontend.Controls.WPF.ContextMenu;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using static Infrastructure.Utils;
using Languages;
using Torvoza.Galtenix.Revit.RevitServices;
using Ninject;
using Ninject.Extensions.Factory;
using Desktop.Common.Sync;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    public class RevitSyncFilterResultViewModel<TItem, TRevitExternalItem> :
        SyncFilterResultViewModelBase<TRevitExternalItem, TItem>,
        IRevitSyncFilterResultViewModel where TItem : DbParametricItem, new() 
                                                        where TRevitExternalItem : class, IRevitExternalItem
    {
        /// <summary>
        /// Raised right after Close in ShowInRevit, and only when at least one element with a
        /// location was queued.
        /// </summary>
        public event Action ParentDialogCloseRequested;

        /// <summary>
        /// The sync result list of the Revit plug-in's room, space, area and template syncs: the
        /// base list with Revit as the external application, and "show in model" for unlinked
        /// model items.
        /// </summary>
        public RevitSyncFilterResultViewModel(Integration.Concepts.IAttributeConfiguration configuration, Integration.Concepts.IMatcher<TRevitExternalItem, TItem> syncManager,
            IEnumerable<TRevitExternalItem> externalElements, IDbItemBuilder<TItem> dbItemBuilder, IList<string> defaultDbItemAttributesIds,
            IList<string> defaultExternalItemAttributesIds, Integration.Concepts.IExternalAttributeManager manager, string saveLayoutKey, DbFilter dbItemFilter,
            Frontend.Infrastructure.IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<TItem>> galtenixItemsColumnBuilderFactory,
            Frontend.Infrastructure.IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder> externalOnlyColumnBuilderFactory, bool isOneToManyAllowed)
            : base(configuration, syncManager, externalElements, dbItemBuilder, defaultDbItemAttributesIds, defaultExternalItemAttributesIds, manager, saveLayoutKey,
                dbItemFilter, "Revit", galtenixItemsColumnBuilderFactory, externalOnlyColumnBuilderFactory, isOneToManyAllowed)
        {
            // Built once, so the menu item yielded on every read of UnlinkedExternalItemMenuItems
            // shares this command.
            ShowInRevitDelegateCommand = new RevitDelegateCommand(ShowInRevit);
        }

        public RevitDelegateCommand ShowInRevitDelegateCommand { get; }

        public override IEnumerable<ContextMenuItemViewModel> UnlinkedExternalItemMenuItems
        {
            get
            {
                // The getter is an iterator, so the selection is checked each time the menu is
                // enumerated, and an empty selection gives an empty menu.
                if (SelectedUnlinkedExternalItems.Any())
                {
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_SHOW_IN_MODEL"), ShowInRevitDelegateCommand);
                }
            }
        }


        private void ShowInRevit(object obj)
        {
            // The null-conditional chain and IgnoreNulls drop items that have no linked item,
            // external element or element.
            var elements = SelectedUnlinkedExternalItems.Select(x => x.LinkedItem?.ExternalElement?.Element).IgnoreNulls().ToList();


            // Unplaced elements only trigger the warning and are left out below. For example, with
            // 3 selected and 1 unplaced, the warning shows and then 2 elements are selected and
            // shown.
            if (elements.Any(x => x.Location == null))
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_ELEMENTS_ARE_IN_SCHEDULE_BUT_NOT_PLACED"));
            }

            var placedElements = elements.Where(x => x.Location != null).ToList();

            if (placedElements.Any())
            {
                // Selection and showing run later in the plug-in's queued task, which receives the
                // UI application, rather than inside this command call.
                GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                {
                    RevitUtils.SetSelectedElements(ui.ActiveUIDocument, new Collection<Element>(placedElements));
                    ui.ActiveUIDocument.ShowElements(new Collection<ElementId>(placedElements.Select(x => x.Id).ToList()));
                });

                // Reached only when something was queued. If every element is unplaced, the list
                // stays open after the warning.
                Close();
                ParentDialogCloseRequested?.Invoke();
            }
        }
    }
}
