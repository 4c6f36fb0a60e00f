/*
 * Drives a dialog that shows whether the selected Revit family instances are linked to a database
 * occurrence, and lets the user link or unlink them. A selection listener is queued with the
 * plugin through EnqueueTask and calls Load whenever the selection or the document kind changes.
 * Load checks that the instances share one type, finds the article for that type and any
 * occurrence already linked, then sets State and fills the occurrence list. The Link and Unlink
 * commands queue one-time tasks that call the service and then reload. The modelInstances id list
 * is shared between the listener and both commands, and closing the window removes the listener
 * and cancels this owner's tasks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Integration.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Wpf;


namespace Torvoza.Galtenix.Revit.ComponentLinking.Dialog
{
    using Language = Torvoza.Galtenix.Language.Language;

    public class ComponentLinkingDialogViewModel : ViewModelBase<ComponentLinkingDialogView>, ITaskOwner
    {
        /// <summary>
        /// Narrows a list of occurrences to those the matcher does not pair with any placed
        /// instance of the given element type.
        /// </summary>
        private class LinkedOccurrencesFilter
        {
            private readonly InstanceSyncManager<OccurrenceSyncItem> matcher;
            private readonly ISqlExecuter sqlExecuter;
            private readonly ElementType elementType;

            public LinkedOccurrencesFilter(InstanceSyncManager<OccurrenceSyncItem> matcher, ISqlExecuter sqlExecuter, ElementType elementType)
            {
                this.matcher = matcher;
                this.sqlExecuter = sqlExecuter;
                this.elementType = elementType;
            }

            public IEnumerable<Occurrence> FilterOccurrences(IEnumerable<Occurrence> all)
            {
                // Materialised once because both SyncMatch and the final loop enumerate it; an
                // existing IList is reused as is.
                var list = all as IList<Occurrence> ?? all.ToList(); //reevaluate
                var filter = new ElementCategoryFilter(elementType.Category.Id);

                // Collects every element of the type's category in the type's document and keeps
                // those whose type id is this type, so all placed instances take part, not only
                // the selection.
                var occurrencesFilter = new FilteredElementCollector(elementType.Document)
                    .WherePasses(filter);

                var matchingInstances = 
                    occurrencesFilter.Where(inst => inst.GetTypeId() == elementType.Id)
                        .ToList();
                
                var matchResult = matcher.SyncMatch(list.Select(x => new OccurrenceSyncItem(x, sqlExecuter)),
                                                             matchingInstances.Select(x => new RevitInstance(x)),
                                                             true);

                // As an iterator, none of this runs until the caller enumerates the result.
                foreach (var occurrnence in list)
                {
                    // An occurrence is kept only when no linked pair refers to its Id.
                    if (!matchResult.Linked.Any(link => link.GaltenixItem.Item.Id == occurrnence.Id))
                        yield return occurrnence;
                }
            }
        }

        public ComponentLinkingDialogViewModel(LinkInstancesServiceFacade service, ISqlExecuter executer, IProject project)
            : base(new ComponentLinkingDialogView())
        {
            this.service = service;
            this.executer = executer;
            this.project = project;

            // Starts unlinked so IsLinked and LinkStatus can be read before the first Load.
            state = new ComponentLinkingDialogContent
                        {
                            DbOccurrence = Maybe<Occurrence>.Nothing
                        };

            ListOfOccurrences = new RevitOccurrenceListViewModel();
            // Link is enabled only for a single selected item, so its status is rechecked on every
            // selection change.
            ListOfOccurrences.SelectionChanged += items => LinkCommand.RaiseCanExecuteChanged();

            selectionChangeListener = application =>
                {
                    var selection = new ModelSelection(application.ActiveUIDocument);
                    var instances = selection.GetSelectedFamilyInstances().ToList();

                    // IsValidDocument differs from IsFamilyDocument only when the flag already
                    // matches the document, so this skips reloading when nothing changed. For
                    // example, in a project document with IsValidDocument true and the same ids in
                    // the same order, it returns; after switching to a family document, true !=
                    // true is false, so Load runs and reports the family message.
                    if (IsValidDocument != application.ActiveUIDocument.Document.IsFamilyDocument &&
                        modelInstances.SequenceEqual(instances.Select(x => x.UniqueId)))
                        return;

                    // Stored before Load so the commands later re-resolve exactly these ids.
                    modelInstances = instances.Select(x => x.UniqueId).ToList();
                    IsValidDocument = !application.ActiveUIDocument.Document.IsFamilyDocument;

                    Load(new RevitIdelingCommandData(application.ActiveUIDocument.Document), instances);
                };
            GaltenixRevitPlugin.EnqueueTask(selectionChangeListener,this);

            LinkCommand = new DelegateCommand(LinkCommandExecute, LinkCommandCheckStatus);
            UnlinkCommand = new DelegateCommand(UnlinkCommandExecute, UnlinkCommandCheckStatus);
            CancelCommand = new DelegateCommand(o =>
                                                    {
                                                        Close();
                                                    });
            // A double-click goes to LinkCommand; LinkCommandExecute itself returns when nothing
            // is selected.
            ListOfOccurrences.View.DoubleClick += () => LinkCommand.Execute(null);

            View.Closed += (sender, args) => HandleWindowClosing();

            // Removed again in HandleWindowClosing.
            GaltenixRevitPlugin.Plugin.CloseProject += PluginOnCloseProject;
        }

        public DelegateCommand LinkCommand { get; private set; }

        public DelegateCommand UnlinkCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        public bool InProgress { get; private set; }

        private string progressText;
        public string ProgressText
        {
            get { return progressText; }
            set
            {
                progressText = value;
                // Any non-empty text marks the dialog busy, and null or empty clears it; DoEvents
                // lets the message appear while Load keeps working on the same thread.
                InProgress = !string.IsNullOrEmpty(progressText);
                OnPropertyChanged(nameof(ProgressText));
                OnPropertyChanged(nameof(InProgress));
                WpfUtil.DoEvents(); // Update UI
            }
        }

        private ComponentLinkingDialogContent state;
        public ComponentLinkingDialogContent State
        {
            get { return state; }
            set
            {
                // The title, scope, status and IsLinked all derive from State, so each is
                // re-notified and every command's availability is queried again.
                state = value;
                Notify(() => IsLinked);
                Notify(() => DialogTitle);
                Notify(() => ScopeDescription);
                Notify(() => LinkStatus);
                LinkCommand.RaiseCanExecuteChanged();
                UnlinkCommand.RaiseCanExecuteChanged();
                CancelCommand.RaiseCanExecuteChanged();
            }
        }

        public RevitOccurrenceListViewModel ListOfOccurrences { get; private set; }


        public string DialogTitle
        {
            get
            {
                // Quotes at most three instance labels joined by ", ", using the unknown-instance
                // text when there are none. With five instances A to E, the first part is "A",
                // "B", "C", and the count branch adds a second part.
                return new StringBuilder()
                    .Append(State.InModelInstances
                               .Take(3)
                               .Select(x => x.Item2)
                               .DefaultIfEmpty(Language.GetLang("LANG_UNKNOWN_INSTANCE"))
                           .Select(x => "\"" + x + "\"")
                           .Aggregate((res, next) => res + ", " + next))
                    .Append(State.InModelInstances.Count() > 3 ? String.Format("LANG_X_TOTAL=", State.InModelInstances.Count()) : string.Empty)
                    .ToString();
            }
        }

        public string ScopeDescription
        {
            get
            {
                // Before an article is loaded there is no scope text.
                if (State.DbArticle == null)
                    return string.Empty;

                return string.Format(Language.GetLang("LANG_PLANNED_OCCURRENCES_OF_ITEM_X"), State.DbArticle.Label);
            }
        }

        public string LinkStatus
        {
            get
            {
                // The room and system parts begin with a space and are empty when absent; the "s"
                // argument is passed only when there is more than one system.
                Func<Occurrence, string> occurrenceDescription = o => o.Article.Label;
                Func<Occurrence, string> roomDescription = o => o.Room != null ? " " + string.Format(Language.GetLang("LANG_IN_ROOM_X"), o.Room.FunctionNumberAndName) : string.Empty;
                Func<Occurrence, string> systemDescription = o => o.MemberOfSystems == null || !o.MemberOfSystems.Any()
                                                                 ? string.Empty
                                                                 : " " + string.Format(Language.GetLang("LANG_IN_SYSTEMX_X"), o.MemberOfSystems.Count > 1 ? "s" : string.Empty, o.MemberOfSystems.Select(s => "\"" + s.NumberAndName + "\"").DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next));
                Func<Occurrence, string> rootSystemDescription = o => o.RootInSystems == null || !o.RootInSystems.Any()
                                                                      ? string.Empty
                                                                      : " " + string.Format(Language.GetLang("LANG_FEEDING_SYSTEMX_X"), o.RootInSystems.Count > 1 ? "s" : string.Empty, o.RootInSystems.Select(s => "\"" + s.NumberAndName + "\"").DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next));

                // Wraps State in a one-item list so that a null State, a null or empty
                // DbOccurrence, or a null value all fall through to the not-linked text. Single
                // always succeeds because at most one item remains.
                return new List<ComponentLinkingDialogContent> {State}
                    .IgnoreNulls()
                    .Select(x => x.DbOccurrence)
                    .IgnoreNulls()
                    .Where(x => x.HasValue)
                    .Select(x => x.Value)
                    .IgnoreNulls()
                    .Select(x => string.Format(Language.GetLang("LANG_LINKED_TO_XXXX"),
                                               occurrenceDescription(x), roomDescription(x), systemDescription(x), rootSystemDescription(x)))
                               .DefaultIfEmpty(Language.GetLang("LANG_NOT_LINKED"))
                               .Single();
            }
        }

        public bool IsLinked
        {
            get { return State.DbOccurrence.HasValue; }
        }

        private bool isValidDocument;
        public bool IsValidDocument
        {
            get { return isValidDocument; }
            set
            {
                // Returns early when the value is unchanged, so the commands are not re-queried.
                if (value == isValidDocument) return;
                isValidDocument = value;
                LinkCommand.RaiseCanExecuteChanged();
                UnlinkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Each failed check leaves its message in ProgressText and returns without touching State,
        /// so the previous State and list stay visible.
        /// </summary>
        private void Load(IRevitCommandData data, IEnumerable<Element> instances)
        {
            ProgressText = Language.GetLang("LANG_READING");
            if (data.Document.IsFamilyDocument)
            {
                ProgressText = Language.GetLang("LANG_THIS_DIALOG_CANT_BE_USED_IN_FAMILY_DOCUMENTS");
                return;
            }

            // A type is resolved only when all instances share exactly one type id. Two instances
            // of type T give one id and T; mixed types or an empty selection give null.
            var types = instances.Select(x => x.GetTypeId()).Distinct().ToList();
            var type = (ElementType) (types.Count == 1
                                          ? data.Document.GetElement(types.First())
                                          : null);
            if (type == null)
            {
                ProgressText = Language.GetLang("LANG_PLEASE_SELECT_INSTANCES_OF_THE_SAME_FAMILY_TO_VIEW_THEIR_LINK_STATUS");
                return;
            }

            var serviceFacade = new LinkInstancesServiceFacade(executer, project);
            var article = serviceFacade.GetArticle(data, type);
            if (article == null)
            {
                ProgressText = Language.GetLang("LANG_THE_FAMILY_OF_THE_SELECTED_INSTANCES_IS_NOT_LINKED_TO_GALTENIX");
                return;
            }

            var linkedOccurrences = serviceFacade.GetLinkedOccurrences(data, instances).ToList();
            // More than one linked occurrence means the selection spans several occurrences.
            // Exactly one becomes DbOccurrence, and none gives Nothing.
            if(linkedOccurrences.Count() > 1)
            {
                ProgressText = Language.GetLang("LANG_THE_INSTANCES_ARE_LINKED_TO_DIFFENT_OCCURRENCES");
                return;
            }

            var sqlExecuter = new SqlExecuter(ErrorHandling.Throw);
            var instanceConfig = GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfigurationTranslated(new RevitCommandDataWrapper(data));
            // The same translated configuration is used whatever key the matcher asks for.
            var occurrenceMatcher = new InstanceSyncManager<OccurrenceSyncItem>(instanceConfig, _ => instanceConfig);

            var modelInstanceOccurrences = new LinkedOccurrencesFilter(occurrenceMatcher, sqlExecuter, type);

            var linkedOccurrence = linkedOccurrences.Count == 1
                                       ? linkedOccurrences.Select(value => Maybe.AThing(value)).First()
                                       : Maybe<Occurrence>.Nothing;
            State = new ComponentLinkingDialogContent
                        {
                            DbArticle = article,
                            DbOccurrence = linkedOccurrence,
                            InModelInstances = instances.Select(x => new RevitInstance(x)).Select(x => Tuple.Create(x.UniqueId, x.Label)).ToList()
                        };

            // Loads the article's occurrences from the database, then drops those the matcher
            // already pairs with an instance of this type.
            ListOfOccurrences
                .LoadItems(DbFilter.For<Occurrence>(f => f.Where(x => x.Article).IsEqualTo(article.Id)),
                            modelInstanceOccurrences.FilterOccurrences);

            ProgressText = string.Empty;
        }

        private void PluginOnCloseProject(object sender, EventArgs eventArgs)
        {
            Close();
        }

        private void LinkCommandExecute(object obj)
        {
            if (!ListOfOccurrences.SelectedItems.Any())
                return;
            // The occurrence is taken at click time, but the instances are read only when the
            // queued task runs.
            var occurrence = ListOfOccurrences.SelectedItems.First().Item;

            Action<UIApplication> task = ui =>
                {
                    // Family documents are skipped because Load cannot work in them.
                    if (ui.ActiveUIDocument.Document.IsFamilyDocument)
                        return;

                    var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                    Scenarios.StartNewSystemComponentsScenario(data, ui.ActiveUIDocument);
                    Scenarios.StartNewComponentLinkingScenario(data);

                    // Uses the ids of the most recent selection that was loaded, which may have
                    // changed between the click and the run.
                    var instances = modelInstances.Select(id => ui.ActiveUIDocument.Document.GetElement(id)).ToList();

                    service.Link(data, instances, occurrence);
                    Load(data, instances);
                    // Only the component-linking scenario is stopped here; the system-components
                    // scenario started above is not.
                    Scenarios.StopComponentLinkingScenario();
                };
            GaltenixRevitPlugin.EnqueueOneTimeTask(task, this);
        }

        private bool LinkCommandCheckStatus(object obj)
        {
            // Linking needs a project document and exactly one chosen occurrence.
            return IsValidDocument && ListOfOccurrences.SelectedItems.Count() == 1;
        }

        private void UnlinkCommandExecute(object obj)
        {
            Action<UIApplication> task = ui =>
                {
                    if (ui.ActiveUIDocument.Document.IsFamilyDocument)
                        return;
                    // Reads State when the task runs; UnlinkCommandCheckStatus enables the command
                    // only while State holds an occurrence.
                    var occurrences = new LinkedOccurrenceContainer
                                          {
                                              DbOccurrence = State.DbOccurrence.Value,
                                              ModelInstances =
                                                  State.InModelInstances.Select(
                                                      x => ui.ActiveUIDocument.Document.GetElement(x.Item1)).Select(
                                                          x => new RevitInstance(x))
                                          };

                    var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                    Scenarios.StartNewSystemComponentsScenario(data, ui.ActiveUIDocument);
                    Scenarios.StartNewComponentLinkingScenario(data);

                    // Unlinks the instances recorded in State, then reloads from modelInstances.
                    service.UnLink(data, occurrences);
                    var instances = modelInstances.Select(id => ui.ActiveUIDocument.Document.GetElement(id)).ToList();
                    Load(data, instances);
                    Scenarios.StopComponentLinkingScenario();
                };
            GaltenixRevitPlugin.EnqueueOneTimeTask(task,this);
        }

        private bool UnlinkCommandCheckStatus(object obj)
        {
            return IsValidDocument && IsLinked;
        }

        protected override void HandleWindowClosing()
        {
            base.HandleWindowClosing();
            // Without this, the listener would keep firing against a closed window and its tasks
            // could still run.
            GaltenixRevitPlugin.DequeueTask(selectionChangeListener);
            GaltenixRevitPlugin.CancelAllTasks(this);
            GaltenixRevitPlugin.Plugin.CloseProject -= PluginOnCloseProject;                  
        }

        /// <summary>
        /// Shows a running task's message as progress; SetTaskFinished clears it, which also sets
        /// InProgress to false.
        /// </summary>
        public void SetTastExecuting(string message)
        {
            ProgressText = message;
        } 
        
        public void SetTaskFinished()
        {
            ProgressText = string.Empty;
        }

        private readonly Action<UIApplication> selectionChangeListener;
        private readonly LinkInstancesServiceFacade service;
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        /// <summary>
        /// Unique ids of the last loaded selection. Because it starts empty and IsValidDocument
        /// starts false, the first listener run in a project document (false != false) always
        /// reaches Load.
        /// </summary>
        private IList<string> modelInstances = new List<string>();
    }
}
