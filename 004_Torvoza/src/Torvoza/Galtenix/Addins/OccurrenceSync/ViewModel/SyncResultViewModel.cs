/*
 * Shows the outcome of a synchronization in a modal window: the changes object supplies a
 * description, and the notes are filtered to those that carry exceptions. Each Show overload
 * builds a view model with a new window, blocks on ShowDialog and returns the view model after the
 * window closes. The overload that takes a string uses a private subclass that returns that string
 * in place of the changes' own description.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod;
using Torvoza.Galtenix.Addins.OccurrenceSync.View;
using Frontend.WPF.ViewModel;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    public class SyncResultViewModel : ViewModelBase<SyncResultWindow>
    {
        private readonly ISyncChangesTemp changes;
        private readonly IList<ExceptionNote> resultNotes;

        public SyncResultViewModel(ISyncChangesTemp changes, IEnumerable<ExceptionNote> resultNotes)
            : base(new SyncResultWindow())
        {
            this.changes = changes;
            // A caller's list is kept as given, and any other sequence is copied once, so
            // ExceptionNotes can enumerate it repeatedly.
            this.resultNotes = resultNotes as IList<ExceptionNote> ?? resultNotes.ToList();
        }

        public IEnumerable<ExceptionNote> ExceptionNotes
        {
            // The filter is applied lazily on each get.
            get { return this.resultNotes.Where(note => note.HasExceptions); }
        }

        public string Summary
        {
            get { return "Operation results"; }
        }

        public virtual string ChangesDescription
        {
            get { return this.changes.Description; }
        }

        public static SyncResultViewModel Show(ISyncChangesTemp changes, IEnumerable<ExceptionNote> resultNotes)
        {
            var viewModel = new SyncResultViewModel(changes, resultNotes);
            viewModel.View.ShowDialog();
            return viewModel;
        }

        public static SyncResultViewModel Show(ISyncChangesTemp changes, IEnumerable<ExceptionNote> resultNotes, string changesDescription)
        {
            // This variation displays the supplied text instead of changes.Description.
            var viewModel = new SyncResultViewModelVariation(changes, resultNotes, changesDescription);
            viewModel.View.ShowDialog();
            return viewModel;
        }

        private class SyncResultViewModelVariation : SyncResultViewModel
        {
            private readonly string changesDescription;

            public SyncResultViewModelVariation(ISyncChangesTemp changes, IEnumerable<ExceptionNote> resultNotes, string changesDescription)
                : base(changes, resultNotes)
            {
                this.changesDescription = changesDescription;
            }

            public override string ChangesDescription
            {
                get { return this.changesDescription; }
            }
        }
    }
}
