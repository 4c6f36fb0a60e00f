/*
 * Shows and edits the link between the family instances selected in the active Revit document and
 * the database occurrences of their article. A recurring listener, registered with the plugin in
 * the constructor, reads the current selection and calls Load only when the selection or the
 * document kind has changed. Load checks the selection, builds a new State and loads the
 * occurrence list filtered by article, and by room when the first instance lies in a linked room.
 * The Link and Unlink commands queue one-time plugin tasks that call the service, run Load again
 * and refresh the mediator's external selection. The listener and the commands share
 * modelInstances, the unique ids of the last selection the listener saw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using AddIns.Frontend.WPF;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Integration.Concepts.Model;
using Integration.Revit.ComponentLinking.Services;
using Languages;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ComponentLinking.Dialog
{
    using Language = Languages.Language;
    public class LinkOccurrenceViewModel : ViewModelBase, ITaskOwner
    {
        /// <summary>
        /// Kept in a field so that HandleWindowClosing can dequeue the same delegate instance it
        /// enqueued.
        /// </summary>
        private readonly Action<UIApplication> selectionChangeListener;
        private readonly LinkInstancesServiceFacade service;
        private readonly ISqlExecuter executer;
        private readonly Mediator scope;
        private readonly ISelectionBuilder selectionBuilder;
        private readonly IProject project;
        private readonly IMessageBoxService messageBoxService;
        private LinkOccurrenceContent state;
        private string progressText;
        private bool isValidDocument;
        /// <summary>
        /// Holds the UniqueIds of the last selection in order; the listener compares against it,
        /// and both commands resolve their elements from it when they run.
        /// </summary>
        private IList<string> modelInstances = new List<string>();

        public LinkOccurrenceViewModel(LinkInstancesServiceFacade service, ISqlExecuter executer, Mediator scope, ISelectionBuilder selectionBuilder, IProject project, IMessageBoxService messageBoxService, RevitOccurrenceListViewModel occurrenceListVm)
        {
            this.service = service;
            this.executer = executer;
            this.scope = scope;
            this.selectionBuilder = selectionBuilder;
            this.project = project;
            this.messageBoxService = messageBoxService;
            state = new LinkOccurrenceContent();
            ListOfOccurrences = occurrenceListVm;
            // LinkCommand can run only with exactly one list row selected, so each change in the
            // list selection re-evaluates it.
            ListOfOccurrences.SelectionChanged += items => LinkCommand.RaiseCanExecuteChanged();

            selectionChangeListener = application =>
            {
                var selection = new ModelSelection(application.ActiveUIDocument);
                var instances = selection.GetSelectedFamilyInstances().ToList();
                // IsValidDocument is the negation of IsFamilyDocument, so this test is true when
                // the document kind is unchanged; the comparison is ordered, so the same ids in a
                // new order still trigger a reload.
                if (IsValidDocument != application.ActiveUIDocument.Document.IsFamilyDocument && modelInstances.SequenceEqual(instances.Select(x => x.UniqueId)))
                {
                    // nothing has really changed
                    return;
                }
                modelInstances = instances.Select(x => x.UniqueId).ToList();
                IsValidDocument = !application.ActiveUIDocument.Document.IsFamilyDocument;
                Load(new RevitIdlingCommandData(application.ActiveUIDocument.Document), instances);
            };

            // The listener is queued with this view model as its ITaskOwner, and the plugin later
            // calls it with the current UIApplication.
            GaltenixRevitPlugin.EnqueueTask(selectionChangeListener, this);
            LinkCommand = new DelegateCommand(LinkCommandExecute, LinkCommandCheckStatus);
            UnlinkCommand = new DelegateCommand(UnlinkCommandExecute, UnlinkCommandCheckStatus);
            CancelCommand = new DelegateCommand(o => Close());
            ShowAllCommand = new DelegateCommand(o => ShowAllOccurrences(), o => ShowShowAllButton);
            // ShowShowAllButton raises no change notification of its own, so Load and
            // ShowAllOccurrences call Notify and ShowAllCommand.RaiseCanExecuteChanged by hand
            // after they change it.
            ShowShowAllButton = false;

            // A double click calls Execute directly, without CanExecute; LinkCommandExecute
            // returns when nothing is selected, and the queued task returns for family documents.
            ListOfOccurrences.View.DoubleClick += () => { LinkCommand.Execute(null); };
            GaltenixRevitPlugin.Plugin.CloseProject += PluginOnCloseProject; // when the user decides to switch projects just close the dialog. No fuzz, no parley 
        }

        public bool ShowShowAllButton { get; set; }

        public DelegateCommand ShowAllCommand { get; set; }

        public DelegateCommand LinkCommand { get; }

        public DelegateCommand UnlinkCommand { get; }

        public DelegateCommand CancelCommand { get; }

        public bool InProgress { get; private set; }
        
        public string ProgressText
        {
            get { return progressText; }
            set
            {
                progressText = value;
                // Any non-empty text, including the error messages from Load, leaves InProgress
                // true; only an empty or null string clears it.
                InProgress = !string.IsNullOrEmpty(progressText);
                OnPropertyChanged(nameof(ProgressText));
                OnPropertyChanged(nameof(InProgress));
                // Pumps pending WPF work so the new text is drawn before the code on the same
                // thread continues.
                WpfUtil.DoEvents();
            }
        }

        /// <summary>
        /// Replacing State refreshes every property derived from it and re-evaluates the commands,
        /// because UnlinkCommand depends on IsLinked.
        /// </summary>
        public LinkOccurrenceContent State
        {
            get { return state; }
            set
            {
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

        public RevitOccurrenceListViewModel ListOfOccurrences { get; }

        public string DialogTitle
        {
            get
            {
                // Quotes and comma-joins up to three labels, then adds the formatted total when
                // there are more; with labels A, B, C and D this gives "A", "B", "C" plus the
                // total text for 4. With no instances, the quoted unknown-instance text is used,
                // so Aggregate never sees an empty sequence.
                return new StringBuilder()
                    .Append(State.InModelInstances.Take(3)
                        .Select(x => x.Label)
                        .DefaultIfEmpty(Language.GetLang("LANG_UNKNOWN_INSTANCE"))
                        .Select(x => "\"" + x + "\"")
                        .Aggregate((res, next) => res + ", " + next))
                    .Append(State.InModelInstances.Count > 3 ? string.Format(Language.GetLang("LANG_X_TOTAL="), State.InModelInstances.Count) : string.Empty)
                    .ToString();
            }
        }

        public string ScopeDescription
        {
            get
            {
                if (State.DbArticle is null)
                    return string.Empty;

                // ShowShowAllButton is set true only when Load found a room, so DbRoom is filled
                // here; after ShowAllOccurrences the article-wide text is shown instead.
                if (ShowShowAllButton)
                    return string.Format(Language.GetLang("LANG_ARTICLE_OCCURRENCE_FOR_ROOM"), State.DbArticle.Label, State.DbRoom.RoomFunctionNumber);

                return string.Format(Language.GetLang("LANG_PLANNED_OCCURRENCES_OF_ITEM_X"), State.DbArticle.Label);
            }
        }

        public string LinkStatus
        {
            get
            {
                // Wraps State in a one-element sequence so that a null State, a Maybe without a
                // value or a null occurrence all fall through to the not-linked text; Single is
                // safe because the chain always yields exactly one string.
                return State.Yield()
                    .IgnoreNulls()
                    .Select(x => x.DbOccurrence)
                    .Where(x => x.HasValue)
                    .Select(x => x.Value)
                    .IgnoreNulls()
                    .Select(o => string.Format(Language.GetLang("LANG_LINKED_TO_XXXX"), Label(o), Room(o), System(o), RootedBySystem(o)))
                    .DefaultIfEmpty(Language.GetLang("LANG_NOT_LINKED"))
                    .Single();
            }
        }

        private static string Label(Occurrence o)
        {
            return o.Article.Label;
        }

        private static string Room(Occurrence o)
        {
            if (o.Room == null)
                return string.Empty;

            // Casts to AbstractRoom to reach FunctionNumberAndName, and adds a leading space so
            // the part joins the rest of the status text.
            return " " + string.Format(Language.GetLang("LANG_IN_ROOM_X"), ((AbstractRoom)o.Room).FunctionNumberAndName);
        }

        private static string System(Occurrence o)
        {
            if (o.MemberOfSystems == null || !o.MemberOfSystems.Any())
                return string.Empty;

            // Passes "s" when there is more than one system, and the quoted names comma-joined,
            // e.g. "S1", "S2" for two systems.
            return " " + string.Format(Language.GetLang("LANG_IN_SYSTEMX_X"), o.MemberOfSystems.Count > 1 ? "s" : String.Empty,
                                       o.MemberOfSystems.Select(s => "\"" + s.NumberAndName + "\"").DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next));
        }

        private static string RootedBySystem(Occurrence o)
        {
            if (o.RootInSystems == null || !o.RootInSystems.Any())
                return string.Empty;

            // Builds the same text as System, but from the systems this occurrence is the root of.
            return " " + string.Format(Language.GetLang("LANG_FEEDING_SYSTEMX_X"), o.RootInSystems.Count > 1 ? "s" : String.Empty,
                                       o.RootInSystems.Select(s => "\"" + s.NumberAndName + "\"").DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next));
        }

        public bool IsLinked => State.IsLinked;

        public bool IsValidDocument
        {
            get { return isValidDocument; }
            set
            {
                // Returns when nothing changed, so the command notifications run only on a real
                // transition.
                if (value == isValidDocument)
                    return;
                isValidDocument = value;
                LinkCommand.RaiseCanExecuteChanged();
                UnlinkCommand.RaiseCanExecuteChanged();
            }
        }

        public void SetTaskExecuting(string message)
        {
            // The text set here shows in the dialog and sets InProgress.
            ProgressText = message;
        }

        public void SetTaskFinished()
        {
            // An empty text clears InProgress.
            ProgressText = string.Empty;
        }

        protected override void HandleWindowClosing()
        {
            base.HandleWindowClosing();
            // Removes the recurring listener, drops any queued one-time link or unlink tasks owned
            // by this view model, and unsubscribes from CloseProject.
            GaltenixRevitPlugin.DequeueTask(selectionChangeListener);
            GaltenixRevitPlugin.CancelAllOneTimeTasks(this);
            GaltenixRevitPlugin.Plugin.CloseProject -= PluginOnCloseProject;
        }


        private void Load(IRevitCommandData data, IEnumerable<Element> instances)
        {
            // Each early return below leaves State as it was and keeps a message in ProgressText,
            // which also keeps InProgress true.
            ProgressText = Language.GetLang("LANG_READING");

            if (data.Document.IsFamilyDocument)
            {
                ProgressText = Language.GetLang("LANG_THIS_DIALOG_CANT_BE_USED_IN_FAMILY_DOCUMENTS");
                return;
            }

            // All instances must share one type id; an empty selection gives a count of zero and
            // ends up at the same message as mixed types.
            var elementTypeIds = instances.Select(x => x.GetTypeId()).Distinct().ToList();
            var elementType = elementTypeIds.Count == 1 ? (ElementType)data.Document.GetElement(elementTypeIds.First()) : null;

            if (elementType == null)
            {
                ProgressText = Language.GetLang("LANG_PLEASE_SELECT_INSTANCES_OF_THE_SAME_FAMILY_TO_VIEW_THEIR_LINK_STATUS");
                return;
            }

            // ReSharper disable once PossibleNullReferenceException
            var service = new LinkInstancesServiceFacade(executer, project, messageBoxService);
            var article = service.GetArticle(data, new RevitElementType(elementType));

            if (article == null)
            {
                ProgressText = Language.GetLang("LANG_THE_FAMILY_OF_THE_SELECTED_INSTANCES_IS_NOT_LINKED_TO_GALTENIX");
                return;
            }

            var occurrences = service.GetLinkedOccurrences(data, instances).ToList();

            // Two or more linked occurrences among the instances stop the load; one becomes a
            // Maybe holding that occurrence, and none becomes Nothing.
            if (occurrences.Count > 1)
            {
                ProgressText = Language.GetLang("LANG_THE_INSTANCES_ARE_LINKED_TO_DIFFENT_OCCURRENCES");
                return;
            }

            // Only the first instance decides the room; the linked item becomes null when nothing
            // contains it or the item is not a Room.
            var room = new RevitElementContainmentProvider(data).DetermineContaning(instances.First()) ?.GetLinkedPrisatraItem(data) as Room;
            var occurrence = occurrences.Count == 1 ? occurrences.Select(value => Maybe.AThing(value)).First() : Maybe<Occurrence>.Nothing;

            State = new LinkOccurrenceContent
                    {
                        DbRoom = room,
                        DbArticle = article,
                        DbOccurrence = occurrence,
                        InModelInstances = instances.Select(x => new RevitInstance(x)).Select(x => new LinkOccurrenceContent.ModelInstanceVM(x.UniqueId, x.Label)).ToList()
                    };

            // Filters the list by the article's Id; a room found above adds a room condition and
            // shows the button that removes it.
            var filter = DbFilter
                .For<Occurrence>(f => f
                    .Where(x => x.Article)
                    .IsEqualTo(article.Id));

            if (room != null)
            {
                filter = filter.And(DbFilter.For<Occurrence>(f => f.Where(x => x.Room).IsEqualTo(room)));
                ShowShowAllButton = true;
            }
            else
                ShowShowAllButton = false;
            // ShowAllCommand's CanExecute reads ShowShowAllButton, so it must be re-evaluated
            // after that value changes.
            ShowAllCommand.RaiseCanExecuteChanged();
            Notify(() => ShowShowAllButton);
            Notify(() => ScopeDescription);
            
            ListOfOccurrences.LoadItems(filter);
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

            // CanExecute requires exactly one selected row, so First picks that row's occurrence.
            var occurrence = ListOfOccurrences.SelectedItems.First().Item;

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                if (ui.ActiveUIDocument.Document.IsFamilyDocument)
                {
                    return;
                }

                var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                Scenarios.StartNewSystemComponentsScenario(data);
                // Resolves the elements again from modelInstances inside the task, so they come
                // from the document that is active when the task runs.
                var validInstances = modelInstances.Select(id => ui.ActiveUIDocument.Document.GetElement(id)).ToList();
                service.Link(data, validInstances, occurrence);
                // Reloads so that State and the list show the new link.
                Load(data, validInstances);

                RefreshMediatorSelectionIfNecessary(validInstances, data);
            }, this);
        }

        /// <summary>
        /// Acts only when the mediator selection holds exactly one item whose external element is a
        /// RevitInstance. If that item shares any UniqueId with the relinked instances, the
        /// selection is rebuilt from them, or cleared when the builder returns nothing; otherwise
        /// it is cleared.
        /// </summary>
        private void RefreshMediatorSelectionIfNecessary(IList<Element> validInstances, IRevitCommandData data)
        {
            var selection = scope.For<ExternalSelection>().Selection.Get();

            if (selection.Count != 1)
                return;

            if (!(selection.Single().Item.ExternalElement is RevitInstance))
                return;

            var externalIds = selection.Single().Item.AllExternalItems.Select(i => i.Id);
            var validExternalIds = validInstances.Select(vi => vi.UniqueId);

            if (externalIds.Intersect(validExternalIds).Any())
            {
                var validSelectionItems = selectionBuilder.CreateInstanceSelection(data, validInstances.Select(i => new RevitInstance(i)).AsList());

                if (validSelectionItems.Any())
                    scope.For<ExternalSelection>().Selection.Set(validSelectionItems);
                else
                    scope.For<ExternalSelection>().Selection.Clear();
            }
            else
                scope.For<ExternalSelection>().Selection.Clear();
        }

        private bool LinkCommandCheckStatus(object obj)
        {
            return IsValidDocument
                   && ListOfOccurrences.SelectedItems.Count() == 1;
        }

        private void UnlinkCommandExecute(object obj)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                if (ui.ActiveUIDocument.Document.IsFamilyDocument)
                {
                    return;
                }
                var linkOccurrenceContainer = new LinkedOccurrenceContainer
                {
                    DbOccurrence = State.DbOccurrence.Value,
                    ModelInstances = State.InModelInstances.Select(x => ui.ActiveUIDocument.Document.GetElement(x.UniqueId)).Select(x => new RevitInstance(x))
                };

                var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                Scenarios.StartNewSystemComponentsScenario(data);
                service.UnLink(data, linkOccurrenceContainer);
                // The reload uses modelInstances, the listener's latest selection, rather than the
                // instances that were just unlinked.
                var validInstances = modelInstances.Select(id => ui.ActiveUIDocument.Document.GetElement(id)).ToList();
                Load(data, validInstances);

                RefreshMediatorSelectionIfNecessary(validInstances, data); // to update the property grid
            }, this);
        }

        private bool UnlinkCommandCheckStatus(object obj)
        {
            return IsValidDocument && IsLinked;
        }

        private void ShowAllOccurrences()
        {
            // Drops the room condition and lists every occurrence of the current article, this
            // time comparing against the DbArticle object, where Load compares against its Id.
            ListOfOccurrences.LoadItems(DbFilter
                                            .For<Occurrence>(f => f
                                                .Where(x => x.Article)
                                                .IsEqualTo(State.DbArticle)));
            ShowShowAllButton = false;
            Notify(() => ShowShowAllButton);
            Notify(() => ScopeDescription);
            Notify(() => LinkStatus);
        }
    }

    /// <summary>
    /// Carries one database occurrence and its model instances to UnLink as a single argument.
    /// </summary>
    public class LinkedOccurrenceContainer
    {
        private IList<RevitInstance> modelInstances;

        public Occurrence DbOccurrence { get; set; }

        public IEnumerable<RevitInstance> ModelInstances
        {
            get { return modelInstances ?? Enumerable.Empty<RevitInstance>(); }
            // Copies the sequence into a list when assigned, so a lazy query such as the one built
            // in UnlinkCommandExecute runs only once; null becomes an empty list.
            set { modelInstances = (value ?? Enumerable.Empty<RevitInstance>()).ToList(); }
        }
    }
}
