/*
 * Declares empty sealed message types, one per dialog: imports, exports, updates, the DynGui
 * editors, view filters, Excel export, integrity rules and room names. A listener on the messenger
 * opens the dialog whose type arrives.
 */
namespace Desktop.Common.Events
{
    /// <summary>
    /// Marker messages with no data: the type alone names the dialog the listener opens.
    /// </summary>
    public sealed class RequestImportRoomDialog
    {
    }

    /// <summary>
    /// Each type has a public parameterless constructor, which the class, new() constraint of
    /// DialogRequest.Show&lt;T&gt; needs, so any of them can be sent through it.
    /// </summary>
    public sealed class RequestImportRoomImageDialog
    {
    }

    public sealed class RequestImportRoomDocumentDialog
    {
    }

    public sealed class RequestImportRoomTemplateDialog
    {
    }

    public sealed class RequestImportRoomTemplateEquipmentDialog
    {
    }

    public sealed class RequestImportItemsDialog
    {
    }

    public sealed class RequestImportExistingItemsDialog
    {
    }

    public sealed class RequestImportDocumentsToItemsDialog
    {
    }

    public sealed class RequestImportImagesToItemsDialog
    {
    }

    public sealed class RequestExportDocumentsFromItemsDialog
    {
    }

    public sealed class RequestExportImagesFromItemsDialog
    {
    }

    public sealed class RequestUpdateRoomDialog
    {
    }

    public sealed class RequestUpdateRoomTemplateDialog
    {
    }

    public sealed class RequestUpdateItemsDialog
    {
    }

    public sealed class RequestAdminSettingsDialog
    {
    }

    /// <summary>
    /// Being sealed and without members, two instances never differ; only the type tells a listener
    /// which editor to open.
    /// </summary>
    public sealed class RequestArticleDynGuiEditorDialog
    {
    }

    public sealed class RequestOccurrenceDynGuiEditorDialog
    {
    }

    public sealed class RequestProcurementDynGuiEditorDialog
    {
    }

    public sealed class RequestRdsDynGuiEditorDialog
    {
    }

    public sealed class RequestReportDynGuiEditorDialog
    {
    }

    public sealed class RequestSystemDynGuiEditorDialog
    {
    }

    public sealed class RequestMidafenDynGuiEditorDialog
    {
    }

    public sealed class RequestFunctionProgramDynGuiEditorDialog
    {
    }

    public sealed class RequestArticleViewFilterDialog
    {
    }

    public sealed class RequestRdsRoomViewFilterDialog
    {
    }

    public sealed class RequestExcelExportDialog
    {
    }

    /// <summary>
    /// These two also have named shortcuts in DialogRequest: ShowRdsIntegrityRuleDialog and
    /// ShowRoomNameEditor.
    /// </summary>
    public sealed class RequestIntegrityRuleDialog
    {
    }

    public sealed class RequestRoomNameEditorDialog
    {
    }
}
