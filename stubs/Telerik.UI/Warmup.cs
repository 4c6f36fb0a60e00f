// Stand-in for further Telerik UI for WPF types that the client only names to preload them (typeof,
// RadCompositionInitializer), which can't be had here. Plain, empty types.
using System.ComponentModel.Composition.Primitives;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadControl : Control
    {
    }

}

namespace Telerik.Windows.Data
{
    public class TableDefinition
    {
    }
}


namespace Telerik.Windows.Documents.Flow.Model
{
    public class RadFlowDocument
    {
    }
}

namespace Telerik.Windows.Documents.Flow.FormatProviders.Docx
{
    public class DocxFormatProvider
    {
    }
}

namespace Telerik.Windows.Documents.Flow.FormatProviders.Rtf
{
    public class RtfFormatProvider
    {
    }
}

namespace Telerik.Windows.Documents.UI.Extensibility
{
    public static class RadCompositionInitializer
    {
        public static ComposablePartCatalog Catalog { get; set; }
    }
}
