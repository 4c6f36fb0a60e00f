using System.Collections.Generic;
using System.Linq;
using AddIns;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>Пакет мутабельных полей, хранящих результат синхронизации последнего элемента/компонента(-ты)
    /// в БД Galtenix и во внешней модели.</summary>
    public abstract class ResultContainer
    {
        private IList<IReadOnlyExternalItem> modelItems;

        /// <summary>Статус синхронизации <see cref="GaltenixItem"/> с <see cref="ModelItems"/>.</summary>
        public abstract ResultCategory Status { get; }

        /// <summary>Планируемый элемент/компонент в БД Galtenix.</summary>
        public IAmPlannedOccurrence GaltenixItem { get; set; }

        /// <summary>Соответствующие элементы/компоненты во внешней модели.</summary>
        public IEnumerable<IReadOnlyExternalItem> ModelItems
        {
            // Lazily creates an empty list, so readers never get null.
            get => modelItems ?? (modelItems = new List<IReadOnlyExternalItem>());
            // Null becomes an empty list; a list is kept as given, any other sequence is copied.
            set => modelItems = value as IList<IReadOnlyExternalItem> ?? value?.ToList() ?? new List<IReadOnlyExternalItem>() ;
        }

        /// <summary>
        /// Zero when no planned item is attached.
        /// </summary>
        public int PlannedQuantity => GaltenixItem?.GrossQuantity ?? 0;
        /// <summary>
        /// Any status other than Completed counts as an error unless a subclass overrides this.
        /// </summary>
        public virtual ResultSeverity Severity => Status == ResultCategory.Completed ? ResultSeverity.Completed : ResultSeverity.Error;

        public abstract string GetExceptionNote(byte indentStep, byte indentLevel);
    }
}
