/*
 * Every change to the selection goes through RaiseChanged, which hands the Changed notifier a
 * read-only view of the current list together with a lambda that performs the change. Each lambda
 * returns true, except the single-element Remove, which returns whether the element was found.
 * Readers always get snapshot copies, never the live list. Single-item overloads turn null into a
 * clear or into nothing, and most operations have an overload that passes a source object on to
 * the notifier. SetFor passes a new list to the handlers of one target type without touching the
 * stored list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Infrastructure;
using Infrastructure.Extensions;

namespace Frontend.Infrastructure.Notification {

	///<summary>
	/// This class maintains a thread safe selection list of entities.
	/// On ANY change to the list, event handlers will be invoked.
	/// These event handlers interogate this list to determine the relevant read-only selection.
	///</summary>
	[DebuggerDisplay("Count = {Count}")]
	public sealed class Selection<T> : ISelection, IHandlerHolder where T : class {

		public OperationNotifier<IList<T>> Changed { get; } = new OperationNotifier<IList<T>>();

		/// <summary>
		/// Highlight is never raised in this class; it only counts toward HasSubscribers and
		/// handler removal.
		/// </summary>
		public OperationNotifier<IReadOnlyCollection<T>> Highlight { get; } = new OperationNotifier<IReadOnlyCollection<T>>();

		readonly ThreadSafeList<T> selection = new ThreadSafeList<T>();

		public Selection() { }

		public bool HasSubscribers => Changed.HasSubscribers || Highlight.HasSubscribers;

		public int Count => selection.Count;

		[DebuggerStepThrough]
		public ReadOnlyCollection<T> Get() => new ReadOnlyCollection<T>(selection.ToList());

		[DebuggerStepThrough]
		public ReadOnlyCollection<T> GetNonNulls() =>
			new ReadOnlyCollection<T>(selection.ToList().Where(o => o != null).AsList());

		[DebuggerStepThrough]
		public bool Any() => selection.Any();

		[DebuggerStepThrough]
		ReadOnlyCollection<object> ISelection.Get() => new ReadOnlyCollection<object>(selection.ToList().Cast<object>().AsList());

		[DebuggerStepThrough]
		public void Set(IEnumerable<T> newSelection) {
			RaiseChanged(x => {
				selection.ReplaceAll(newSelection);
				return true;
			});
		}

		[DebuggerStepThrough]
		public void Set(IEnumerable<T> newSelection, object source) {
			RaiseChanged(x => {
				selection.ReplaceAll(newSelection);
				return true;
			}, source);
		}

		[DebuggerStepThrough]
		public void Set(T newSelection) {
			// Null means clear, so Set(null) raises Changed only if the list was not already
			// empty.
			if(newSelection == null) {
				Clear();
			} else {
				this.Set(new List<T> { newSelection });
			}
		}

		[DebuggerStepThrough]
		public void Set(T newSelection, object source) {
			if(newSelection == null) {
				Clear(source);
			} else {
				Set(new List<T> { newSelection }, source);
			}
		}

		[DebuggerStepThrough]
		public void SetFor(Type targetType, T newSelection) {
			// A null element does nothing and raises no notification.
			if(newSelection != null) {
				SetFor(targetType, new List<T> { newSelection });
			}
		}

		[DebuggerStepThrough]
		public void SetFor(Type targetType, IEnumerable<T> newSelection) {
			// The stored selection is not modified: the new items go to ExecuteFor for targetType,
			// and the lambda makes no change.
			var immutable = global::Infrastructure.ReadOnlyList.AsReadOnly(newSelection);
			RaiseChangedFor(targetType, immutable, x => true);
		}

		[DebuggerStepThrough]
		public void Add(T element) {
			// Null elements are ignored without any notification; the collection overload does not
			// filter them.
			if(element == null) {
				return;
			}
			RaiseChanged(x => {
				selection.Add(element);
				return true;
			});
		}

		[DebuggerStepThrough]
		public void Add(T element, object source) {
			if(element == null) {
				return;
			}
			RaiseChanged(x => {
				selection.Add(element);
				return true;
			}, source);
		}

		[DebuggerStepThrough]
		public void Add(IEnumerable<T> elements, object source) {
			RaiseChanged(x => {
				selection.AddRange(elements); return true;
			}, source);
		}

		[DebuggerStepThrough]
		public void Remove(T element) {
			// Returns false to the notifier when the element was not in the list.
			RaiseChanged(x => selection.Remove(element));
		}

		[DebuggerStepThrough]
		public void Remove(T element, object source) {
			RaiseChanged(x => selection.Remove(element), source);
		}

		[DebuggerStepThrough]
		public void Remove(IEnumerable<T> elements) {
			RaiseChanged(x => {
				// ToList snapshots the input first, so passing a view of this same selection does
				// not enumerate a list while it shrinks.
				foreach(var item in elements.ToList()) {
					selection.Remove(item);
				}

				return true;
			});
		}

		[DebuggerStepThrough]
		public void Remove(IEnumerable<T> elements, object source) {
			RaiseChanged(x => {
				elements.ForEach(e => selection.Remove(e));
				return true;
			}, source);
		}

		[DebuggerStepThrough]
		public bool CanClear() {
			var operationInfo = new OperationInfo();
			Changed.Before.Fire(selection.ToList(), operationInfo);
			return !operationInfo.Cancel;
		}

		[DebuggerStepThrough]
		public bool Clear() {
			// Clearing an empty selection succeeds without raising Changed.
			if(!selection.Any()) {
				return true;
			}

			var made = RaiseChanged(list => {
				selection.Clear();
				return true;
			});
			return made;
		}

		[DebuggerStepThrough]
		public bool Clear(object source) {
			if(!selection.Any()) {
				return true;
			}

			var made = RaiseChanged(list => {
				selection.Clear();
				return true;
			}, source);
			return made;
		}

		[DebuggerStepThrough]
		public void ClearNoRaiseChanged() {
			if(!selection.Any()) {
				return;
			}
			selection.Clear();
		}

		[DebuggerStepThrough]
		public void RemoveHandlersFor(object obj) {
			Changed.RemoveHandlersFor(obj);
			Highlight.RemoveHandlersFor(obj);
		}

		[Conditional("DEBUG"), DebuggerStepThrough]
		static void DebugTrace(string format, params object[] args) {
		}

		[Conditional("DEBUG")]
		static void ThrowIfIProject(Type entityType) {
			if(entityType.Name == "IProject") {
				throw new InvalidOperationException("We should not use IProject for selection or focus. Use ProjectEntity instead.");
			}
		}

		[DebuggerStepThrough]
		bool RaiseChanged(Func<IList<T>, bool> lambda) {
			return Changed.Execute(selection.AsReadOnly(), lambda);
		}

		[DebuggerStepThrough]
		bool RaiseChanged(Func<IList<T>, bool> lambda, object source) {
			return Changed.Execute(selection.AsReadOnly(), lambda, source);
		}

		[DebuggerStepThrough]
		bool RaiseChangedFor(Type targetType, global::Infrastructure.ReadOnlyList<T> newSelection, Func<IList<T>, bool> lambda) {
			// The new items are copied into a fresh list before going to the handlers of
			// targetType.
			return Changed.ExecuteFor(targetType, newSelection.ToList(), lambda);
		}
	}
}
