/*
 * Lets the user add a condition to the filter group: AvailableConditions lists the choices through
 * a supplied function, and AddCommand closes the dropdown and passes the picked condition to a
 * supplied callback.
 */
using System;
using System.Collections.Generic;
using Domain.Services.FilterConditions;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.PropertyChanged;

namespace Desktop.Common.Navigation.FilterConditionViewModels
{
    /// <summary>
    /// The filter group's last entry, the "add" button: it offers the conditions not shown yet and
    /// shows the one picked. It is no condition itself and can't be removed.
    /// </summary>
    public class DummyFilterConditionViewModel : PropertyChangedImpl, IFilterConditionViewModel
    {
        /// <summary>
        /// Called again on every read of AvailableConditions, so the choices follow the group's
        /// current state instead of a snapshot.
        /// </summary>
        private readonly Func<IEnumerable<IFilterConditionViewModel>> availableConditions;
        private bool isOpen;

        public DummyFilterConditionViewModel(Func<IEnumerable<IFilterConditionViewModel>> availableConditions, Action<IFilterConditionViewModel> addCondition)
        {
            this.availableConditions = availableConditions;
            AddCommand = new DelegateCommand(parameter =>
            {
                // Any other parameter, null included, does nothing.
                if (parameter is IFilterConditionViewModel condition)
                {
                    IsOpen = false;
                    addCondition(condition);
                }
            });
        }

        /// <summary>
        /// Null, as this entry contributes nothing to filtering.
        /// </summary>
        public IFilterCondition FilterCondition => null;

        public bool CanRemove => false;

        public bool IsOpen
        {
            get => isOpen;
            set
            {
                isOpen = value;
                Notify(nameof(IsOpen));
                // Notifying AvailableConditions here makes the bound list ask the function again
                // whenever the dropdown opens or closes.
                Notify(nameof(AvailableConditions));
            }
        }

        public IEnumerable<IFilterConditionViewModel> AvailableConditions => availableConditions();

        public DelegateCommand AddCommand { get; }

        public void Reset()
        {
            IsOpen = false;
        }
    }
}
