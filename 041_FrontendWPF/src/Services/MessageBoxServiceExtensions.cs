/*
 * Adds two shortcuts over IMessageBoxService.Show: one without a default result, and a yes/no
 * warning.
 */
namespace Frontend.WPF.Services
{
    using Languages;
    using System.Windows;

    public static class MessageBoxServiceExtensions
    {
        public static MessageBoxResult Show(this IMessageBoxService me, string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            // MessageBoxResult.None supplies no preferred default.
            return me.Show(message, caption, button, image, MessageBoxResult.None);
        }

        public static MessageBoxResult YesNoWarning(this IMessageBoxService me, string message)
        {
            // Uses the LANG_WARNING caption and passes No as the default result.
            return me.Show(message, Language.GetLang("LANG_WARNING"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
        }
    }
}
