/*
 * Hosts the article sync dialog and remembers the heights of its unlinked and linked item rows
 * between sessions. On load it reads both saved heights from the registry and applies them. On
 * closing it writes the current heights back. A bindable LoadedCommand is also run with the window
 * itself as parameter.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Frontend.Controls.WPF.GridListView;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Desktop.Common.Registry;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    public partial class ArticleSyncWindow : DialogWindow
    {
        /// <summary>
        /// Set from outside; WindowLoaded skips it when it is null.
        /// </summary>
        public DelegateCommand LoadedCommand { get; set; }

        public ArticleSyncWindow(): base(OwnerType.FromApplication)
        {
            InitializeComponent();

            // The handlers are attached in the constructor, so restoring and saving row heights
            // works for every instance.
            Loaded += DialogWindowLoaded;
            Closing += DialogWindowClosing;
            
            // Both keys point to the same registry location and differ only by value name; one is
            // used per splitter row.
            SplitTopSizeKey = new Registry.Key("ArticleSyncWindowSplitKey1", true, "HKEY_CURRENT_USER\\Software\\galtenix");
            SplitBottomSizeKey = new Registry.Key("ArticleSyncWindowSplitKey2", true, "HKEY_CURRENT_USER\\Software\\galtenix");
        }

        public Registry.Key SplitTopSizeKey { get; }

        public Registry.Key SplitBottomSizeKey { get; }

        /// <summary>
        /// Any failure while converting or writing is swallowed, so a registry problem never stops
        /// the window from closing.
        /// </summary>
        private void DialogWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                Registry.WriteString(SplitTopSizeKey, gridLengthConverter.ConvertToString(UnlinkedItemsRow.Height));
                Registry.WriteString(SplitBottomSizeKey, gridLengthConverter.ConvertToString(LinkedItemsRow.Height));
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Heights are restored only when both values exist. If one is missing, both rows keep
        /// their XAML defaults. A malformed string throws during conversion and is ignored.
        /// </summary>
        private void DialogWindowLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                string top = Registry.ReadString(SplitTopSizeKey);
                string bottom = Registry.ReadString(SplitBottomSizeKey);

                if (!string.IsNullOrEmpty(top) && !string.IsNullOrEmpty(bottom))
                {
                    UnlinkedItemsRow.Height = (GridLength)gridLengthConverter.ConvertFromString(top);
                    LinkedItemsRow.Height = (GridLength)gridLengthConverter.ConvertFromString(bottom);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Passes the window itself as the command parameter.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            LoadedCommand?.Execute(this);
        }
    }
}
