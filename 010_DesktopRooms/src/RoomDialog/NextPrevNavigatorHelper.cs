/*
 * Drives previous/next navigation through a list of items and exposes two commands tied to the
 * current item. SetScope supplies the list and SetCurrent the position, and both re-raise
 * CanExecuteChanged so bound controls refresh. A move asks the load callback to open the
 * neighbouring item and advances only if that callback returns true. Both commands stay disabled
 * when the context check fails or no neighbour exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Commands;
using Infrastructure.Extensions;

namespace Desktop.Rooms.RoomDialog
{
    public class NextPrevNavigatorHelper<T> where T:class
    {
        /// <summary>
        /// Opens the given item; returning false leaves the current item unchanged.
        /// </summary>
        private readonly Func<T, bool> loadAction;
        /// <summary>
        /// Extra gate for both commands, checked before any neighbour lookup.
        /// </summary>
        private readonly Func<bool> canGoPrevNextAction;
        private IList<T> itemsToNavigateOn;
        private T current;
        public NextPrevNavigatorHelper(Func<T, bool> loadAction, Func<bool> canGoPrevNextAction)
        {
            this.loadAction = loadAction;
            this.canGoPrevNextAction = canGoPrevNextAction;
            itemsToNavigateOn = new List<T>();

            // The lambdas read the field when they run, so the commands always act on the latest
            // SetCurrent value.
            GoNextCommand = new DelegateCommand(o => GoNextItem(current), l => CanNextItem(current));
            GoPrevCommand = new DelegateCommand(o => GoPrevItem(current), l => CanPrevItem(current));
        }

        public DelegateCommand GoNextCommand { get; }
        public DelegateCommand GoPrevCommand { get; }
        
        public void SetScope(IList<T> itemsToNavigateOn)
        {
            this.itemsToNavigateOn = itemsToNavigateOn;
            GoNextCommand.RaiseCanExecuteChanged();
            GoPrevCommand.RaiseCanExecuteChanged();
        }

        public void SetCurrent(T current)
        {
            this.current = current;
            GoNextCommand.RaiseCanExecuteChanged();
            GoPrevCommand.RaiseCanExecuteChanged();
        }

        private void GoNextItem(T current)
        {
            var currentNext = GetNextItem(current);
            if (loadAction.Invoke(currentNext))
                SetCurrent(currentNext);
        }

        private void GoPrevItem(T current)
        {
            var currentPrev = GetPrevItem(current);
            if (loadAction.Invoke(currentPrev))
                SetCurrent(currentPrev);
        }

        private T GetNextItem(T current)
        {
            if (current == null)
            {
                return current;
            }

            var currentIndex = itemsToNavigateOn.IndexOf(current);
            var nextIndex = currentIndex + 1;

            // Example: with 3 items and current at index 2, nextIndex is 3 and the result is null;
            // an item not in the list (index -1) also yields null.
            return currentIndex < 0 || nextIndex >= itemsToNavigateOn.Count
                ? default(T)
                : itemsToNavigateOn.ElementAt(nextIndex);
        }

        private bool CanNextItem(T current)
        {
            if (!ContextualCanExecute())
            {
                return false;
            }

            return GetNextItem(current) != null;
        }

        private bool ContextualCanExecute()
        {
            return (canGoPrevNextAction?.Invoke()).ToBool();
        }
        
        private T GetPrevItem(T current)
        {
            if (current == null)
            {
                return current;
            }

            var currentIndex = itemsToNavigateOn.IndexOf(current);
            var previousIndex = currentIndex - 1;

            // Index 0 has no predecessor, and an item missing from the list (-1) fails the same
            // test; current at index 2 yields the item at 1.
            return currentIndex <= 0 || previousIndex >= itemsToNavigateOn.Count
                ? default(T)
                : itemsToNavigateOn.ElementAt(previousIndex);
        }

        private bool CanPrevItem(T current)
        {
            if (!ContextualCanExecute())
            {
                return false;
            }

            return GetPrevItem(current) != null;
        }
    }
}
