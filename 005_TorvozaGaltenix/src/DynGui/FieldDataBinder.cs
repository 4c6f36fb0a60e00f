/*
 * Moves field values between the dynamic UI's flag view models and one or more FieldDataManager
 * instances. With one manager, each flag's elements are filled from that manager's records, styled
 * by mark type, and may get value-change handlers. With several managers, only values that all
 * managers agree on are shown. The loadedFlags list stops a flag that has already been loaded from
 * being reset and refilled. Release removes the handlers that single edit loading attached. Saving
 * first copies element values into each manager's field data, then calls its Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Infrastructure;
using Infrastructure.DynGUI;

using Desktop.Common.DynGui;
using Desktop.Common.DynGui.GuiElements;

using Domain;
using Domain.DynGui;


using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DynGui
{
    public class FieldDataBinder
    {
        private readonly AbstractDynUIViewModel dynUIViewModel;
        private readonly IList<FieldDataManager> managers;
        /// <summary>
        /// Flag definitions already loaded. Both load modes return early for a flag found here, so
        /// a later Load or flag selection leaves that flag's current element values alone.
        /// </summary>
        private readonly IList<IFlagDefinition> loadedFlags;
        /// <summary>
        /// Each element paired with the value-changed handler attached to it in single edit mode,
        /// kept so Release can remove those exact delegates from the ValueProperty descriptor.
        /// </summary>
        private readonly List<Tuple<GuiElement, EventHandler>> registredEventHandlers = new List<Tuple<GuiElement, System.EventHandler>>();

        public FieldDataBinder(AbstractDynUIViewModel dynUIViewModel, IList<FieldDataManager> managers)
        {
            this.dynUIViewModel = dynUIViewModel;
            this.managers = managers;
            this.loadedFlags = new List<IFlagDefinition>();
        }

        public IList<FieldDataManager> Managers
        {
            get { return this.managers; }
        }

        /// <summary>
        /// Loads only the selected flag. The mode is chosen by manager count, and with no managers
        /// the whole view model is disabled instead.
        /// </summary>
        public void OnFlagSelected(object sender, FlagSelectedEventArgs args)
        {
            if (this.managers.Count == 0)
            {
                this.dynUIViewModel.Disable();
                return;
            }

            if (this.managers.Count > 1)
            {
                LoadMultiEditMode(args.Result);
            }
            else
            {
                LoadSingleEditMode(args.Result);
            }
        }

        /// <summary>
        /// Element values are written into every manager first, so the check also sees edits that
        /// are not saved yet. As a side effect, the managers' field data is updated.
        /// </summary>
        public bool HasAnyFieldDataChanged()
        {
            this.managers.ForEach(this.SaveToManager);
            return this.managers.Any(b => b.HasAnyFieldDataChanged());
        }

        /// <summary>
        /// Loads every flag view model. In single mode it then marks each definition flag by
        /// whether the manager reports a marked field for that flag's number; each flag is cast to
        /// FlagCache, so any other implementation throws InvalidCastException.
        /// </summary>
        public void Load()
        {
            if (this.managers.Count == 0)
            {
                this.dynUIViewModel.Disable();
                return;
            }

            if (this.managers.Count > 1)
            {
                this.dynUIViewModel.FlagViewModels.ForEach(this.LoadMultiEditMode);
            }
            else
            {
                this.dynUIViewModel.FlagViewModels.ForEach(this.LoadSingleEditMode);

                this.dynUIViewModel.Definition.Flags.ForEach(f =>
                {
                    var flagCache = ((FlagCache)f);
                    this.dynUIViewModel.MarkFlag(f, managers[0].HasAnyWithMark(flagCache.FlagNo));
                });
            }
        }

        /// <summary>
        /// All managers receive the element values before any of them is saved. The results of each
        /// Save call are discarded here, unlike in SaveItem.
        /// </summary>
        public void Save()
        {
            this.managers.ForEach(this.SaveToManager);
            this.managers.ForEach(m => m.Save());
        }

        public bool SaveItem(FieldDataManager manager)
        {
            this.SaveToManager(manager);
            return manager.Save();
        }

        /// <summary>
        /// A descriptor obtained for the same property and owner type is used to detach each stored
        /// handler by delegate identity.
        /// </summary>
        public void Release()
        {
            DependencyPropertyDescriptor pd = DependencyPropertyDescriptor.FromProperty(GuiElement.ValueProperty, typeof(GuiElement));
            this.registredEventHandlers.ForEach(tuple =>
            {
                pd.RemoveValueChanged(tuple.Item1, tuple.Item2);
            });
        }

        /// <summary>
        /// Elements whose definition is not a FieldCache are skipped. In multi edit mode, disabled
        /// controls are also skipped, so their values do not overwrite each manager's own data.
        /// </summary>
        private static void SaveFlagToManager(AbstractFlagViewModel flagResult, FieldDataManager manager)
        {
            var elements = flagResult.DataElements;
            foreach (var element in elements)
            {
                var field = element.FieldDefinition as FieldCache;
                if (field == null)
                {
                    continue;
                }

                if (flagResult.MultiEditMode && !element.Control.IsEnabled)
                {
                    continue;
                }

                object resultFieldValue = element.Value;
                var fieldData = manager.GetField(field);
                // A new record is created only for a non-empty value, but an existing record is
                // overwritten even with an empty value. For example, a value of 0 with no record
                // creates nothing, while with an existing record it sets that record to 0.
                if (fieldData != null || !IsValueEmpty(resultFieldValue))
                {
                    if (fieldData == null)
                    {
                        //Create FieldData
                        fieldData = manager.Create(field);
                        fieldData.ValueAsObject = resultFieldValue;
                    }

                    fieldData.ValueAsObject = resultFieldValue;
                }
            }
        }

        /// <summary>
        /// Only null, false, an empty string, int 0 and double 0 count as empty. Other types, such
        /// as a boxed long 0 or decimal 0, and whitespace strings, count as non-empty.
        /// </summary>
        private static bool IsValueEmpty(object value)
        {
            if (value == null)
            {
                return true;
            }

            if (value is bool && !(bool)value)
            {
                return true;
            }

            if (value is string && string.IsNullOrEmpty((string)value))
            {
                return true;
            }

            if (value is int && (int)value == 0)
            {
                return true;
            }

            if (value is double && (double)value == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears the value and the mark. Read-only state and background are restored only for
        /// fields that are not read-only by definition, so those fields keep their fixed look.
        /// </summary>
        private static void Reset(GuiElement element)
        {
            element.Value = null;
            if (!element.FieldDefinition.ReadOnly)
            {
                element.IsReadOnly = false;
                element.Background = null;
            }
            element.RemoveMark();
        }

        /// <summary>
        /// If any manager has no item, the elements are just cleared and the flag is not recorded
        /// as loaded, so a later call will try to load it again.
        /// </summary>
        private void LoadMultiEditMode(FlagViewModel flag)
        {
            var elements = flag.DataElements;
            if (this.managers.Any(m => m.Item == null))
            {
                elements.ForEach(Reset);
                return;
            }

            if (this.loadedFlags.Contains(flag.Definition))
            {
                return;
            }
            this.loadedFlags.Add(flag.Definition);

            elements.ForEach(Reset);
            // Maps each field definition's Id to its first element. Two distinct definitions
            // sharing an Id would make ToDictionary throw ArgumentException.
            var fieldsInFlag = elements.GroupBy(e => e.FieldDefinition).ToDictionary(g => g.Key.Id, g => g.FirstOrDefault());

            var values = new Dictionary<string, object>();
            var fieldsInFlagByFieldNoGroupElementNoGroupNoFlagNo = new Dictionary<string, DynamicFieldData>();
            bool first = true;
            foreach (var manager in managers)
            {
                // The first manager decides which fields and values are candidates; each later
                // manager can only turn a candidate's value to null.
                var data = manager.GetAsArray(((FlagCache)flag.Definition).No).ObjectArrayToList<DynamicFieldData>();
                if (first)
                {
                    first = false;
                    foreach (var fieldData in data)
                    {
                        // This key, built from FieldNo, GroupElementNo, GroupNo and FlagNo, must
                        // equal an element definition's Id for the record to be shown.
                        string fieldId = fieldData.FieldNo + fieldData.GroupElementNo + fieldData.GroupNo + fieldData.FlagNo;
                        // Only the first entry for an id is kept, as in single edit.
                        if (fieldsInFlag.ContainsKey(fieldId) && !fieldsInFlagByFieldNoGroupElementNoGroupNoFlagNo.ContainsKey(fieldId))
                        {
                            fieldsInFlagByFieldNoGroupElementNoGroupNoFlagNo.Add(fieldId, fieldData);
                            values.Add(fieldId, fieldData.ValueAsObject);
                        }
                    }
                }
                else
                {
                    // A value survives only if every later manager has a record with the same key
                    // and an equal, non-null value. For example, "A","A","B" gives null, while
                    // "A","A","A" shows "A". Once null, a value stays null because null entries
                    // are skipped.
                    foreach (var fieldDataTuple in fieldsInFlagByFieldNoGroupElementNoGroupNoFlagNo)
                    {
                        var oldFieldData = fieldDataTuple.Value;
                        string fieldId = oldFieldData.FieldNo + oldFieldData.GroupElementNo + oldFieldData.GroupNo + oldFieldData.FlagNo;
                        if (values[fieldId] == null)
                        {
                            continue;
                        }

                        var newFieldData = data.FirstOrDefault(x => (x.FieldNo + x.GroupElementNo + x.GroupNo + x.FlagNo).Equals(fieldId));
                        if (newFieldData == null || newFieldData.ValueAsObject == null)
                        {
                            values[fieldDataTuple.Key] = null;
                        }
                        else if (!values[fieldId].Equals(newFieldData.ValueAsObject))
                        {
                            values[fieldId] = null;
                        }
                    }
                }
            }

            // Only agreed, non-null values reach the elements, and their marks come from the first
            // manager's record.
            foreach (var result in values)
            {
                if (result.Value == null)
                {
                    continue;
                }
                var element = fieldsInFlag[result.Key];
                if (element != null)
                {
                    element.Value = result.Value;
                    var fieldDataElement = fieldsInFlagByFieldNoGroupElementNoGroupNoFlagNo[result.Key];
                    MarkElement(fieldDataElement, element);
                }
            }
            // The flag becomes read-only if any one of the managers is read-only.
            flag.ReadOnly = managers.Any(m => m.ReadOnly);
        }

        /// <summary>
        /// Each condition is checked on its own: Inherited sets a fixed background color, Mandatory
        /// a red mark and Marked a blue mark. A read-only record only turns IsReadOnly on; Reset is
        /// what turns it off again.
        /// </summary>
        private void MarkElement(DynamicFieldData fieldData, GuiElement fieldElement)
        {
            if (fieldData.MarkType == MarkType.Inherited)
            {
                fieldElement.Background = new SolidColorBrush(Color.FromRgb(255, 238, 159));
            }
            if (fieldData.MarkType == MarkType.Mandatory)
            {
                fieldElement.Mark(Brushes.Red, fieldData.ToolTipText);
            }
            if (fieldData.MarkType == MarkType.Marked)
            {
                fieldElement.Mark(Brushes.Blue, fieldData.ToolTipText);
            }
            if (fieldData.ReadOnly)
            {
                fieldElement.IsReadOnly = true;
            }
        }

        private void LoadSingleEditMode(FlagViewModel flag)
        {
            var flagDef = ((FlagCache)flag.Definition);
            var elements = flag.DataElements;
            var manager = this.managers.First();

            if (manager.Item == null)
            {
                elements.ForEach(Reset);
                return;
            }

            if (this.loadedFlags.Contains(flag.Definition))
            {
                return;
            }
            this.loadedFlags.Add(flag.Definition);

            elements.ForEach(Reset);
            var fieldsInFlag = elements.GroupBy(e => e.FieldDefinition).ToDictionary(g => g.Key.Id, g => g.FirstOrDefault());
            // Only the first record for each concatenated key is kept, so the ToDictionary below
            // cannot throw on a repeated key.
            var data = manager.GetAsArray(flagDef.No).ObjectArrayToList<DynamicFieldData>().GroupBy(d => d.FieldNo + d.GroupElementNo + d.GroupNo + d.FlagNo).Select(g => g.First()).ToList();
            // Lookup by the same key, used below to find which elements have a stored record.
            var dataByTrueId = data.ToDictionary(d => d.FieldNo + d.GroupElementNo + d.GroupNo + d.FlagNo, d => d);

            foreach (var fieldData in data)
            {
                string fieldId = fieldData.FieldNo + fieldData.GroupElementNo + fieldData.GroupNo + fieldData.FlagNo;
                if (fieldsInFlag.ContainsKey(fieldId))
                {
                    var element = fieldsInFlag[fieldId];
                    element.Value = fieldData.ValueAsObject;
                    MarkElement(fieldData, element);
                }
            }

            // When the manager marks elements, an element with a derived record gets a handler
            // comparing against its standard value. An element with no record gets a handler that
            // marks any non-empty value. An element with a plain record gets no handler.
            if (manager.MarkElements)
            {
                DependencyPropertyDescriptor pd = DependencyPropertyDescriptor.FromProperty(GuiElement.ValueProperty, typeof(GuiElement));
                foreach (var keyValuePair in fieldsInFlag)
                {
                    if (dataByTrueId.ContainsKey(keyValuePair.Key))
                    {
                        var loadedFieldData = dataByTrueId[keyValuePair.Key];
                        var derivedFieldData = loadedFieldData as DynamicDerivedFieldDataCommon;
                        if (derivedFieldData != null)
                        {
                            // The foreach variable is fresh for each iteration in C# 5 and later,
                            // so each handler refers to its own element.
                            EventHandler header = (sender, args) => this.OnValueChange(keyValuePair.Value, derivedFieldData);

                            pd.AddValueChanged(keyValuePair.Value, header);
                            this.registredEventHandlers.Add(new Tuple<GuiElement, EventHandler>(keyValuePair.Value, header));
                        }
                    }
                    else
                    {
                        EventHandler header = (sender, args) => this.OnValueChange(keyValuePair.Value);

                        pd.AddValueChanged(keyValuePair.Value, header);
                        this.registredEventHandlers.Add(new Tuple<GuiElement, EventHandler>(keyValuePair.Value, header));

                    }
                }
            }

            // Read-only state here comes from the manager for this flag's number, unlike multi
            // mode, which uses each manager's ReadOnly.
            flag.ReadOnly = manager.FlagIsReadOnly(flagDef.No);
        }

        /// <summary>
        /// Used for elements with no stored record: any non-empty value is marked red with an empty
        /// tooltip, and clearing the value removes the mark.
        /// </summary>
        private void OnValueChange(GuiElement element)
        {
            if (IsValueEmpty(element.Value))
            {
                element.RemoveMark();
            }
            else
            {
                element.Mark(Brushes.Red, string.Empty);
            }
        }


        /// <summary>
        /// The mark is removed when the value equals the standard value or both are empty. For
        /// example, a standard of 0 and a value of null are both empty, so there is no mark; a
        /// standard of 5 and a value of 6 gives a red mark with the record's tooltip.
        /// </summary>
        private void OnValueChange(GuiElement element, DynamicDerivedFieldDataCommon data)
        {
            if (Equals(data.StdValueAsObject, element.Value) || (IsValueEmpty(data.StdValueAsObject) && IsValueEmpty(element.Value)))
            {
                element.RemoveMark();
            }
            else
            {
                element.Mark(Brushes.Red, data.ToolTipText);
            }
        }

        /// <summary>
        /// Copies the elements of every flag view model into this one manager.
        /// </summary>
        private void SaveToManager(FieldDataManager manager)
        {
            dynUIViewModel.FlagViewModels.ForEach(f => SaveFlagToManager(f, manager));
        }
    }
}
