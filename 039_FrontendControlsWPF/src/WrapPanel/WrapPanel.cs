using System;
using System.Windows;
using System.Windows.Threading;

namespace Frontend.Controls.WPF.WrapPanel
{
    /// <summary>
    /// The wrapping panel of the property form. The form counts as locked while the panel is shown
    /// with its drawn fields: FormLockedAction runs when it is shown (or drawn again while shown),
    /// FormUnlockedAction when it is hidden or reset, so the fields are bound only while visible.
    /// </summary>
    public class WrapPanel : System.Windows.Controls.WrapPanel
    {
        public WrapPanel()
        {
            Loaded += (sender, args) => LockForm();
            Unloaded += (sender, args) => UnlockForm();
        }

        public Action FormLockedAction { get; set; }

        public Action FormUnlockedAction { get; set; }

        public bool IsFormLocked { get; private set; }

        /// <summary>
        /// Unlocks the form and removes its fields; a shown panel locks again once the new fields
        /// are drawn (after the caller's drawing, at loaded priority).
        /// </summary>
        public void Reset()
        {
            UnlockForm();
            Children.Clear();
            if (IsLoaded)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(LockForm));
            }
        }

        private void LockForm()
        {
            if (IsFormLocked || !IsLoaded)
            {
                return;
            }

            IsFormLocked = true;
            FormLockedAction?.Invoke();
        }

        private void UnlockForm()
        {
            if (!IsFormLocked)
            {
                return;
            }

            IsFormLocked = false;
            FormUnlockedAction?.Invoke();
        }
    }
}
