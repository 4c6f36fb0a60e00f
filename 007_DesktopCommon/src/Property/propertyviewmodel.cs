/*
 * View model for one displayable property shown across one or more providers, holding the edited
 * value next to the value it started from. The starting value is the providers' common value, or
 * null when they differ or their number reaches the multi-edit cutoff. Every HasChanged assignment
 * publishes a PropertyHasChangedEvent through the messenger. Save writes the value to each
 * writable provider before making it the new original.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Property;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.Property.Model;

namespace Desktop.Common.Property
{
	public class PropertyViewModel : ViewModelBase, IProperty
	{
		private readonly IEnumerable<IDisplayablePropertiesProvider> items;
		private readonly IMessenger messenger;
		private object orgValue;
		private object value;
		private bool hasChanged;

		public PropertyViewModel(IEnumerable<IDisplayablePropertiesProvider> items, IDisplayablePropertyDefinition definition, IMessenger messenger)
		{
			Definition = definition;
			this.items = items;
			this.messenger = messenger;
			value = orgValue = GetValueFromItems();
			// Null choices become empty strings and a missing choice list gives an empty
			// collection; any later change to the collection notifies DataEnumCollection again.
			DataEnumCollection = new ObservableCollection<object>(definition.ValueChoices?.ReplaceNullsWithEmptyStrings() ?? Enumerable.Empty<object>());
			DataEnumCollection.CollectionChanged += (sender, args) =>
			{
				Notify(() => DataEnumCollection);
			};
		}

		public PropertyViewModel(IDisplayablePropertiesProvider item, IDisplayablePropertyDefinition definition, IMessenger messenger) : this(new List<IDisplayablePropertiesProvider>{item}, definition, messenger)
		{
		}

		public IDisplayablePropertyDefinition Definition { get; }

		/// <summary>
		/// Read-only as soon as any single provider reports the definition as read-only.
		/// </summary>
		public bool IsReadOnly => items.Any(i => i.IsPropertyReadOnly(Definition));
	   
		public object Value
		{
			get => value;
			set
			{
				// An equal value returns early, with no change flag and no notification.
				if (Equals(this.value, value))
				{
					return;
				}

				this.value = value;

				// Past the cutoff with choices the original is null too, so a comparison would not
				// flag a field set back to null; here null always counts as a change.
				if (IsLargeMultiEditForValueChoices() && this.value == null)
				{
					HasChanged = true;
				}
				else
				{
					HasChanged = !Equals(this.value, orgValue);
				}

				Notify(nameof(Value));
				Notify(() => IsReadOnly); //Enum depends on other values of properties and may become (read)only
			}
		}
		public ObservableCollection<object> DataEnumCollection { get; }

		public bool HasChanged
		{
			get => hasChanged;
			// Publishes even when the flag keeps its old value, as when ResetHasChanged runs on an
			// unchanged property.
			private set
			{
				hasChanged = value;
				Notify(nameof(HasChanged));
				messenger.Publish(new PropertyHasChangedEvent{
					Property = this,
					PropertyHasChanged = hasChanged,
				});
			}
		}

		private bool AreAllValuesEqual
		{
			get
			{
				// Any null makes the result false, even for one provider, and each value is
				// compared with every other. For example [3, 3] gives true, while [3, 4] and [3,
				// null] give false.
				var values = items.Select(x => x.GetValue(Definition)).ToList();
				var returnValue = true;
				foreach (var val in values)
				{
					if (values.Any(x => x == null || val == null || !x.Equals(val)))
					{
						returnValue = false;
					}
				}
				return returnValue;
			}
		}

		public void RefreshReadOnly()
		{
			Notify(() => IsReadOnly);
		}

		public void Reset()
		{
			// Choices are refilled before the value is reloaded, and clearing HasChanged publishes
			// its event.
			RefreshEnumValues();
			orgValue = GetValueFromItems();
			value = orgValue;
			HasChanged = false;
			Notify(() => Value);
			Notify(() => IsReadOnly);
		}

		public void ResetHasChanged()
		{
			HasChanged = false;
		}

		public void Save()
		{
			PrepareSave();
			CommitSave();
		}

		public void PrepareSave()
		{
			// Read-only providers are skipped, so in multi-edit only the writable ones receive the
			// value.
			items.Where(x => !x.IsPropertyReadOnly(Definition)).ForEach(x => x.SetValue(Definition, value));
		}

		public void CommitSave()
		{
			orgValue = value;
			HasChanged = false;
		}

		public void MultiEditStateChanged()
		{
			// Only ever sets the change flag, never clears it, and does nothing for a single
			// provider.
			if (items.Count() > 1)
			{
				if (IsLargeMultiEditForValueChoices() || !AreAllValuesEqual)
				{
					HasChanged = true;
				}
			}
		}

		public void LostFocus()
		{
			messenger.Publish(new PropertyLostFocusEvent{
				Property = this,
				PropertyHasChanged = hasChanged,
			});
		}

		private object GetValueFromItems()
		{
			// With too many providers no common value is computed and the field starts empty.
			if (MultiEdit.ShouldCutOff(items.Count()))
			{
				return null;
			}
			if (!AreAllValuesEqual)
			{
				return null;
			}
			return items.First().GetValue(Definition);
		}

		private void RefreshEnumValues()
		{
			DataEnumCollection.Clear();
			DataEnumCollection.AddRangeUnique(Definition.ValueChoices?.ReplaceNullsWithEmptyStrings() ?? Enumerable.Empty<object>());
		}

		private bool IsLargeMultiEditForValueChoices()
		{
			return MultiEdit.ShouldCutOff(items.Count()) && DataEnumCollection.Count > 0 && !IsReadOnly;
		}
	}
}
