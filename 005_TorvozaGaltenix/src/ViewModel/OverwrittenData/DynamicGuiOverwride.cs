/*
 * Backs a dialog that lists overwritten field values beside the values they inherit and lets the
 * user revert chosen ones. The view model groups DynamicDerivedFieldData models by FlagNo into
 * groups of element wrappers, and each wrapper formats its values and carries an IsToRevert flag.
 * The select-all command and the Space key handler set those flags. The delete command reverts
 * each flagged model, runs the callback and closes. ArticleHeader and RDSHeader supply the two
 * sets of localized column headers.
 */
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Domain.DynGui;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using System.Windows.Data;
using System.Linq;
using System;
using Action = System.Action;
using System.Collections;
using System.Windows.Input;
using System.Windows.Controls;

namespace Torvoza.Galtenix.ViewModel.OverwrittenData
{
    public class ArticleHeader : IHeaderLabels
    {
        public string InheritedValue
        {
            get { return Language.Language.GetLang("LANG_INHERITED_VALUE"); }
        }

        public string OverwrittenValue
        {
            get { return Language.Language.GetLang("LANG_OVERWRITTEN_VALUE"); }
        }

        public string RemoveOverwrittenValue
        {
            get { return Language.Language.GetLang("LANG_REMOVE_OVERWRITTEN_VALUE"); }
        }
    }

    /// <summary>
    /// Header texts for the non-article case, labelling the columns as template and derived values.
    /// </summary>
    public class RDSHeader : IHeaderLabels
    {
        public string InheritedValue
        {
            get { return Language.Language.GetLang("LANG_TEMPLATE_VALUE"); }
        }

        public string OverwrittenValue
        {
            get { return Language.Language.GetLang("LANG_DERIVED_VALUE"); }
        }

        public string RemoveOverwrittenValue
        {
            get { return Language.Language.GetLang("LANG_REMOVE_DERIVED_VALUE"); }
        }
    }

    public class OverwrittenDataElement : ViewModelBase
    {
        private readonly WindowCache cache;
        private bool isToRevert;
        /// <summary>
        /// Maps raw stored tokens to display text; the map is built per instance, so the localized
        /// yes/no texts are looked up when the element is created.
        /// </summary>
        private readonly IDictionary<string, string> conversionMap = new Dictionary<string, string>()
        {
            {"NIL", string.Empty},
            {".T.", Language.Language.GetLang("LANG_YES")},
            {".F.", Language.Language.GetLang("LANG_ANSWER_NO")},
            {"/  /", string.Empty}
        };
        
        public OverwrittenDataElement(WindowCache cache, DynamicDerivedFieldData model)
        {
            IsToRevert = false;
            this.cache = cache;
            Model = model;
        }

        public DynamicDerivedFieldData Model { get; private set; }
        public bool IsToRevert
        {
            get { return isToRevert; }
            set
            {
                isToRevert = value;
                OnPropertyChanged("IsToRevert");
            }
        }

        public string ParentValue
        {
            get { return ToDisplayField(Model.StdValue.ToString()); }
        }

        public string Value
        {
            get { return ToDisplayField(Model.OverwrittenValue.ToString()); }
        }

        /// <summary>
        /// Only the field type "numeric_data" is right-aligned; any other type, including null,
        /// yields "Left".
        /// </summary>
        public string Alignment
        {
            get
            {
                if (Model.FieldType == "numeric_data")
                {
                    return "Right";
                }

                return "Left";
            }
        }

        public string FieldName
        {
            get
            {
                return cache.GetField(Model.FlagNo, Model.GroupNo, Model.GroupElementNo, Model.FieldNo).FieldGroupName;
            }
        }

        public string FlagName
        {
            get
            {
                return cache.GetFlag(Model.FlagNo).Name;
            }
        }

        /// <summary>
        /// Trims the raw value, then replaces it if it is a known token: " .T. " becomes the
        /// localized yes text and "NIL" becomes empty. An unmapped value such as " 12.5 " comes
        /// back trimmed as "12.5".
        /// </summary>
        private string ToDisplayField(string property)
        {
            string val = property.Trim();
            if (!conversionMap.ContainsKey(val))
            {
                return val;
            }

            return conversionMap[val];
        }
    }

    public class OverwrittenDataGroup
    {
        private readonly WindowCache cache;
        public OverwrittenDataGroup(IEnumerable<DynamicDerivedFieldData> model, WindowCache cache)
        {
            this.cache = cache;
            // ToList keeps one wrapper per model, so IsToRevert flags set through the UI survive
            // later enumerations of Elements.
            Elements = model.Select(x => new OverwrittenDataElement(cache, x)).ToList();
        }
        public IEnumerable<OverwrittenDataElement> Elements { get; private set; }

        public string GroupName
        {
            // Uses the first element's flag. Groups built by the view model come from GroupBy and
            // are never empty, but an empty model passed here would make First throw.
            get { return cache.GetFlag(Elements.First().Model.FlagNo).Name; }
        }
    }

    public class OverwrittenDataViewModel : ViewModelBase
    {
        private readonly IEnumerable<OverwrittenDataGroup> groups;
        private readonly IHeaderLabels articleData;
        private Action callback;
        public OverwrittenDataViewModel(IEnumerable<DynamicDerivedFieldData> models, WindowCache cache, bool articleData, bool canEdit)
        {
            // Materialized so that each later SelectMany over the groups sees the same wrapper
            // instances and their IsToRevert flags.
            groups = models.GroupBy(x => x.FlagNo).Select(x => new OverwrittenDataGroup(x, cache)).ToList();

            this.articleData = articleData ? (IHeaderLabels)new ArticleHeader() : new RDSHeader();

            DeleteSelectedCommand = new DelegateCommand(
                delegate (object o)
                {
                    if (groups == null)
                    {
                        return;
                    }

                    // Reverts the model of each flagged element across all groups; the command can
                    // execute only when canEdit was true.
                    Commit(
                        groups.SelectMany(x => x.Elements)
                            .Where(x => x.IsToRevert)
                            .Select(x => x.Model));
                    Callback();
                    Close();
                },
                o => canEdit);

            SelectAllCommand = new DelegateCommand(
                delegate
                {
                    // Acts as a toggle: when every element is flagged all flags are cleared,
                    // otherwise ChangeSelection flags them. With no elements AllSelected is true
                    // and clearing does nothing.
                    if (this.AllSelected)
                    {
                        this.ClearAllSelected();
                    }
                    else
                    {
                        this.ChangeSelection(groups.SelectMany(x => x.Elements).ToList());
                    }

                    // SelectAllName depends on AllSelected, so the button label is refreshed after
                    // either branch.
                    Notify(() => SelectAllName);
                }
            );
            
            CloseCommand = new DelegateCommand(delegate { Close(); });
            SetIsToRevertCommand = new DelegateCommand(SetIsToRevert);
        }

        public Action Callback
        {
            // Falls back to a no-op when no callback was assigned, so the delete command can
            // invoke it unconditionally.
            private get { return callback ?? (() => { }); }
            set { callback = value; }
        }

        public DelegateCommand DeleteSelectedCommand { get; private set; }
        public DelegateCommand SelectAllCommand { get; private set; }
        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand SetIsToRevertCommand { get; private set; }

        public bool AllSelected
        {
            // All returns true on an empty set, so a dialog without elements counts as all
            // selected.
            get { return groups.SelectMany(x => x.Elements).All(x => x.IsToRevert); }
        }

        public ListCollectionView ListCollection
        {
            get
            {
                // Builds a new view on each read, grouped by each element's FlagName.
                return new ListCollectionView(groups.SelectMany(x => x.Elements).ToList())
                {
                    GroupDescriptions = { new PropertyGroupDescription("FlagName") }
                };
            }
        }

        public string InheritedValueHeader
        {
            get { return articleData.InheritedValue; }
        }

        public string OverwrittenValueHeader
        {
            get { return articleData.OverwrittenValue; }
        }

        public string RemoveOverwrittenValueHeader
        {
            get { return articleData.RemoveOverwrittenValue; }
        }

        public string SelectAllName
        {
            get
            {
                return AllSelected ? Language.Language.GetLang("LANG_DESELECT_ALL") : Language.Language.GetLang("LANG_SELECT_ALL");
            }
        }

        public void ClearAllSelected()
        {
            foreach (var element in groups.SelectMany(x => x.Elements))
            {
                element.IsToRevert = false;
            }
        }

        private void Commit(IEnumerable<DynamicDerivedFieldData> toRevert)
        {
            foreach (var changed in toRevert)
            {
                changed.Revert();
            }
        }

        /// <summary>
        /// Expects the key event as the command parameter; only Space pressed on a ListView changes
        /// anything, acting on that list's selected items.
        /// </summary>
        private void SetIsToRevert(object args)
        {
            var eventArgs = args as KeyEventArgs;
            if (eventArgs == null)
            {
                return;
            }

            var list = eventArgs.Source as ListView;
            if (eventArgs.Key == Key.Space && list != null)
            {
                ChangeSelection(list.SelectedItems);
            }
        }

        /// <summary>
        /// A single item is toggled, so Space on a flagged row unflags it. Two or more items are
        /// all set to flagged rather than toggled, non-element items are ignored, and an empty list
        /// changes nothing.
        /// </summary>
        private void ChangeSelection(IList elements)
        {
            if (elements.Count == 1)
            {
                var item = elements[0] as OverwrittenDataElement;
                if (item != null)
                {
                    item.IsToRevert = !item.IsToRevert;
                }
            }
            else
            {
                foreach (var element in elements)
                {
                    if (element is OverwrittenDataElement)
                    {
                        (element as OverwrittenDataElement).IsToRevert = true;
                    }
                }
            }
        }
    }
}
