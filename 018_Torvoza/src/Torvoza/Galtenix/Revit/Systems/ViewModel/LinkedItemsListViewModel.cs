/*
 * Keeps the list of systems linked to database records, and wraps electrical circuits as linked
 * entries. The list view model creates its collection lazily. Whenever that collection changes, it
 * raises CollectionChangedEvent with the whole current list rather than the single change. The
 * electrical entry builds its display texts from the wrapped circuit and can turn itself back into
 * an unlinked container.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using Torvoza.Galtenix.Revit.Systems.View;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
    public class LinkedItemsListViewModel : GenericListViewModel<LinkedSystemViewModel, LinkedItemsList>
    {
        private ObservableCollection<LinkedSystemViewModel> listItemsCollection;

        public LinkedItemsListViewModel(LinkedItemsList view) : base(view)
        {
        }

        /// <summary>
        /// Listeners receive the full ListItems collection on every add, remove, replace, move or
        /// reset.
        /// </summary>
        public event Action<IEnumerable<LinkedSystemViewModel>> CollectionChangedEvent;

        public override ObservableCollection<LinkedSystemViewModel> ListItems
        {
            get
            {
                if (listItemsCollection == null)
                {
                    // Goes through the setter rather than the field, so the new collection gets
                    // the change handler and bindings are notified.
                    ListItems = new ObservableCollection<LinkedSystemViewModel>();
                }
                return listItemsCollection;
            }
            set
            {
                listItemsCollection = value;
                listItemsCollection.CollectionChanged += OnCollectionChanged;
                Notify(() => ListItems);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Copies the delegate to a local so that a listener unsubscribing between the null
            // check and the call cannot cause a null invocation.
            var eh = CollectionChangedEvent;
            if (eh != null)
                eh(ListItems);
        }
    }

    public class LinkedElectricalSystemViewModel : LinkedSystemViewModel
    {
        private readonly Autodesk.Revit.DB.Electrical.ElectricalSystem modelItem;

        public LinkedElectricalSystemViewModel(Domain.System dbItem, Autodesk.Revit.DB.Electrical.ElectricalSystem modelItem) : base(dbItem)
        {
            this.modelItem = modelItem;
        }

        public override Autodesk.Revit.DB.MEPSystem System
        {
            get { return modelItem; }
        }

        public override string ModelItemName
        {
            // Panel prefix and load suffix are dropped when blank: panel "LP-1", circuit "3" and
            // load "Lights" give "LP-1 - 3 (Lights)", while a circuit with no panel and no load
            // gives just "3".
            get { return string.Format("{0}{1}{2}", string.IsNullOrWhiteSpace(modelItem.PanelName) ? string.Empty : modelItem.PanelName + " - ", modelItem.CircuitNumber, string.IsNullOrWhiteSpace(modelItem.LoadName) ? string.Empty : string.Format(" ({0})", modelItem.LoadName)); }
        }

        public override string ModelItemTypeName
        {
            // Puts the localized circuits label in front of the text of the circuit's rating
            // parameter.
            get { return "" + Language.Language.GetLang("LANG_ELECTRICAL_CIRCUITS") + ": " + modelItem.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.RBS_ELEC_CIRCUIT_RATINGS_PARAM).AsString(); }
        }

        public override ISystemContainer AsUnlinked()
        {
            return new ElectricalSystemContainer(modelItem);
        }
    }
}
