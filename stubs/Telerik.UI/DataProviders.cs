// Stand-in for Telerik UI for WPF's HTML data provider and its format provider registry (the library
// can't be had here): the provider keeps its Html property and the rich text box's document in step
// through the HTML format provider, in both directions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.FormatProviders.Html;

namespace Telerik.Windows.Documents.FormatProviders
{
    public static class DocumentFormatProvidersManager
    {
        private static readonly List<HtmlFormatProvider> Providers = new List<HtmlFormatProvider>();

        public static HtmlFormatProvider GetProviderByExtension(string extension)
        {
            var wanted = "." + extension.TrimStart('.');
            return Providers.FirstOrDefault(p => p.SupportedExtensions.Contains(wanted, StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Only HtmlFormatProvider instances can be registered in this stub, whereas the library's
        /// registry accepts any IDocumentFormatProvider, for every document format.
        /// </summary>
        public static void RegisterFormatProvider(HtmlFormatProvider provider)
        {
            Providers.Add(provider);
        }
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Html
{
    public class HtmlDataProvider : FrameworkElement
    {
        public static readonly DependencyProperty HtmlProperty = DependencyProperty.Register(
            "Html", typeof(string), typeof(HtmlDataProvider),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnHtmlChanged));

        private RadRichTextBox richTextBox;
        private bool updating;

        public HtmlFormatProvider FormatProvider { get; set; } = new HtmlFormatProvider();

        public string Html
        {
            get => (string)GetValue(HtmlProperty);
            set => SetValue(HtmlProperty, value);
        }

        public RadRichTextBox RichTextBox
        {
            get => richTextBox;
            set
            {
                if (richTextBox != null)
                    richTextBox.DocumentContentChanged -= OnDocumentContentChanged;
                richTextBox = value;
                if (richTextBox != null)
                {
                    richTextBox.DocumentContentChanged += OnDocumentContentChanged;
                    ShowHtml();
                }
            }
        }

        private static void OnHtmlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((HtmlDataProvider)d).ShowHtml();
        }

        private void ShowHtml()
        {
            if (updating || richTextBox == null)
                return;
            updating = true;
            try
            {
                richTextBox.Document = FormatProvider.Import(Html);
            }
            finally
            {
                updating = false;
            }
        }

        private void OnDocumentContentChanged(object sender, EventArgs e)
        {
            if (updating)
                return;
            updating = true;
            try
            {
                Html = FormatProvider.Export(richTextBox.Document);
            }
            finally
            {
                updating = false;
            }
        }
    }
}
