/*
 * Models one filter row as a chain of three parts: an attribute, a condition chosen from those
 * that fit the attribute's type, and a value entered through a selector view that fits that type.
 * Picking an attribute rebuilds Condition, and picking a condition rebuilds Value. So Condition
 * and Value stay null until an attribute is chosen, and the value is replaced whenever the
 * condition changes. Changes anywhere in the chain surface as Changed, and the view's add and
 * remove buttons surface as AddNew and Remove.
 */
using System;
using System.Collections.Generic;
using System.Security.RightsManagement;
using System.Windows;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Desktop.Common.Filter.Views;
using Desktop.Common.Filter.Views.ValueSelectors;
using Domain.Services.Filter;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.Filter.ViewModels
{
    public class FilterLevelViewModel : ViewModelBase<FilterLevelView>
    {
        private bool isLast;
        private bool isOnlyLevelInGroup;
        private bool isReadOnly;
        public WeakEvent AddNew = new WeakEvent();
        public WeakEvent Changed = new WeakEvent();
        public WeakEvent<FilterLevelViewModel> Remove = new WeakEvent<FilterLevelViewModel>();

        public FilterLevelViewModel(FilterLevelView view, IEnumerable<IAttributeDescriptor> attributes)
            : base(view)
        {
            Attribute = new FilterLevelAttributeViewModel(new FilterLevelAttributeView(), attributes);
            Attribute.Changed += OnAttributeChanged;
            View.AddNew += FireAddNew;
            View.Remove += FireRemove;
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;
                Notify(() => IsReadOnly);
                Attribute.IsReadOnly = isReadOnly;
                // Condition and Value exist only once an attribute has been chosen, so they can
                // still be null here.
                if (Condition != null)
                {
                    Condition.IsReadOnly = isReadOnly;
                }
                if (Value != null)
                {
                    Value.IsReadOnly = isReadOnly;
                }
            }
        }

        public FilterLevelAttributeViewModel Attribute { get; private set; }

        public FilterLevelConditionViewModel Condition { get; private set; }

        public FilterLevelValueViewModel Value { get; private set; }

        public bool IsValid
        {
            get
            {
                // A read-only row is reported as invalid.
                if (IsReadOnly)
                {
                    return false;
                }
                // The attribute is checked first because, without one, Condition may never have
                // been created, and short-circuiting keeps it from being dereferenced.
                if (Attribute.SelectedAttribute == null || Condition.SelectedFactory == null || Value == null)
                {
                    return false;
                }
                // A condition that needs no value makes the row valid whatever Value holds.
                // Otherwise a string must be non-empty ("" fails, "a" passes), and any other value
                // must be non-null.
                if (!Condition.SelectedFactory.RequireValue)
                {
                    return true;
                }
                if (Value.Value is string)
                {
                    return !string.IsNullOrEmpty((string) Value.Value);
                }
                return Value.Value != null;
            }
        }

        public bool IsLast
        {
            get { return isLast; }
            set
            {
                isLast = value;
                Notify(() => AddNewVisibility);
                Notify(() => AndOrVisibility);
                Notify(() => RemoveVisibility);
            }
        }

        public bool IsOnlyLevelInGroup
        {
            get { return isOnlyLevelInGroup; }
            set
            {
                isOnlyLevelInGroup = value;
                Notify(() => IsOnlyLevelInGroup);
                Notify(() => RemoveVisibility);
            }
        }

        public Visibility AddNewVisibility
        {
            get
            {
                // Only the last row offers the add button. Hidden keeps the button's layout space,
                // unlike Collapsed.
                return IsLast ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public Visibility AndOrVisibility
        {
            get
            {
                // The AND/OR label appears on every row but the last, joining it to the next row.
                return IsLast ? Visibility.Hidden : Visibility.Visible;
            }
        }

        public Visibility RemoveVisibility
        {
            get
            {
                // The only row of a group cannot be removed.
                return IsOnlyLevelInGroup ? Visibility.Hidden : Visibility.Visible;
            }
        }

        public Visibility ValueVisibility
        {
            get
            {
                // Hidden only when a selected condition needs no value. With no condition yet, the
                // value area stays visible.
                return Condition != null && Condition.SelectedFactory != null && !Condition.SelectedFactory.RequireValue ? Visibility.Hidden : Visibility.Visible;
            }
        }

        public DbFilterFactory GetDbFilterFactory(Type filterEntityType)
        {
            return new DbFilterFactory(filterEntityType, Attribute != null ? Attribute.SelectedAttribute : null, Condition != null ? Condition.SelectedFactory : null, Value != null ? Value.Value : null);
        }

        public void SetDbFilterFactory(DbFilterFactory factory)
        {
            Infrastructure.Extensions.ValidationExtensions.ThrowIfNull(factory, "factory");
            Infrastructure.Extensions.ValidationExtensions.ThrowIfNull(Attribute, "Attribute");
            // Order matters: the attribute builds Condition, and the condition must be set before
            // the value, since each condition change replaces Value and would drop a value set
            // earlier.
            Attribute.SelectedAttribute = factory.Attribute;
            // Called directly, so Condition is built for the restored attribute. On a fresh row
            // with no attribute set, Condition stays null, which the ThrowIfNull below guards
            // against.
            OnAttributeChanged();
            Infrastructure.Extensions.ValidationExtensions.ThrowIfNull(Condition, "Condition");
            Condition.SelectedFactory = factory.Condition;
            // Builds Value for the restored condition so the value can be assigned last.
            OnConditionChanged(Condition.SelectedFactory);
            Infrastructure.Extensions.ValidationExtensions.ThrowIfNull(Value, "Value");
            Value.Value = factory.Value;
        }

        private void OnAttributeChanged()
        {
            if (Attribute.SelectedAttribute == null)
                return;
            // ConditionFactory.For supplies the choices for this attribute type. The new view
            // model selects the first one during construction, before the handler below is
            // attached, so OnConditionChanged is called by hand to build a matching Value.
            Condition = new FilterLevelConditionViewModel(new FilterLevelConditionView(), Domain.Services.Filter.ConditionFactory.For(Attribute.SelectedAttribute.AttributeType));
            Condition.Changed += OnConditionChanged;
            OnConditionChanged(Condition.SelectedFactory);
            Notify(() => Condition);
            Notify(() => AddNewVisibility);
            Notify(() => RemoveVisibility);
            Changed.Fire();
        }

        private void OnConditionChanged(ConditionFactory conditionFactory)
        {
            // A fresh selector view and view model replace the old ones, so any earlier value is
            // dropped. The selector depends on the attribute type, not on the condition.
            Value = new FilterLevelValueViewModel(GetViewByAttributeType(Attribute.SelectedAttribute.AttributeType));
            Value.Changed += OnValueChanged;
            OnValueChanged();
            Notify(() => Value);
            Notify(() => ValueVisibility);
            Changed.Fire();
        }

        private void OnValueChanged()
        {
            Notify(() => IsValid);
            Changed.Fire();
        }

        private Desktop.Common.Filter.ViewModels.ValueSelectors.IValueSelector GetViewByAttributeType(AttributeType type)
        {
            // Date and DateTime share one selector, and Custom, like any unlisted type, falls back
            // to the text selector.
            switch (Domain.Services.Filter.ConditionFactory.FilterTypeFor(type))
            {
                case AttributeDataType.Logic:
                    return new LogicValueSelectView();
                case AttributeDataType.Custom:
                    return new TextValueSelectorView();
                case AttributeDataType.Integer:
                    return new IntegerValueSelectorView();
                case AttributeDataType.Numeric:
                    return new NumericValueSelectorView();
                case AttributeDataType.Date:
                case AttributeDataType.DateTime:
                    return new DateValueSelectorView();
                default:
                    return new TextValueSelectorView();
            }
        }

        private void FireAddNew()
        {
            AddNew.Fire();
        }

        private void FireRemove()
        {
            // Passes this row so the owner can tell which one to drop.
            Remove.Fire(this);
        }
    }
}
