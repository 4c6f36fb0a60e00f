/*
 * Runs a filter dialog that has a simple tab, a complex tab and a preview built from the complex
 * editor. Init wires the view's Ok and Cancel, creates both editors, subscribes to their Change
 * events and selects the first tab. On Ok, the factory of the active editor goes to the callback
 * and the view closes. SetFilterFactory loads a saved filter into whichever editor matches its
 * kind, clears the other editor and switches to that tab. CanOk is re-announced whenever the tab
 * changes or either editor reports a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Filter.ViewModels.Preview;
using Desktop.Common.Filter.Views;
using Desktop.Common.Filter.Views.Preview;
using Domain.Services.Filter;
using Domain.Services.Filter.Serialization;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using System.Windows.Controls;

namespace Desktop.Common.Filter.ViewModels
{
    public class FilterViewModel<TItem> : ViewModelBase<FilterView> where TItem: DbParametricItem, new()
    {
        private readonly Action<IFilterFactory> callback;

        public FilterViewModel(FilterView view, Action<IFilterFactory> callback) : base(view)
        {
            this.callback = callback;
            Init();
        }

        public SimpleFilterViewModel<TItem> Simple { get; private set; }
        public ComplexFilterViewModel<TItem> Complex { get; private set; }
        public FilterPreviewViewModel<TItem> Preview { get; private set; }
        private TabItem currentTab;
        public TabItem CurrentTab
        {
            get { return currentTab; }
            set
            {
                currentTab = value;
                Notify(() => CanOk);
            }
        }
        public IEnumerable<TabItem> Tabs { get; set; }

        public bool CanOk
        {
            get
            {
                // The tab's type picks which editor's validity counts, so switching tabs can flip
                // CanOk even when nothing was edited.
                if (CurrentTab is ComplexSearchTabView)
                {
                    return Complex.IsValid;
                }
                return Simple.IsValid;
            }
        }

        private IFilterFactory FilterFactory
        {
            get
            {
                // This picks by the tab's Name, not its type. A null tab or one named "Simple"
                // yields the simple editor's factory, and any other tab yields the complex one for
                // TItem.
                if (CurrentTab == null || CurrentTab.Name == "Simple")
                {
                    return Simple.GetDbFilterFactory();
                }
                return Complex.GetDbFilterFactory(typeof(TItem));
            }
        }

        public void SetFilterFactory(Type entityType, IFilterFactory filterFactory)
        {
            OnSelectedFilterChanged(new SerializedFilter(entityType, filterFactory));
        }

        private void Init()
        {
            View.Ok += OnOk;
            View.Cancel += OnCancel;
            Simple = new SimpleFilterViewModel<TItem>(new SimpleFilterView());
            Simple.Change += OnSimpleChange;
            Complex = new ComplexFilterViewModel<TItem>(new ComplexFilterView());
            Complex.Change += OnComplexChange;
            Preview = new FilterPreviewViewModel<TItem>(new FilterPreviewView(), Complex);

            Tabs = new List<TabItem> {new SimpleSearchTabView(), new ComplexSearchTabView()};
            // Tabs lists the simple tab first, so the dialog opens on it. Going through the setter
            // also raises CanOk.
            CurrentTab = Tabs.First();
        }
        
        private void OnOk()
        {
            callback(FilterFactory);
            View.Close();
        }

        private void OnCancel()
        {
            View.Close();
        }

        private void OnComplexChange()
        {
            // The preview takes a snapshot of the group tree when it is built, so it is rebuilt on
            // each complex change and then announced to rebind.
            Preview = new FilterPreviewViewModel<TItem>(new FilterPreviewView(), Complex);
            Notify(() => Preview);
            Notify(() => CanOk);
        }

        private void OnSimpleChange()
        {
            Notify(() => CanOk);
        }

        private void OnSelectedFilterChanged(SerializedFilter selectedFilter)
        {
            // The serialized filter is turned into a factory here and again below for the chosen
            // editor. Its IsComplexFilter flag decides which editor loads it.
            if (selectedFilter.ToFactory(ItemPropertyMapperFactory.Instance).IsComplexFilter)
            {
                Simple.Clear();
                Complex.SetDbFilterFactory(selectedFilter.ToFactory(ItemPropertyMapperFactory.Instance));
                CurrentTab = Tabs.First(t => t is ComplexSearchTabView);
                // The CurrentTab setter announces only CanOk, so the tab change itself must be
                // announced here for the view to follow.
                Notify(() => CurrentTab);
                return;
            }
            Complex.Clear();
            Simple.SetDbFilterFactory(selectedFilter.ToFactory(ItemPropertyMapperFactory.Instance));
            CurrentTab = Tabs.First(t => t is SimpleSearchTabView);
            Notify(() => CurrentTab);
        }
    }
}
