// Stand-in for the Telerik UI for WPF controls, which can't be had here. Plain stand-ins over the
// standard WPF controls, with only the members the code and its XAML use.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    /// <summary>A text box; the watermark text is not drawn.</summary>
    public class RadWatermarkTextBox : TextBox
    {
        public object WatermarkContent { get; set; }
    }

    /// <summary>A button; no drop-down is shown.</summary>
    public class RadDropDownButton : Button
    {
    }
}

namespace Telerik.Windows.Controls
{
    /// <summary>A command over an action and an optional predicate.</summary>
    public class DelegateCommand : System.Windows.Input.ICommand
    {
        private readonly System.Action<object> execute;
        private readonly System.Predicate<object> canExecute;

        public DelegateCommand(System.Action<object> execute) : this(execute, null) { }

        public DelegateCommand(System.Action<object> execute, System.Predicate<object> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event System.EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);

        public void Execute(object parameter) => execute(parameter);

    }
}
