/*
 * Detail with no view that never reports changes; saving only raises Close so the host dismisses
 * it.
 */
using System;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class EmptySettingsDetailViewModel : IDetail
    {
        public event Action Close;

        public bool IsDirty => false;

        public UserControl View { get; }

        public void SaveChanges()
        {
            Close();
        }
    }
}
