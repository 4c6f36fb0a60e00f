using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.FormatProviders.Html;
using Telerik.Windows.Documents.FormatProviders.Txt;
using Telerik.Windows.Documents.Flow.FormatProviders.Docx;
using Telerik.Windows.Documents.Flow.FormatProviders.Rtf;
using Telerik.Windows.Documents.UI.Extensibility;

namespace Galtenix.Client.Warmup
{
    /// <summary>
    /// Touches the rich-text editor, its format providers and the composition catalog at start-up,
    /// so that the type loading and static setup are paid for before the first editor is needed.
    /// </summary>
    internal static class RadRichTextBoxWarmup
    {
        public static void InitializeRadRichTextBox()
        {
            try
            {
                // To initialize RadRichTextBox all you need to do is to statically create an instance before you need
                // In the case where OS version is greater than Win 8, only load now, the other control when needed
                if (Environment.OSVersion.Version > new Version(6, 2))
                {
                    // Referencing the type forces its assembly to load now; on Windows 8 and
                    // earlier this is skipped and the control loads on first use.
                    GC.KeepAlive(typeof(RadRichTextBox));
                }

                GC.KeepAlive(typeof(TxtFormatProvider));
                GC.KeepAlive(typeof(DocxFormatProvider));
                GC.KeepAlive(typeof(HtmlFormatProvider));
                GC.KeepAlive(typeof(RtfFormatProvider));

                // Reading a static member runs the type's static initializer, which typeof alone
                // does not.
                GC.KeepAlive(RadRichTextBox.MaxScaleFactor);

                // Sets the default format providers to avoid using the reflection
                RadCompositionInitializer.Catalog = new TypeCatalog(typeof(HtmlFormatProvider), typeof (RtfFormatProvider), typeof (DocxFormatProvider),
                                                                    typeof (TxtFormatProvider));
            }
            catch (Exception)
            {
                // As this is a warmup function, don't crash
            }
        }
    }
}
