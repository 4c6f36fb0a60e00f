/*
 * Picks the WPF data template for an import attributes group. Occurrence connection groups and
 * room level parent groups get their own templates, and any other group gets the default one.
 * Items that are not groups get no template at all.
 */
using System.Windows;
using System.Windows.Controls;
using Integration.Concepts.Import.OccurrenceImporter;

namespace Integration.Office.Import {

    public class ImportAttributesGroupTemplateSelector : DataTemplateSelector {
        
        public DataTemplate DefaultGroupDataTemplate { get; set; }
        public DataTemplate OccurrenceConnectionsGroupDataTemplate { get; set; }
        public DataTemplate RoomLevelParentGroupDataTemplate { get; set; }

        public override DataTemplate SelectTemplate (object item, DependencyObject container) {
            return !(item is ImportAttributesGroupViewModel vm) ? (DataTemplate)null : IfRowGroupThenSpecificDataTemplate (vm) ?? DefaultGroupDataTemplate;
        }

        /// <summary>
        /// Returns null for groups with no specific template, so SelectTemplate falls back to the
        /// default.
        /// </summary>
        private DataTemplate IfRowGroupThenSpecificDataTemplate (ImportAttributesGroupViewModel vm) {
            if (vm is OccurrenceConnectionsGroupViewModel) {
                return OccurrenceConnectionsGroupDataTemplate;
            }
            if (vm is RoomLevelParentGroupViewModel) {
                return RoomLevelParentGroupDataTemplate;
            }
            return null;
        }
    }
}
