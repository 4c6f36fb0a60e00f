/*
 * Holds selectable combo entries as label and data pairs, plus a decorator whose Values come from
 * a delegate that is invoked again on every read. An extension prepends a blank entry. Equality
 * and hashing look only at Data.
 */
namespace Torvoza.Galtenix.Settings.Model
{
	using System.Collections.Generic;
	using System.Linq;

	public static class ComboValueExtensions
	{
		/// <summary>
		/// Puts one entry with an empty label and null data before the given values; Concat defers
		/// enumeration until the result is read.
		/// </summary>
		public static IEnumerable<ComboValue> WithNullValues(this IEnumerable<ComboValue> values)
		{
			return new List<ComboValue>
			{
				new ComboValue(string.Empty, null)
			}.Concat(values);
		}
	}

	public class ComboSettingsColumn : SettingsColumnDecorator
	{
		#region fields

		private readonly System.Func<IEnumerable<ComboValue>> valuesFunc;

		#endregion

		#region ctors

		public ComboSettingsColumn(ISettingsColumn settingsColunm, System.Func<IEnumerable<ComboValue>> valuesFunc)
			: base(settingsColunm)
		{
			this.valuesFunc = valuesFunc;
		}

		public ComboSettingsColumn(ISettingsColumn settingsColunm, System.Func<IEnumerable<string>> valuesFunc)
			: base(settingsColunm)
		{
			// Each string becomes both label and data, so "EUR" yields ComboValue("EUR", "EUR").
			this.valuesFunc = () => valuesFunc.Invoke().Select(x => new ComboValue(x, x));
		}

		#endregion

		public IEnumerable<ComboValue> Values
		{
			// The delegate runs on each read, so a delegate that queries a database queries again
			// every time.
			get { return this.valuesFunc(); }
		}
	}

	public class ComboValue
	{
		public ComboValue(string label, string data)
		{
			this.Label = label;
			this.Data = data;
		}

		public string Label { get; private set; }
		public string Data { get; private set; }

		/// <summary>
		/// Label is ignored, so ("Euro", "EUR") equals ("EUR", "EUR").
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as ComboValue;
			if (other == null)
			{
				return false;
			}

			return other.Data == this.Data;
		}

		public override int GetHashCode()
		{
			return this.Data == null ? 0 : this.Data.GetHashCode();
		}
	}
}
