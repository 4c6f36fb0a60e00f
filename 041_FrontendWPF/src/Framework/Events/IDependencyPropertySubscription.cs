using System.Windows;

namespace Frontend.WPF.Framework.Events
{
    /// <summary>
    /// A binding of an element's dependency property to a plain Value.
    /// </summary>
    public interface IDependencyPropertySubscription
    {
        DependencyProperty DependencyProperty { get; }

        object Value { get; set; }
    }
}
