using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Frontend.WPF.View;
using Languages;
using UserControl = System.Windows.Controls.UserControl;

namespace Frontend.Controls.WPF.BusyIndicators
{
    /// <summary>
    /// Interaction logic for BusyIndicator.xaml
    /// </summary>
    public partial class BusyIndicator : IView
    {
        /// <summary>
        /// Identifies the BusyText dependency property.
        /// </summary>
        public static readonly DependencyProperty BusyTextProperty =
            DependencyProperty.Register("BusyText", 
            typeof(string), typeof(BusyIndicator), 
            new PropertyMetadata(null));

        /// <summary>
        /// Identifies the CanCancel dependency property.
        /// </summary>
        public static readonly DependencyProperty CanCancelProperty =
            DependencyProperty.Register("CanCancel",
            typeof (bool), typeof (BusyIndicator),
            new PropertyMetadata(false));

        /// <summary>
        /// Identifies the CancelCommand dependency property.
        /// </summary>
        public static readonly DependencyProperty CancelCommandProperty =
            DependencyProperty.Register("CancelCommand",
            typeof(ICommand), typeof(BusyIndicator),
            new PropertyMetadata(null, CancelCommandChangedCallback));

        /// <summary>
        /// Initializes a new instance of the <see cref="BusyIndicator"/> class that takes a specified text.
        /// </summary>
        /// <param name="text">The busy text.</param>
        public BusyIndicator(string text)
        {
            // BusyText may be null, and then the text block shows nothing. The parameterless
            // constructor passes the localized loading text.
            InitializeComponent();
            BusyText = text;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BusyIndicator"/> class.
        /// </summary>
        public BusyIndicator() : this(Languages.Language.GetLang("LANG_LOADING"))
        {
        }

        /// <summary>
        /// Through IView the data context can only be set; the value goes to the base DataContext.
        /// </summary>
        object IView.DataContext
        {
            set { base.DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return base.Dispatcher; }
        }

        /// <summary>
        /// Gets or sets the busy text.
        /// </summary>
        public string BusyText
        {
            get { return (string)GetValue(BusyTextProperty); }
            set { SetValue(BusyTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the busy indicator can be cancelled.
        /// </summary>
        public bool CanCancel
        {
            get { return (bool) GetValue(CanCancelProperty); }
            set { SetValue(CanCancelProperty, value); }
        }

        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return (ICommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        /// <summary>
        /// Assigning a non-null command turns CanCancel on, which shows the Cancel button. Setting
        /// the command back to null leaves CanCancel as it was.
        /// </summary>
        private static void CancelCommandChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var busyIndicator = (BusyIndicator)d;
            if (e.NewValue != null)
            {
                busyIndicator.CanCancel = true;
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // CanCancel can be set true without any command, so a click may find nothing to run.
            if (CancelCommand != null)
            {
                // The command receives this indicator as its parameter.
                CancelCommand.Execute(this);
            }
        }
    }
}
