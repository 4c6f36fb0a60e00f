/*
 * Code-behind for a WPF view that draws grouped property editors into a panel and binds each
 * editor to a property view model. Setting UIGroups clears the panel, draws the groups through a
 * WrappingGroupsViewModel and rebuilds the dictionary that maps each displayable definition to its
 * GuiElement. Setting Properties then looks up each property's element in that dictionary and
 * attaches bindings. Binding only uses the dictionary present at that moment, so UIGroups has to
 * be set before Properties, and MultiEdit before UIGroups because it is read while drawing. The
 * panel's lock and unlock actions attach and detach the value bindings of every drawn element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Desktop.Common.DynGui;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Property.Model;
using Frontend.Controls.WPF.WrapPanel;
using Frontend.WPF.Property;
using Infrastructure;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.Property.Model;

namespace Desktop.Common.Property
{
	public partial class PropertyView
	{
		/// <summary>
		/// Every change redraws the whole panel through UIGroupsChanged; a null value draws an
		/// empty panel.
		/// </summary>
		public static readonly DependencyProperty UIGroupsProperty = DependencyProperty.Register("UIGroups", typeof(IList<IElementsGroup>), typeof(PropertyView), new PropertyMetadata(null, UIGroupsChanged));

		/// <summary>
		/// Read only when groups are drawn, so a change here shows up on the next UIGroups change.
		/// </summary>
		public static readonly DependencyProperty MultiEditProperty = DependencyProperty.Register("MultiEdit", typeof(bool), typeof(PropertyView), new PropertyMetadata(false));
		
		/// <summary>
		/// Every change binds each property to its drawn element and then may move focus.
		/// </summary>
		public static readonly DependencyProperty PropertiesProperty = DependencyProperty.Register("Properties", typeof(IEnumerable<IProperty>), typeof(PropertyView), new PropertyMetadata(null, PropertiesChanged));

		/// <summary>
		/// When true, binding new properties queues focus to the first focusable editor that is not
		/// read-only.
		/// </summary>
		public static readonly DependencyProperty FocusFirstEditableProperty = DependencyProperty.Register("FocusFirstEditable", typeof(bool), typeof(PropertyView), new PropertyMetadata(false));

		/// <summary>
		/// Null until groups are first drawn; BindProperty and both focus methods do nothing while
		/// it is null. It is replaced as a whole on every redraw.
		/// </summary>
		private Dictionary<IDisplayablePropertyDefinition, GuiElement> elements;

		public PropertyView()
		{
			InitializeComponent();

			// The locked action runs each element's Bind and the unlocked action runs Unbind; null
			// entries are skipped, and nothing happens before the first draw.
			Panel.FormLockedAction = () =>
			{
				var enumerable = elements?.Values;
				if (enumerable != null)
				{
					enumerable.IgnoreNulls().ForEach(i => i.Bind());
				}
			};

			Panel.FormUnlockedAction = () =>
			{
				var enumerable = elements?.Values;
				if (enumerable != null)
				{
					enumerable.IgnoreNulls().ForEach(i => i.Unbind());
				}
			};
		}

		public IEnumerable<IProperty> Properties
		{
			get => (IEnumerable<IProperty>)GetValue(PropertiesProperty);
			set => SetValue(PropertiesProperty, value);
		}

		public bool MultiEdit
		{ 
			get => (bool)GetValue(MultiEditProperty);
			set => SetValue(MultiEditProperty, value);
		}

		public IList<IElementsGroup> UIGroups
		{
			get => (IList<IElementsGroup>)GetValue(UIGroupsProperty);
			set => SetValue(UIGroupsProperty, value);
		}

		public bool FocusFirstEditable
		{
			get => (bool)GetValue(FocusFirstEditableProperty);
			set => SetValue(FocusFirstEditableProperty, value);
		}

		public void BindProperty(IProperty propertyViewModel)
		{
			if (elements == null)
			{
				return;
			}

			// The dictionary indexer throws KeyNotFoundException when the property's definition
			// was not among the drawn groups.
			var element = elements[propertyViewModel.Definition];

			// The handlers are kept in locals so that UnbindAction removes the very delegates
			// BindAction added; new lambdas there would detach nothing.
			RoutedEventHandler lostFocusFunc = null;
			KeyEventHandler previewKeyDownFunc = null;
			if (element.FieldDefinition.ValueUpdateBehavior == ValueUpdateBehavior.LoseFocus)
			{
				lostFocusFunc = (sender, args) => { propertyViewModel.LostFocus(); };
				previewKeyDownFunc = (sender, args) => ControlOnPreviewKeyDown(args, propertyViewModel);
			}
			// The two-way value binding is only stored here and takes effect when the element runs
			// its BindAction, while the read-only and choice bindings below are set at once.
			element.BindAction = () =>
			{
				var valueBinding = new Binding("Value") { Source = propertyViewModel, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
				BindingOperations.SetBinding(element, GuiElement.ValueProperty, valueBinding);
				if (lostFocusFunc != null)
				{
					element.Control.LostFocus += lostFocusFunc;
					element.Control.PreviewKeyDown += previewKeyDownFunc;
				}
			};
			element.UnbindAction = e =>
			{
				BindingOperations.ClearBinding(e, GuiElement.ValueProperty);
				if (lostFocusFunc != null)
				{
					element.Control.LostFocus -= lostFocusFunc;
					element.Control.PreviewKeyDown -= previewKeyDownFunc;
				}
			};
			var isReadOnlyBinding = new Binding("IsReadOnly") {
				Source = propertyViewModel, Mode = BindingMode.OneWay,  UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			};
			BindingOperations.SetBinding(element, GuiElement.IsReadOnlyProperty, isReadOnlyBinding);
			var dataEnumBinding = new Binding("DataEnumCollection") {
				Source = propertyViewModel, Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			};
			BindingOperations.SetBinding(element, GuiElement.DataEnumProperty, dataEnumBinding);

			element.SetOnForceValueChange(propertyViewModel.MultiEditStateChanged);
		}

		public void SetFocus()
		{
			if (elements == null || !elements.Any())
			{
				return;
			}

			//get first field or first which is focusable and can successfully focus
			var properties = elements.ToList();
			// Tries elements in dictionary order until Focus succeeds, and stops after the last
			// one even if it fails. With three elements where the first two refuse focus, idx ends
			// at 2 and the loop stops because 2 equals Count - 1.
			var element = properties.First().Value;
			var idx = 0;
			while (!element.Focus() && idx < properties.Count - 1)
			{
				idx++;
				element = properties[idx].Value;
			}
		}

		/// <summary>
		/// Enter commits a lose-focus field the same way leaving it does; the event is not marked
		/// handled, so the key still reaches the control.
		/// </summary>
		private static void ControlOnPreviewKeyDown(KeyEventArgs e, IProperty property)
		{
			if (e.Key == Key.Enter)
			{
				property.LostFocus();
			}
		}

		private static void UIGroupsChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			var groups = e.NewValue as IList<IElementsGroup>;
			// A null or non-list value becomes an empty list, which clears the panel and leaves an
			// empty dictionary.
			var groupList = groups == null ? new List<IElementsGroup>() : groups.ToList();
			var propertyView = (PropertyView)dependencyObject;
			propertyView.DrawProperties(groupList);
		}

		private static void PropertiesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BindProperties((PropertyView)d, e);
		}

		private static void BindProperties(PropertyView propertyView, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue is IEnumerable<IProperty> props)
			{
				foreach (var property in props)
				{
					propertyView.BindProperty(property);
				}
			}

			// Focus is attempted even when the new value is null; it still needs
			// FocusFirstEditable and drawn elements.
			propertyView.FocusFirstFocusableChild();
		}

		private void DrawProperties(IList<IElementsGroup> groups)
		{
			// The old editors are cleared before the new groups are drawn into the same panel.
			Panel.Reset();
			var controlOptions = new WrappingGroupsViewModel(groups, MultiEdit);
			controlOptions.Draw(Panel);
			new EnableDisablesByHandler(controlOptions).Attach();

			var newElements = new Dictionary<IDisplayablePropertyDefinition, GuiElement>();
			foreach (var option in controlOptions.DataElements)
			{
				// The cast throws InvalidCastException if a data element's field definition is not
				// a PropertyField.
				var field = (PropertyField)option.FieldDefinition;
				var d = field.DisplayablePropertyDefinition;

				// Duplicate definitions throw only when the debug-build check is true; otherwise
				// the later element replaces the earlier one in the dictionary.
				if (GaltenixInfo.DebugBuild() && newElements.ContainsKey(d))
				{
					throw new InvalidOperationException($"Duplicate display field: Id = {option.FieldDefinition.Id}, Label = {option.FieldDefinition.Label}");
				}

				newElements[d] = option;
			}

			elements = newElements;
		}

		private void FocusFirstFocusableChild()
		{
			if (!FocusFirstEditable || elements == null || !elements.Any())
			{
				return;
			}

			//get first field or first which is focusable and can successfully focus
			var properties = elements.Where(FindMatch).ToList();
			if (!properties.Any())
			{
				return;
			}

			var element = properties.First();
			var focusable = element.Value?.Control;

			if (focusable != null)
			{
				GiveFocusToElement(focusable);
			}
		}

	    private bool FindMatch(KeyValuePair<IDisplayablePropertyDefinition, GuiElement> keyValuePair)
	    {
		    if (keyValuePair.Value?.Control == null)
		    {
			    return false;
		    }
		   return keyValuePair.Value.Control.Focusable && !(bool) keyValuePair.Value.GetValue(GuiElement.IsReadOnlyProperty);
	    }

		private void GiveFocusToElement(IInputElement focusable)
		{
			// Focus is queued on the current thread's dispatcher at Input priority, so it runs
			// after the change callback returns rather than inside it. Both logical and keyboard
			// focus are set.
			System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
			{
				focusable.Focus();
				Keyboard.Focus(focusable);
			}), System.Windows.Threading.DispatcherPriority.Input);
		}
	}
}
