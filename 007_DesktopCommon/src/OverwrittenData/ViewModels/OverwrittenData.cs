/*
 * Lets a user choose overwritten field values and revert them, in a list grouped by flag. The view
 * model groups the IDerivedFieldData models by FlagNo into OverwrittenDataGroup objects. Each
 * group wraps its models in OverwrittenDataElement items, whose IsToRevert flag marks the
 * selection. Select-all and Space key presses on a ListView change those flags. The delete command
 * then collects every flagged element's model, calls Revert on it through the Callback wrapper,
 * and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Languages;


namespace Desktop.Common.OverwrittenData.ViewModels
{
    public class OverwrittenDataGroup
    {
        private readonly WindowCache cache;
        public OverwrittenDataGroup(IEnumerable<IDerivedFieldData> model, WindowCache cache)
        {
            this.cache = cache;
            Elements = model.Select(x => new OverwrittenDataElement(cache, x)).ToList();
        }
        public IEnumerable<OverwrittenDataElement> Elements { get; private set; }
        /// <summary>
        /// Looks the flag up in the cache on every read, using the first element's FlagNo. First
        /// throws on an empty group, but the view model builds groups from GroupBy, and every
        /// grouping there has at least one item.
        /// </summary>
        public string GroupName => cache.GetFlag(Elements.First().Model.FlagNo).Name;
    }

    public class OverwrittenDataViewModel : ViewModelBase
    {
        private readonly IEnumerable<OverwrittenDataGroup> groups;
        private readonly IHeaderLabels articleData;
        private Action<Action> callback;

        public OverwrittenDataViewModel(IEnumerable<IDerivedFieldData> models, WindowCache cache, bool articleData, bool canEdit)
        {
            // ToList builds the groups, and with them the element objects, only once. Because of
            // that, IsToRevert flags set through one enumeration are still there in the later ones
            // below.
            groups = models.GroupBy(x => x.FlagNo).Select(x => new OverwrittenDataGroup(x, cache)).ToList();
            // The flag only picks which label set feeds the three header properties.
            this.articleData = articleData ? (IHeaderLabels)new ArticleHeader() : new RDSHeader();
            // Can execute only when canEdit was true at construction; the lambda captures that
            // value and never reads it again.
            DeleteSelectedCommand = new DelegateCommand(o =>
            {
                if (groups == null) return;
                // The Where is deferred, so IsToRevert is read when Commit enumerates it, which
                // happens when the callback runs the action, not when the command fires.
                Callback(() => Commit(
                    groups.SelectMany(x => x.Elements)
                          .Where(x => x.IsToRevert)
                          .Select(x => x.Model)));

                // Close runs as soon as Callback returns; with the default callback the reverts
                // have already finished by then.
                Close();
            }, o => canEdit);
            // Toggles the selection: when every element is flagged, all are cleared; otherwise all
            // are flagged. With no elements at all, AllSelected is true, so the command changes
            // nothing and the label reads as deselect.
            SelectAllCommand = new DelegateCommand(o =>
            {
                if (AllSelected)
                {
                    ClearAllSelected();
                }
                else
                {
                    // With several elements, ChangeSelection flags them all. With exactly one
                    // element it toggles that element, which also sets it, because it was
                    // unflagged to reach this branch.
                    ChangeSelection(groups.SelectMany(x => x.Elements).ToList());
                }
                
                // SelectAllName is derived from the flags, so it is raised here for the bound
                // label to read it again.
                Notify(() => SelectAllName);
            });
            CloseCommand = new DelegateCommand(o => Close());
            SetIsToRevertCommand = new DelegateCommand(SetIsToRevert);
        }

        public Action<Action> Callback
        {
            // Without a set callback, the action runs at once; a set callback decides when, or
            // whether, Commit runs.
            private get { return callback ?? (a => { a(); }); }
            set { callback = value; }
        }
        public DelegateCommand DeleteSelectedCommand { get; private set; }
        public DelegateCommand SelectAllCommand { get; private set; }
        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand SetIsToRevertCommand { get; private set; }

        public bool AllSelected
        {
            get { return groups.SelectMany(x => x.Elements).All(x => x.IsToRevert); }
        }
        public ListCollectionView ListCollection
        {
            get
            {
                // Each read creates a new view, grouped by the FlagName property of the elements.
                // The element objects themselves are shared, so their flags carry over between
                // views.
                var collection = new ListCollectionView(groups.SelectMany(x => x.Elements).ToList());
                collection.GroupDescriptions?.Add(new PropertyGroupDescription("FlagName"));

                return collection;
            }
        }
        public string InheritedValueHeader => articleData.InheritedValue;
        public string OverwrittenValueHeader => articleData.OverwrittenValue;
        public string RemoveOverwrittenValueHeader => articleData.RemoveOverwrittenValue;
        public string SelectAllName => AllSelected ? Language.GetLang("LANG_DESELECT_ALL") : Language.GetLang("LANG_SELECT_ALL");
        public void ClearAllSelected()
        {
            foreach (var element in groups.SelectMany(x => x.Elements))
            {
                element.IsToRevert = false;
            }
        }

        /// <summary>
        /// Calls Revert on each model in the order the sequence yields them.
        /// </summary>
        private void Commit(IEnumerable<IDerivedFieldData> toRevert)
        {
            foreach (var element in toRevert)
            {
                element.Revert();
            }
        }
        private void SetIsToRevert(object args)
        {
            // Only a Space key event whose source is a ListView does anything. For any other args,
            // the as casts give null and the method returns without a change.
            var keyArgs = args as KeyEventArgs;
            var source = (args as RoutedEventArgs)?.Source as ListView;

            if (keyArgs?.Key == Key.Space && source != null)
            {
                ChangeSelection(source.SelectedItems);
            }
        }

        private void ChangeSelection(IList elements)
        {
            // One item is toggled. Several items are all set to true and never cleared. An empty
            // list does nothing. Items that are not OverwrittenDataElement are skipped.
            if (elements.Count == 1)
            {
                if (elements[0] is OverwrittenDataElement element)
                {
                    element.IsToRevert = !element.IsToRevert;
                }
            }
            else
            {
                foreach (var elem in elements)
                {
                    if (elem is OverwrittenDataElement element)
                    {
                        element.IsToRevert = true;
                    }
                }
            }
        }
    }
}
