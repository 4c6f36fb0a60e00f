/*
 * Edits one filter condition, made of an attribute, an operator and a value. Choosing an attribute
 * loads that attribute's operators and selects the first one. Selecting an operator asks
 * `ValueSelectorFactory` for a matching value editor, carrying the old value over when the editor
 * type is unchanged. Every step raises `Changed`, so owners can re-check validity.
 * `GetDbFilterFactory` and `SetDbFilterFactory` convert between this UI state and a
 * `DbFilterFactory`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Desktop.Common.Filter.Views;
using Domain.Services.Filter;
using Infrastructure.Notification;
using Infrastructure.ORM.AvailabilityRules;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Frontend.WPF.ViewModel;
using Languages;

namespace Desktop.Common.Filter.ViewModels
{
    public class FilterViewModel : ViewModelBase<FilterView>
    {
        private readonly Type type;
        private readonly ValueSelectorFactory valueSelectorFactory;
        private bool isLast;
        private bool isOnlyLevelInGroup;
        private bool isReadOnly;
        private FilterOperator selectedOperator;

        public WeakEvent AddNew { get; set; } = new WeakEvent();

        public WeakEvent Changed { get; set; } = new WeakEvent();

        /// <summary>
        /// Passes this instance along, so the owner can tell which condition asked to be removed.
        /// </summary>
        public WeakEvent<FilterViewModel> Remove { get; set; } = new WeakEvent<FilterViewModel>();

        public FilterViewModel(IEnumerable<IAttributeDescriptor> attributes, Type type, IEnumerable<EntityTypeWithName> entityTypes, IItemPropertyMapperFactory itemPropertyMapperFactory, ValueSelectorFactory valueSelectorFactory)
            : base(new FilterView())
        {
            this.type = type;
            AttributeVM = new FilterAttributeViewModel(attributes, type, entityTypes, new DefaultHierarchyAvailabilityRulesProvider(), itemPropertyMapperFactory, false);
            AttributeVM.Changed += OnAttributeChanged;
            View.AddNew += FireAddNew;
            View.Remove += FireRemove;
            this.valueSelectorFactory = valueSelectorFactory;
            // `selectedOperator` is still null here, so the first editor is always built for
            // `Greater` with no attribute.
            ValueView = this.valueSelectorFactory.GetViewByAttributeType(null, SelectedOperator?.Index ?? OperatorIndex.Greater, this.type);
        }

        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }

            set
            {
                isReadOnly = value;
                Notify(() => IsReadOnly);
                // Operator editing depends on the read-only flag, so it is notified as well.
                Notify(() => IsOperatorEnabled);

                AttributeVM.IsReadOnly = isReadOnly;
            }
        }

        public FilterAttributeViewModel AttributeVM { get; }

        public IList<FilterOperator> Operators { get; set; }

        public IValueSelector ValueView { get; private set; }

        /// <summary>
        /// A condition counts as valid only when an attribute, an operator and an editor are
        /// present. An operator that needs no value is valid whatever the editor holds. Otherwise
        /// an empty string counts as missing, and so does null.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (IsReadOnly)
                {
                    return false;
                }

                if (AttributeVM?.SelectedAttribute == null || SelectedOperator == null || ValueView == null)
                {
                    return false;
                }

                if (!SelectedOperator.RequireValue)
                {
                    return true;
                }

                if (ValueView.Value is string)
                {
                    return !string.IsNullOrEmpty((string)ValueView.Value);
                }

                return ValueView.Value != null;
            }
        }

        public bool IsLast
        {
            get
            {
                return isLast;
            }

            set
            {
                isLast = value;
                Notify(() => AddNewVisibility);
                Notify(() => RemoveVisibility);
            }
        }

        public bool IsOnlyLevelInGroup
        {
            get
            {
                return isOnlyLevelInGroup;
            }

            set
            {
                isOnlyLevelInGroup = value;
                Notify(() => IsOnlyLevelInGroup);
                Notify(() => RemoveVisibility);
            }
        }

        public FilterOperator SelectedOperator
        {
            get
            {
                return selectedOperator;
            }

            set
            {
                selectedOperator = value;
                Notify(() => SelectedOperator);
                // Setting the operator always rebuilds the value editor, even when the same
                // operator is assigned again.
                OnOperatorChanged();
            }
        }

        public Visibility AddNewVisibility => IsLast ? Visibility.Visible : Visibility.Collapsed;

        public Visibility RemoveVisibility => Visibility.Visible;

        public bool IsValueEnabled => SelectedOperator != null && SelectedOperator.RequireValue;

        /// <summary>
        /// With no operator the value box is shown but disabled, since `IsValueEnabled` needs an
        /// operator.
        /// </summary>
        public bool IsValueVisible => SelectedOperator == null || SelectedOperator.RequireValue;

        public bool IsOperatorEnabled => AttributeVM?.SelectedAttribute != null && !IsReadOnly;

        public DbFilterFactory GetDbFilterFactory(Type filterEntityType)
        {
            var selectedAttribute = AttributeVM?.SelectedAttribute;
            // The attribute's own `ForType` wins; the caller's `filterEntityType` is used only
            // when no attribute is selected or it has no type.
            var type = selectedAttribute?.ForType;
            if (type == null)
            {
                type = filterEntityType;
            }

            return new DbFilterFactory(type, selectedAttribute?.Attribute, SelectedOperator, ValueView?.Value);
        }

        /// <summary>
        /// Order matters. The attribute is set first, so the operator list exists. The operator is
        /// set next, because that replaces the value editor. Only then is the value written, so it
        /// lands in the final editor rather than one about to be discarded.
        /// </summary>
        public void SetDbFilterFactory(DbFilterFactory factory)
        {
            AttributeVM.SetSelectedAttribute(factory.EntityType, factory.Attribute);
            OnAttributeChanged();
            SelectedOperator = factory.FilterOperator;
            OnOperatorChanged();
            ValueView.SetValue(factory.Value);
        }

        private void OnAttributeChanged()
        {
            if (AttributeVM?.SelectedAttribute == null)
            {
                // With no attribute, the editor is rebuilt only if an operator exists, since its
                // index is needed. `Changed` is not fired on this path.
                if (SelectedOperator != null)
                {
                    ValueView = valueSelectorFactory.GetViewByAttributeType(null, SelectedOperator.Index, type);
                }

                return;
            }

            Operators = FilterOperator.For(AttributeVM.SelectedAttribute.Attribute);
            // `First` throws if `FilterOperator.For` returns no operators. The assignment goes
            // through the setter, so `OnOperatorChanged` runs here and rebuilds the editor.
            SelectedOperator = Operators.First();

            Notify(() => Operators);
            Notify(() => SelectedOperator);
            Notify(() => AddNewVisibility);
            Notify(() => RemoveVisibility);
            Notify(() => IsOperatorEnabled);

            Changed.Fire();
        }

        private void OnOperatorChanged()
        {
            // Saved before the editor is replaced, so the value can be restored when the new
            // editor has the same runtime type. For example, moving between two operators that
            // both get a text editor keeps the typed text; switching to a different editor type
            // starts empty.
            var previousValue = ValueView?.Value;
            var previousSelectorType = ValueView?.GetType();

            // Requires a non-null `SelectedOperator`, because its `Index` is read unconditionally.
            ValueView = valueSelectorFactory.GetViewByAttributeType(AttributeVM?.SelectedAttribute?.Attribute, SelectedOperator.Index, type);
            if (ValueView.GetType() == previousSelectorType)
            {
                ValueView.SetValue(previousValue);
            }

            ValueView.ValueChanged += OnValueChanged;
            // Runs once straight away, so validity is re-evaluated for the new editor without
            // waiting for input.
            OnValueChanged();

            Notify(() => ValueView);
            Notify(() => IsValueEnabled);
            Notify(() => IsValueVisible);

            Changed.Fire();
        }

        private void OnValueChanged()
        {
            Notify(() => IsValid);

            Changed.Fire();
        }

        private void FireAddNew()
        {
            AddNew.Fire();
        }

        private void FireRemove()
        {
            Remove.Fire(this);
        }
    }
}
