/*
 * Import state shared across import steps: which of three modes applies (import only, import and
 * update, or update only), plus weak events for changes.
 */
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Integration.Office.Import
{
    public interface IImportContext
    {
        WeakEvent ImportAttributesRowChanged { get; }
        WeakEvent ImportOptionSelectionChanged { get; set; }
        bool IsImportOnly { get; }
        bool IsImportAndUpdate { get; }
        bool IsUpdateOnly { get; }
    }
}
