using System.Windows;

namespace Frontend.Controls.WPF
{
    /// <summary>
    /// A label whose text content is a language key (LANG_...): it shows the key's translation.
    /// Other content is shown as it is.
    /// </summary>
    public class Label : System.Windows.Controls.Label
    {
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (newContent is string key && key.StartsWith("LANG_"))
            {
                var text = Languages.Language.GetLang(key);
                if (!string.IsNullOrEmpty(text) && text != key)
                {
                    SetCurrentValue(ContentProperty, text);
                }
            }
        }
    }
}
