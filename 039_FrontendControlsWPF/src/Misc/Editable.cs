/*
 * Tracks a value against the one it started with and reports changes to bindings. Previous is set
 * only in the constructor. Current stores a new value only when it differs, then raises
 * PropertyChanged for Current and IsDirty, then Changed. Rollback goes back to Previous through
 * that same setter.
 */
namespace Frontend.Controls.WPF.Misc
{
	using System;
	using System.ComponentModel;

	public sealed class Editable<T> : INotifyPropertyChanged
	{
		public Editable(T originalValue)
		{
			this.Previous = originalValue;
			this.Current = originalValue;
		}

		public event Action Changed;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Null when Current is null or its text is empty.
		/// </summary>
		public string Data => this.Current?.ToString() is string result && !string.IsNullOrEmpty(result)
							      ? result
							      : null;

		public T Previous { get; private set; }

		public T Current
		{
			get => this.current;

			set
			{
				if (!Equals(this.current, value))
				{
					this.current = value;
					this.OnPropertyChanged(nameof(this.Current));
					this.OnPropertyChanged(nameof(this.IsDirty));
					this.Changed?.Invoke();
				}
			}
		}

		/// <summary>
		/// A null Previous is dirty only when Current is non-null; for example, null to 5 is dirty.
		/// </summary>
		public bool IsDirty => this.Previous == null ? this.Current != null : !this.Previous.Equals(this.Current);

		public void Rollback()
		{
			this.Current = this.Previous;
		}

		private void OnPropertyChanged(string propertyName)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#region Fields

		private T current;

		#endregion
	}
}
