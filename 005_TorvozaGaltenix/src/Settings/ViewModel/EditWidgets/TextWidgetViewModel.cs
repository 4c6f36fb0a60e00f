/*
 * Edits one stored string as a typed value. A static table keyed by T gives each type a converter
 * from the stored text, an input mask and a value type for the view. The constructor converts the
 * value once into an Editable<T>, and Mask and ValueType are looked up in the same table. T must
 * be one of the table's five key types, or the lookups throw KeyNotFoundException.
 */
namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
	using Frontend.Controls.WPF.Misc;
	using Frontend.WPF.Behaviors;
	using Torvoza.Galtenix.Settings.Model;
	using Torvoza.Galtenix.Settings.View.EditWidgets;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using static Frontend.WPF.Behaviors.TextBoxMaskBehavior;

	public class TextWidgetViewModel<T> : WidgetViewModel<IWidgetView>
	{
		#region fields

		/// <summary>
		/// Converters map blank input to a default rather than failing; text that does not parse
		/// still throws.
		/// </summary>
		private static readonly IDictionary<Type, InputTypeInfo> Conversions = new Dictionary<Type, InputTypeInfo>()
		{
			{
				typeof(string),
				new InputTypeInfo()
				{
					Converter = x => x ?? string.Empty, Mask = string.Empty, ValueType = ValueTypes.TEXT
				}
			},
			{
				typeof(double),
				new InputTypeInfo()
				{
					Converter = x => double.Parse(string.IsNullOrWhiteSpace(x) ? "0" : x.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture),
					Mask = "0:#,0.00",
					ValueType = ValueTypes.DOUBLE
				}
			},
			{
				typeof(int),
				new InputTypeInfo()
				{
					Converter = x => Convert.ToInt32(string.IsNullOrWhiteSpace(x) ? "0" : x),
					Mask = "0:#,0.",
					ValueType = ValueTypes.INTEGER
				}
			},
			{
				typeof(bool),
				new InputTypeInfo()
				{
					Converter = x =>
						{
							// "1" and ".T." become true, while "0" and ".F." become false. Blank
							// input gives false, and any other text goes to Convert.ToBoolean,
							// which accepts only "true" or "false" in any case.
							x = x == "1" ? bool.TrueString : x;
							x = x == "0" ? bool.FalseString : x;
							x = x == ".T." ? bool.TrueString : x;
							x = x == ".F." ? bool.FalseString : x;
							return Convert.ToBoolean(string.IsNullOrWhiteSpace(x) ? bool.FalseString : x);
						},
					Mask = string.Empty,
					ValueType = ValueTypes.TEXT
				}
			},
			{
				typeof(int?),
				new InputTypeInfo()
				{
					Converter = x => (int?)Convert.ToInt32(string.IsNullOrWhiteSpace(x) ? "0" : x),
					Mask = "0:#,0.",
					ValueType = ValueTypes.INTEGER
				}
			}
		};

		#endregion

		#region ctors

		public TextWidgetViewModel(IWidgetView view, string value, ISettingsColumn column) : base(view, column)
		{
			// The boxed object is unboxed to T, so each converter's result must box as T. The int?
			// converter returns a boxed int, which unboxes to int? without error.
			this.Value = new Editable<T>((T)TextWidgetViewModel<T>.Conversions[typeof(T)].Converter(value));
			this.Value.Changed += this.Value_Changed;
		}

		#endregion

		#region public properties

		public Editable<T> Value { get; private set; }

		#endregion

		#region overrides

		public override bool IsDirty
		{
			get { return this.Value.IsDirty; }
		}

		public override bool IsValid
		{
			get { return !this.Errors.Any(); }
		}

		public override string Data
		{
			// Data is the Editable's text, not a reverse run of the converter.
			get { return this.Value.Data; }
		}

		public string Mask
		{
			get { return TextWidgetViewModel<T>.Conversions[typeof(T)].Mask; }
		}

		public ValueTypes ValueType
		{
			get { return TextWidgetViewModel<T>.Conversions[typeof(T)].ValueType; }
		}

		public override void Refresh()
		{
			this.Notify(() => this.LabelForeground);
			this.Notify(() => this.Errors);
			this.Validation.Refresh();
			this.Notify(() => this.IsDirty);
			this.Notify(() => this.IsValid);
			this.Notify(() => this.Value);
		}

		public override void Rollback()
		{
			this.Value.Rollback();
			this.Refresh();
		}

		#endregion

		#region event handlers

		private void Value_Changed()
		{
			this.Refresh();
			this.InvokeChanged();
		}

		#endregion

		#region internal classes

		private sealed class InputTypeInfo
		{
			public Func<string, object> Converter
			{
				get; set;
			}

			public string Mask
			{
				get; set;
			}

			public ValueTypes ValueType
			{
				get; set;
			}
		}

		#endregion
	}
}
