using System;
using System.Windows.Input;

namespace Frontend.Controls.WPF
{
    /// <summary>
    /// Shows the wait cursor over the application while it lives (a using block); disposing puts back the
    /// cursor that was there before.
    /// </summary>
    public sealed class WaitCursor : IDisposable
    {
        private readonly Cursor previousCursor;

        public WaitCursor()
        {
            previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = previousCursor;
        }
    }
}
