namespace Desktop.Common.Filter.ViewModels.ValueSelectors
{
	using Frontend.WPF.View;
	using Infrastructure.Notification;

	public interface IValueSelector : IView
	{
		/// <summary>
		/// Raised when the user changes the value, which is then read from Value.
		/// </summary>
		WeakEvent ValueChanged { get; set; }
		object Value { get; }
		/// <summary>
		/// Sets the value without user interaction.
		/// </summary>
		void SetValue(object value);

        /// <summary>
        /// This is used for the render controls case to disable the selector/control.
        /// </summary>
        /// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
        void SetReadOnly(bool isReadOnly);
    }
}
