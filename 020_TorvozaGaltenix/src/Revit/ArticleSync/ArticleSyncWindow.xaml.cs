/*
 * Code-behind for a WPF window split into an unlinked-items row and a linked-items row. Both row
 * heights are written to two registry keys on closing and read back on load, so the split carries
 * over between openings. An optional LoadedCommand can also run on load.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Frontend.Controls.WPF.GridListView;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    /// <summary>
    /// Interaction logic for ArticleSyncWindow.xaml.
    /// </summary>    
    public partial class ArticleSyncWindow
    {
        public DelegateCommand LoadedCommand { get; set; }

        public ArticleSyncWindow()
            : base(OwnerType.FromGeneric)
        {
            InitializeComponent();
            Loaded += DialogWindowLoaded;
            Closing += DialogWindowClosing;
            SplitTopSizeKey = new Registry.Key("ArticleSyncWindowSplitKey1", true, @"HKEY_CURRENT_USER\Software\galtenix");
            SplitBottomSizeKey = new Registry.Key("ArticleSyncWindowSplitKey2", true, @"HKEY_CURRENT_USER\Software\galtenix");
        }

        public Registry.Key SplitTopSizeKey { get; }
        public Registry.Key SplitBottomSizeKey { get; }

        /// <summary>
        /// Heights are stored as GridLengthConverter strings, so 2* becomes "2*" and 150 pixels
        /// becomes "150". Any exception is swallowed so that a failed write never blocks closing.
        /// </summary>
        private void DialogWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                var converter = new GridLengthConverter();
                Registry.WriteString(SplitTopSizeKey, converter.ConvertToString(UnlinkedItemsRow.Height));
                Registry.WriteString(SplitBottomSizeKey, converter.ConvertToString(LinkedItemsRow.Height));
            }
            catch (Exception) { }
        }

        private void DialogWindowLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var converter = new GridLengthConverter();
                string topValue = Registry.ReadString(SplitTopSizeKey);
                string bottomValue = Registry.ReadString(SplitBottomSizeKey);
                // Both values must be present, or both rows keep their XAML heights. A read or
                // conversion error is swallowed, leaving any row not yet set at its XAML height.
                if (!string.IsNullOrEmpty(topValue) && !string.IsNullOrEmpty(bottomValue))
                {
                    UnlinkedItemsRow.Height = (GridLength)converter.ConvertFromString(topValue);
                    LinkedItemsRow.Height = (GridLength)converter.ConvertFromString(bottomValue);
                }
            }
            catch (Exception) { }
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // The window itself is the command parameter, and nothing runs when no command is
            // assigned.
            LoadedCommand?.Execute(this);
        }
    }
}
