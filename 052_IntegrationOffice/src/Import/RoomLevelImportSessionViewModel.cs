/*
 * Wraps a room level import session for the UI, passing every IImportSession call straight to the
 * wrapped session and adding the parent-level converter choice. Selecting a converter option
 * forwards it to the session through SetConverter. Changes to either the option or IsImporting
 * re-notify ShowFullNumberRow, which decides whether the full function number row is shown.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Integration.Concepts.Import;
using Integration.Concepts.Import.RoomLevelImporter;
using Languages;

namespace Integration.Office.Import
{
    public class RoomLevelImportSessionViewModel : ViewModelBase, IImportSession<RoomLevel>
    {
        #region Fields
        ParentLevelConverterOption selectedConverterOption;
        bool isImporting;
        #endregion

        #region Initialization
        public RoomLevelImportSessionViewModel(RoomLevelImportSession session)
        {
            ImportSession = session;
            // The only option offered is AggregateFunction, with a localized label.
            ConverterOptions = new List<ParentLevelConverterOption>
            {
                new ParentLevelConverterOption(ConverterOption.AggregateFunction , Language.GetLang("LANG_FULL_FUNCTION_NUMBER"))
            };
            // This goes through the property setter, so the session receives its converter during
            // construction; that is why ImportSession must be assigned first.
            SelectedConverterOption = ConverterOptions.First();
            // Assigning the field directly raises no change notification during construction.
            this.isImporting = true;
        }
        #endregion

        #region Properties

        public RoomLevelImportSession ImportSession { get; }

        public IList<ParentLevelConverterOption> ConverterOptions { get; }

        public ParentLevelConverterOption SelectedConverterOption
        {
            get
            {
                return this.selectedConverterOption;
            }
            // The value must not be null, because its Option is read straight away.
            set
            {
                this.selectedConverterOption = value;
                this.ImportSession.SetConverter(this.selectedConverterOption.Option);
                this.Refresh();
            }
        }

        public bool IsImporting
        {
            get => this.isImporting;
            set
            {
                this.isImporting = value;
                this.Notify(nameof(this.IsImporting));
                this.Refresh();
            }
        }

        /// <summary>
        /// It has no field of its own, so Refresh must notify it whenever IsImporting or the
        /// selected option changes.
        /// </summary>
        public bool ShowFullNumberRow => this.IsImporting && this.SelectedConverterOption.Option == ConverterOption.AggregateFunction;

        #endregion

        #region Methods

        /// <summary>
        /// These lifecycle and item callbacks add nothing to the session's own handling; the view
        /// model only forwards them.
        /// </summary>
        public void OnSessionInitialize()
        {
            ImportSession.OnSessionInitialize();
        }

        public void OnSessionCompleted()
        {
            ImportSession.OnSessionCompleted();
        }

        public void OnItemsImported(IEnumerable<RoomLevel> items)
        {
            ImportSession.OnItemsImported(items);
        }

        public void OnItemsUpdated(IEnumerable<RoomLevel> items)
        {
            ImportSession.OnItemsUpdated(items);
        }

        public void ClearItemAttributeValues()
        {
            this.ImportSession.ClearItemAttributeValues();
        }

        public bool ProcessItemAttributeValues(DbParametricItem onItem, IImportDataContext context, ImportLogger logger)
        {
            return this.ImportSession.ProcessItemAttributeValues(onItem, context, logger);
        }

        public bool ShouldSetItemAttributeValueOnSession(IImportAttribute forAttribute)
        {
            return this.ImportSession.ShouldSetItemAttributeValueOnSession(forAttribute);
        }

        public void SetItemAttributeValue(DbParametricItem onItem, ImportConfigurationElement configurationElement, object value, IImportDataContext context, ImportLogger logger)
        {
            this.ImportSession.SetItemAttributeValue(onItem, configurationElement, value, context, logger);
        }

        private void Refresh()
        {
            Notify(() => this.ShowFullNumberRow);
        }
        #endregion
    }
}
