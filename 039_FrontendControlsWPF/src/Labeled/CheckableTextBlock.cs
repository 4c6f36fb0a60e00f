/*
 * Lays out a read-only check box, a trimmed text, and select and download buttons in a dock panel.
 * The dependency property callbacks copy Text, Checked, SelectCommand and DownloadCommand into
 * those child controls. Command has no callback: it is read each time the text is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Frontend.Controls.WPF
{
    /// <summary>
    /// A file field: a check mark telling whether the file is there, its name (clicking it runs
    /// Command), and buttons to select (SelectCommand) and download (DownloadCommand) the file.
    /// </summary>
    public class CheckableTextBlock : DockPanel
    {
        /// <summary>
        /// The callback pushes the new value into the inner TextBlock, so changes made through
        /// binding reach the display.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(CheckableTextBlock), new PropertyMetadata(null, (d, e) => ((CheckableTextBlock)d).text.Text = (string)e.NewValue));

        public static readonly DependencyProperty CheckedProperty =
            DependencyProperty.Register("Checked", typeof(bool), typeof(CheckableTextBlock), new PropertyMetadata(false, (d, e) => ((CheckableTextBlock)d).check.IsChecked = (bool)e.NewValue));

        /// <summary>
        /// No change callback here, because the text's mouse handler reads the current value
        /// whenever it runs.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CheckableTextBlock), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectCommandProperty =
            DependencyProperty.Register("SelectCommand", typeof(ICommand), typeof(CheckableTextBlock), new PropertyMetadata(null, (d, e) => ((CheckableTextBlock)d).selectButton.Command = (ICommand)e.NewValue));

        public static readonly DependencyProperty DownloadCommandProperty =
            DependencyProperty.Register("DownloadCommand", typeof(ICommand), typeof(CheckableTextBlock), new PropertyMetadata(null, (d, e) => ((CheckableTextBlock)d).downloadButton.Command = (ICommand)e.NewValue));

        /// <summary>
        /// Disabled, so the check mark only reports Checked and cannot be toggled by the user.
        /// </summary>
        private readonly CheckBox check = new CheckBox { IsEnabled = false, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 5, 0) };
        private readonly TextBlock text = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
        private readonly Button selectButton = new Button { Content = "...", Margin = new Thickness(5, 0, 0, 0), Padding = new Thickness(4, 0, 4, 0) };
        /// <summary>
        /// Shows a down-arrow character as its content.
        /// </summary>
        private readonly Button downloadButton = new Button { Content = "\u2193", Margin = new Thickness(5, 0, 0, 0), Padding = new Thickness(4, 0, 4, 0) };

        public CheckableTextBlock()
        {
            // DockPanel docks children in the order they are added. Download is added before
            // select, so download is rightmost with select to its left. The text, added last,
            // fills the remaining width.
            SetDock(check, Dock.Left);
            SetDock(downloadButton, Dock.Right);
            SetDock(selectButton, Dock.Right);
            Children.Add(check);
            Children.Add(downloadButton);
            Children.Add(selectButton);
            Children.Add(text);
            // Runs on releasing the left mouse button over the text. Command is run with a null
            // parameter only if it is set and CanExecute allows it.
            text.MouseLeftButtonUp += (sender, e) =>
            {
                if (Command != null && Command.CanExecute(null))
                {
                    Command.Execute(null);
                }
            };
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public ICommand SelectCommand
        {
            get { return (ICommand)GetValue(SelectCommandProperty); }
            set { SetValue(SelectCommandProperty, value); }
        }

        public ICommand DownloadCommand
        {
            get { return (ICommand)GetValue(DownloadCommandProperty); }
            set { SetValue(DownloadCommandProperty, value); }
        }
    }
}
