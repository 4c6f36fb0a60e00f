/*
 * Detail that reports unsaved changes, can save them, and raises Close.
 */
using System;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public interface IDetail
    {
        event Action Close;

        bool IsDirty { get; }
        void SaveChanges();
    }
}
