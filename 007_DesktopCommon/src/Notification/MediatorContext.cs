/*
 * Gives each item type its own change notification: MediatorContext<T> groups Add, Edit and Delete
 * notifiers with a Selection<T>. Every notifier runs an operation in three steps. Before handlers
 * get the items and an OperationInfo whose Cancel flag can veto, the supplied action does the
 * work, and After handlers fire only when the action reports success. Selection<T> sends each of
 * its changes through its own Changed notifier, so selection handlers can veto and observe changes
 * the same way. A successful Delete also removes the deleted items from the selection, and
 * RemoveHandlersFor detaches one object's handlers from every notifier.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Notification;
using Infrastructure.Extensions;
using Frontend.Infrastructure.Notification;
using System;

namespace Desktop.Common.Notification
{
    /// <include file='doc/Mediator.xml' path='doc/members[@name="MediatorContext"]/*'/>
    public class MediatorContext<T> : ISelectionHolder, IHandlerHolder
    {
        /// <include file='doc/Mediator.xml' path='doc/members[@name="MediatorContext()"]/*'/>
        public MediatorContext()
        {
            Add = new MultiOperationNotifier<T>();
            Edit = new MultiOperationNotifier<T>();
            Delete = new MultiOperationNotifier<T>();
            Selection = new Selection<T>();
            // Ties deletion to the selection: once a Delete succeeds, AfterDeletion drops those
            // items from Selection. The subscription is on the notifier created here, so a Delete
            // assigned later through its setter does not carry it.
            Delete.After += AfterDeletion;
        }

        /// <include file='doc/Mediator.xml' path='doc/members[@name="Add"]/*'/>
        public MultiOperationNotifier<T> Add { get; set; }
        /// <include file='doc/Mediator.xml' path='doc/members[@name="Edit"]/*'/>
        public MultiOperationNotifier<T> Edit { get; set; }
        /// <include file='doc/Mediator.xml' path='doc/members[@name="Delete"]/*'/>
        public MultiOperationNotifier<T> Delete { get; set; }
        /// <include file='doc/Mediator.xml' path='doc/members[@name="Selection"]/*'/>
        public Selection<T> Selection { get; private set; }

        /// <summary>
        /// Lets code that only knows ISelectionHolder reach this same Selection&lt;T&gt; instance.
        /// </summary>
        ISelection ISelectionHolder.Selection { get { return Selection; } }

        /// <include file='doc/Handlers.xml' path='doc/members[@name="RemoveHandlersFor"]/*'/>
        public void RemoveHandlersFor(object obj)
        {
            // A null object returns here and is not passed on to any notifier.
            if (obj == null)
            {
                return;
            }

            Add.RemoveHandlersFor(obj);
            Edit.RemoveHandlersFor(obj);
            Delete.RemoveHandlersFor(obj);
            Selection.RemoveHandlersFor(obj);
        }

        /// <summary>
        /// This goes through Selection's own Changed notifier, so a selection Before handler can
        /// still cancel the removal even though the delete itself has already happened.
        /// </summary>
        private void AfterDeletion(IList<T> elements)
        {
            Selection.Remove(elements);
        }
    }

	/// <include file='doc/Mediator.xml' path='doc/members[@name="MultiOperationNotifier"]/*'/>
    public class MultiOperationNotifier<T> : IHandlerHolder
    {
        #region Before/After
		
		/// <include file='doc/Mediator.xml' path='doc/members[@name="After"]/*'/>
        public WeakEvent<IList<T>> After = new WeakEvent<IList<T>>();
		
		/// <include file='doc/Mediator.xml' path='doc/members[@name="Before"]/*'/>
        public WeakEvent<IList<T>, OperationInfo> Before = new WeakEvent<IList<T>, OperationInfo>();
        #endregion

        #region RemoveHandlersFor
        /// <include file='doc/Handlers.xml' path='doc/members[@name="RemoveHandlersFor"]/*'/>
        public void RemoveHandlersFor(object obj)
        {
            if (obj == null)
            {
                return;
            }

            Before.RemoveHandlerFor(obj);
            After.RemoveHandlerFor(obj);
        }

        #endregion

        #region Execute

        /// <include file='doc/Mediator.xml' path='doc/members[@name="Execute"]/*'/>
        public bool Execute(IList<T> items, Func<T, bool> action)
        {
            // A fresh OperationInfo for each call; any Before handler that sets Cancel stops the
            // run before the action touches an item.
            var info = new OperationInfo();
            Before.Fire(items, info);

            if (info.Cancel)
            {
                return false;
            }

            var result = true;
            // The &= operator does not short-circuit, so the action runs on every item even after
            // one fails. With items [x, y, z] and y failing, all three run, result is false and
            // After is not raised. An empty list leaves result true and raises After with the
            // empty list.
            foreach (var item in items)
            {
                result &= action(item);
            }

            if (!result)
            {
                return false;
            }

            After.Fire(items);

            return true;
        }

        /// <include file='doc/Mediator.xml' path='doc/members[@name="Execute"]/*'/>
        public bool ExecuteMany(IList<T> items, Func<IList<T>, bool> action)
        {
            // Same sequence as Execute, but the action receives the whole list in one call and its
            // single result decides whether After fires.
            var info = new OperationInfo();
            Before.Fire(items, info);

            if (info.Cancel)
            {
                return false;
            }

            if (!action(items))
            {
                return false;
            }

            After.Fire(items);

            return true;
        }

        /// <include file='doc/Mediator.xml' path='doc/members[@name="Execute"]/*'/>
        public bool Execute(IList<T> items, Func<T, bool> action, object source)
        {
            var info = new OperationInfo();
            // These source overloads also pass source to the Before and After events, so handlers
            // can tell which caller started the change.
            Before.Fire(items, info, source);

            if (info.Cancel)
            {
                return false;
            }

            var result = true;
            foreach (var item in items)
            {
                result &= action(item);
            }

            if (!result)
            {
                return false;
            }

            After.Fire(items, source);

            return true;
        }

        /// <include file='doc/Mediator.xml' path='doc/members[@name="Execute"]/*'/>
        public bool ExecuteMany(IList<T> items, Func<IList<T>, bool> action, object source)
        {
            var info = new OperationInfo();
            Before.Fire(items, info, source);

            if (info.Cancel)
            {
                return false;
            }

            if (!action(items))
            {
                return false;
            }

            After.Fire(items, source);

            return true;
        }

        /// <include file='doc/Mediator.xml' path='doc/members[@name="Fire"]/*'/>
        public void Fire(IList<T> items)
        {
            // Raises After alone: no Before handler is asked, nothing can cancel, and no action
            // runs.
            After.Fire(items);
        }
        #endregion
    }

	/// <include file='doc/Mediator.xml' path='doc/members[@name="OperationInfo"]/*'/>
	public class OperationInfo
    {
		/// <include file='doc/Mediator.xml' path='doc/members[@name="Cancel"]/*'/>
        public bool Cancel { get; set; }
    }

	/// <include file='doc/Mediator.xml' path='doc/members[@name="OperationNotifier"]/*'/>
    public class OperationNotifier<T> : IHandlerHolder
    {
        #region Before/After

		/// <include file='doc/Mediator.xml' path='doc/members[@name="Before"]/*'/>
        public WeakEvent<T, OperationInfo> Before = new WeakEvent<T, OperationInfo>();

		/// <include file='doc/Mediator.xml' path='doc/members[@name="After"]/*'/>
        public WeakEvent<T> After = new WeakEvent<T>();

        #endregion

        #region Execute
        ///<summary>Checks if the operation can run, executes it and raises the after notification</summary>
        /// <include file='doc/Mediator.xml' path='doc/members[@name="Execute"]/*'/>
        public bool Execute(T item, Func<T, bool> action)
        {
            // Single-item counterpart of MultiOperationNotifier.Execute: Before may cancel, the
            // action runs once, and After fires only if it returned true.
            var info = new OperationInfo();
            Before.Fire(item, info);

            if (info.Cancel)
            {
                return false;
            }
            
            if (!action(item))
            {
                return false;
            }

            After.Fire(item);

            return true;
        }

        /// <include file='doc/Mediator.xml' path='doc/members[@name="Execute"]/*'/>
        public bool Execute(T item, Func<T, bool> action, object source)
        {
            var info = new OperationInfo();
            Before.Fire(item, info, source);

            if (info.Cancel)
            {
                return false;
            }
            
            if (!action(item))
            {
                return false;
            }

            After.Fire(item, source);

            return true;
        }

        /// <include file='doc/Mediator.xml' path='doc/members[@name="Fire"]/*'/>
        public void Fire(T item)
        {
            After.Fire(item);
        }
        #endregion

        #region RemoveHandlersFor
        /// <include file='doc/Handlers.xml' path='doc/members[@name="RemoveHandlersFor"]/*'/>
        public void RemoveHandlersFor(object obj)
        {
            if (obj == null)
            {
                return;
            }

            Before.RemoveHandlerFor(obj);
            After.RemoveHandlerFor(obj);
        }

        #endregion
    }

	/// <include file='doc/Mediator.xml' path='doc/members[@name="Selection"]/*'/>
    public class Selection<T> : ISelection, IHandlerHolder
    {
        /// <summary>
        /// The single list that holds the selection; every change goes through RaiseChanged, which
        /// passes this same list to the Changed handlers.
        /// </summary>
        private readonly IList<T> selection = new List<T>();

        #region FireChangedSelection

		/// <include file='doc/Mediator.xml' path='doc/members[@name="Changed"]/*' />  
        public OperationNotifier<IList<T>> Changed = new OperationNotifier<IList<T>>();
        
		/// <include file='doc/Mediator.xml' path='doc/members[@name="Highlight"]/*' />  
        public OperationNotifier<IList<T>> Highlight = new OperationNotifier<IList<T>>();
        
        #endregion

        #region Get
        /// <include file='doc/Mediator.xml' path='doc/members[@name="Get"]/*' />         
        public System.Collections.ObjectModel.ReadOnlyCollection<T> Get()
        {
            // ReadOnlyCollection wraps the list without copying it, so the returned view shows
            // later selection changes.
            return new System.Collections.ObjectModel.ReadOnlyCollection<T>(selection);
        }


        /// <include file='doc/Mediator.xml' path='doc/members[@name="Get()"]/*' />         
        System.Collections.ObjectModel.ReadOnlyCollection<object> ISelection.Get()
        {
            // Unlike the generic Get, this builds a copied list of objects, so the result is a
            // snapshot that later changes do not affect.
            return new System.Collections.ObjectModel.ReadOnlyCollection<object>(selection.Cast<object>().ToList());
        }
        #endregion

        #region Set

        /// <include file='doc/Mediator.xml' path='doc/members[@name="Set"]/*' />
        public void Set(IEnumerable<T> newSelection)
        {
            RaiseChanged((x) =>
            {
                // Copied first so setting works even when newSelection is a view over the selection.
                var items = newSelection.ToList();
                selection.Clear();
                items.ForEach(y => selection.Add(y));
                return true;
            });
        }

        /// <include file='doc/Mediator.xml' path='doc/members[@name="Set"]/*' />
        public void Set(IEnumerable<T> newSelection, object source)
        {
            RaiseChanged((x) =>
            {
                var items = newSelection.ToList();
                selection.Clear();
                items.ForEach(y => selection.Add(y));
                return true;
            }, source);
        }

        /// <include file='doc/Mediator.xml' path='doc/members[@name="Set(Item)"]/*' />
        public void Set(T newSelection)
        {
            // A null item clears the selection instead of selecting null.
            if (newSelection == null)
            {
                 Clear();
                 return;
            }

            Set(new List<T> { newSelection });
        }
        /// <include file='doc/Mediator.xml' path='doc/members[@name="Set(Item)"]/*' />
        public void Set(T newSelection, object source)
        {
            if (newSelection == null)
            {
                Clear(source);
                return;
            }

            Set(new List<T> { newSelection }, source);
        }

        #endregion

        #region Add
        /// <include file='doc/Mediator.xml' path='doc/members[@name="Add"]/*' />         
        public void Add(T element)
        {
            // A null element returns here and raises nothing; there is no duplicate check, so an
            // item that is already selected is added a second time.
            if (element == null)
            {
                 return;
            }
            RaiseChanged((x) =>
                {
                    selection.Add(element);
                    return true;
                });
        }
        #endregion

        #region Remove
        /// <include file='doc/Mediator.xml' path='doc/members[@name="Remove(Item)"]/*' />
        public void Remove(T element)
        {
            // The action returns List.Remove's result, so for an element that is not selected it
            // is false and After is not raised.
            RaiseChanged((x) => selection.Remove(element));
        }

        /// <include file='doc/Mediator.xml' path='doc/members[@name="Remove(Item[])"]/*' />
        public void Remove(IEnumerable<T> elements)
        {
            RaiseChanged((x) =>
            {
                // ToList takes a snapshot before removing, so an enumerable backed by the
                // selection is not walked while it changes. Unlike Remove(T), this always reports
                // success, so After fires even when no element was present.
                foreach (var element in elements.ToList())
                {
                    selection.Remove(element);
                }

                return true;
            });
        }
        #endregion

        public bool Any()
        {
            return selection.Any();
        }

        /// <summary>
        /// Asks the Changed.Before handlers without changing anything; one that cancels vetoes the
        /// clear.
        /// </summary>
        public bool CanClear()
        {
            var operationInfo = new OperationInfo();
            // Before handlers receive a copy of the selection, so nothing they do to that list
            // alters the real selection.
            Changed.Before.Fire(selection.ToList(), operationInfo);
            return !operationInfo.Cancel;
        }

        /// <summary>
        /// True when the selection is empty afterwards (a Before handler may cancel the clear).
        /// </summary>
        bool ISelection.Clear()
        {
            Clear();
            return !selection.Any();
        }

        #region Clear
        ///<summary>Clears the selection</summary>
        public void Clear()
        {
            // An empty selection returns without raising Changed, so a second Clear in a row fires
            // nothing.
            if (!selection.Any())
            {
                return;
            }

            // GetType() is Selection<T>, so its one generic argument is T; for Selection<Order>
            // the trace reads "Order: Clear".
            System.Diagnostics.Trace.WriteLine("{0}: Clear".FormatWith(GetType().GenericTypeArguments[0].Name), "Selection");
            RaiseChanged((list) =>
                {
                selection.Clear();
                return true;
            });
        }

        ///<summary>Clears the selection</summary>
        public void Clear(object source)
        {
            if (!selection.Any())
            {
                return;
            }

            System.Diagnostics.Trace.WriteLine("{0}: Clear From {1}".FormatWith(GetType().GenericTypeArguments[0].Name, source), "Selection");
            RaiseChanged((list) =>
            {
                selection.Clear();
                return true;
            }, source);
        }
        #endregion

        /// <include file='doc/Handlers.xml' path='doc/members[@name="RemoveHandlersFor"]/*'/>
        public void RemoveHandlersFor(object obj)
        {
            // Detaches obj from both the Changed and the Highlight notifiers.
            Changed.RemoveHandlersFor(obj);
            Highlight.RemoveHandlersFor(obj);
        }

        private void RaiseChanged(Func<IList<T>, bool> lambda)
        {
            // Execute gives the live list to Before handlers before the lambda changes it and to
            // After handlers afterwards: removing b from [a, b] shows [a, b] in Before and [a] in
            // After.
            Changed.Execute(selection, lambda);
        }

        private void RaiseChanged(Func<IList<T>, bool> lambda, object source)
        {
            Changed.Execute(selection, lambda, source);
        }

    }
}
