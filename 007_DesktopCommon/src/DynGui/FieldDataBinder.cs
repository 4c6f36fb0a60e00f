/*
 * Moves field values between the dynamic GUI's flag view models and one or more field data
 * managers. Load or OnFlagSelected fill each flag's GUI elements from the managers. With one
 * manager the stored values and marks are shown directly; with several, only values that every
 * manager agrees on are shown. HasAnyFieldDataChanged, Save and SaveItem first copy the GUI values
 * back into the managers and then query or save them. In single edit, value-changed handlers may
 * be attached to mark edits, and Release detaches them again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common.DynGui.GuiElements;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Infrastructure;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;

namespace Desktop.Common.DynGui
{
    using System.Windows.Media;

    public class FieldDataBinder
    {
        private readonly AbstractDynUIViewModel dynUIViewModel;
        private readonly IList<IFieldDataManager> managers;
        /// <summary>
        /// Flag definitions already filled from manager data for this binder; a later load of the
        /// same flag is skipped, so values typed into its elements since then are not reset.
        /// </summary>
        private readonly IList<IFlagDefinition> loadedFlags;
        /// <summary>
        /// Each element and handler attached to its Value property in single edit, kept so Release
        /// can remove exactly those handlers.
        /// </summary>
        private readonly List<Tuple<GuiElement, EventHandler>> registeredEventHandlers = new List<Tuple<GuiElement, EventHandler>>();

        public FieldDataBinder(AbstractDynUIViewModel dynUIViewModel, IList<IFieldDataManager> managers)
        {
            this.dynUIViewModel = dynUIViewModel;
            this.managers = managers;
            this.loadedFlags = new List<IFlagDefinition>();
        }

        public IList<IFieldDataManager> Managers
        {
            get { return this.managers; }
        }

        /// <summary>
        /// Loads only the selected flag; with zero managers the whole view model is disabled
        /// instead, and with more than one the multi edit rules apply.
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
                this.LoadMultiEditMode(args.Result);
                return;
            }
            this.LoadSingleEditMode(args.Result);
        }

        public bool HasAnyFieldDataChanged()
        {
            // Current GUI values are written into every manager first, so the check also sees
            // edits that are not yet saved.
            this.managers.ForEach(this.SaveToManager);
            return this.managers.Any(b => b.HasAnyFieldDataChanged());
        }

        public void Load()
        {
            if (this.managers.Count == 0)
            {
                this.dynUIViewModel.Disable();
                return;
            }

            if (this.managers.Count > 1)
            {
                // Every flag is loaded up front here, while OnFlagSelected loads one flag at a
                // time.
                this.dynUIViewModel.FlagViewModels.ForEach(this.LoadMultiEditMode);
            }
            else
            {
                this.dynUIViewModel.FlagViewModels.ForEach(this.LoadSingleEditMode);

                // mark changed flags in navigation
                this.dynUIViewModel.Definition.Flags.ForEach(
                    f =>
                    {
                        var flag = (FlagCache)f;
                        // The navigation mark for each flag in the definition comes from the
                        // single manager, whether or not that flag's view model has been loaded.
                        var mark = this.managers[0].GetMarkTypeIfFlagHasAny(flag.FlagNo);
                        this.dynUIViewModel.MarkFlag(flag, mark);
                    });
            }
        }

        public void Save()
        {
            // All managers receive the GUI values before any of them is saved; the results of
            // their Save calls are not returned here.
            this.managers.ForEach(this.SaveToManager);
            this.managers.ForEach(m => m.Save());
        }

        /// <summary>
        /// Pushes the GUI values into just this manager and returns that manager's Save result.
        /// </summary>
        public bool SaveItem(IFieldDataManager manager)
        {
            this.SaveToManager(manager);

            return manager.Save();
        }

        public void Release()
        {
            // Removal needs the same element and the same handler instance used in
            // LoadSingleEditMode, which is why the pairs are stored.
            var pd = DependencyPropertyDescriptor.FromProperty(GuiElement.ValueProperty, typeof(GuiElement));

            this.registeredEventHandlers.ForEach(tuple => pd.RemoveValueChanged(tuple.Item1, tuple.Item2));
            this.registeredEventHandlers.Clear();
        }

        /// <summary>
        /// Writes every data element of one flag into the manager, creating a field only when there
        /// is something to store.
        /// </summary>
        private static void SaveFlagToManager(AbstractFlagViewModel flagResult, IFieldDataManager manager)
        {
            foreach (var guiElement in flagResult.DataElements)
            {
                var fieldCache = guiElement.FieldDefinition as FieldCache;
                if (fieldCache == null) continue;

                // In multi edit, disabled controls are skipped so they do not overwrite each
                // manager's own value for that field.
                if (flagResult.MultiEditMode && !guiElement.Control.IsEnabled) continue;

                var value = guiElement.Value;

                var item = manager.GetField(fieldCache);

                // A missing field with an empty value is not created; an existing field is still
                // overwritten, so clearing a value reaches the manager.
                if (item == null && IsValueEmpty(value)) continue;

                if (item == null)
                {
                    item = manager.CreateField(fieldCache);
                }

                item.ValueAsObject = value;
            }
        }

        /// <summary>
        /// Treats null, false, an empty string, int 0 and double 0.0 as empty; any other value,
        /// such as the string "0" or a decimal 0, counts as filled.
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
            if (value is double && (double)value == 0.0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the value and mark before a reload; editability and background are restored only
        /// for fields whose definition is not read-only.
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

        private void LoadMultiEditMode(FlagViewModel flag)
        {
            var dataElements = flag.DataElements;

            // If any manager has no item, the elements are only cleared and the flag is not
            // recorded as loaded, so a later call tries again.
            if (this.managers.Any(m => !m.HasItem()))
            {
                dataElements.ForEach(Reset);
                return;
            }

            if (this.loadedFlags.Contains(flag.Definition)) return;
            this.loadedFlags.Add(flag.Definition);

            dataElements.ForEach(Reset);

            // Maps each field definition Id to the first element bound to that definition.
            var fieldIdAndElementMapping = dataElements.GroupBy(e => e.FieldDefinition).ToDictionary(g => g.Key.Id, g => g.FirstOrDefault());

            var fieldIdAndValueMapping = new Dictionary<string, object>(StringComparer.Ordinal);
            var fieldIdAndFieldDataMapping = new Dictionary<string, IDynamicFieldData>(StringComparer.Ordinal);
            var isFirstManager = true;

            foreach (var manager in this.managers)
            {
                // Values are collected from the first manager; each further manager can only null
                // out an entry, never add one.
                var allData = manager.GetAsArray(((FlagCache)flag.Definition).No);

                var data = Utils.ObjectArrayToList<IDynamicFieldData>(allData);

                if (isFirstManager)
                {
                    isFirstManager = false;

                    foreach (var d in data)
                    {
                        // The key is the string concatenation of the four numbers and must match
                        // the definition Id used in fieldIdAndElementMapping; data with no
                        // matching element is ignored.
                        var fieldId = d.FieldNo + d.GroupElementNo + d.GroupNo + d.FlagNo;

                        if (!fieldIdAndElementMapping.ContainsKey(fieldId))
                        {
                            continue;
                        }

                        // Only the first entry for an id is kept, as in single edit.
                        if (fieldIdAndFieldDataMapping.ContainsKey(fieldId))
                        {
                            continue;
                        }

                        fieldIdAndFieldDataMapping.Add(fieldId, d);
                        fieldIdAndValueMapping.Add(fieldId, d.ValueAsObject);
                    }
                }
                else
                {
                    foreach (var mapping in fieldIdAndFieldDataMapping)
                    {
                        var d = mapping.Value;
                        var fieldId = d.FieldNo + d.GroupElementNo + d.GroupNo + d.FlagNo;

                        // A value already nulled by an earlier manager stays null.
                        if (fieldIdAndValueMapping[fieldId] == null)
                        {
                            continue;
                        }

                        var currentFieldData = data.FirstOrDefault(x => (x.FieldNo + x.GroupElementNo + x.GroupNo + x.FlagNo).Equals(fieldId));
                        // Example: the first manager holds "A" for a field, the second "A" and the
                        // third "B"; the third sets the entry to null. A manager that lacks the
                        // field or holds null clears it too.
                        if ((currentFieldData == null) || (currentFieldData.ValueAsObject == null))
                        {
                            fieldIdAndValueMapping[mapping.Key] = null;
                        }
                        else if (!fieldIdAndValueMapping[fieldId].Equals(currentFieldData.ValueAsObject))
                        {
                            fieldIdAndValueMapping[fieldId] = null;
                        }
                    }
                }
            }

            foreach (var kvp in fieldIdAndValueMapping)
            {
                // Null entries mean the managers disagree or have no value; those elements keep
                // the empty state left by Reset.
                if (kvp.Value == null) continue;

                var element = fieldIdAndElementMapping[kvp.Key];
                if (element == null) continue;

                element.Value = kvp.Value;

                var fieldData = fieldIdAndFieldDataMapping[kvp.Key];
                // Read-only state and marks come from the first manager's field data only.
                this.MarkElement(fieldData, element);
            }

            // The flag is read-only as soon as any of the managers is read-only.
            flag.ReadOnly = this.managers.Any(m => m.ReadOnly);
        }

        /// <summary>
        /// Applies the data's read-only state and mark type to the element; it only ever sets
        /// IsReadOnly to true and relies on Reset to undo it.
        /// </summary>
        private void MarkElement(IDynamicFieldData fieldData, GuiElement fieldElement)
        {
            if (fieldData.ReadOnly)
            {
                fieldElement.IsReadOnly = true;
            }

            // Derived element
            if (fieldData.MarkType == MarkType.Info)
            {
                // Info data gets a fixed background colour plus its tooltip if one is given, while
                // Error and ManualMark below draw a red or blue mark.
                fieldElement.Background = new SolidColorBrush(Color.FromRgb(255, 238, 159));
                if (!string.IsNullOrEmpty(fieldData.ToolTipText))
                {
                    fieldElement.Control.ToolTip = fieldData.ToolTipText;
                }
            }

            // Missmatch validation element
            if (fieldData.MarkType == MarkType.Error)
            {
                fieldElement.Mark(Brushes.Red, fieldData.ToolTipText);
            }

            // Manual mark.
            if (fieldData.MarkType == MarkType.ManualMark)
            {
                fieldElement.Mark(Brushes.Blue, fieldData.ToolTipText);
            }
        }

        /// <summary>
        /// Fills the flag from the first manager only, using the same skip and reset rules as multi
        /// edit.
        /// </summary>
        private void LoadSingleEditMode(FlagViewModel flag)
        {
            var flagCache = (FlagCache)flag.Definition;
            var dataElements = flag.DataElements;
            var manager = this.managers.First();
            if (!manager.HasItem())
            {
                dataElements.ForEach(Reset);
                return;
            }

            if (this.loadedFlags.Contains(flag.Definition)) return;
            this.loadedFlags.Add(flag.Definition);

            dataElements.ForEach(Reset);

            // Read-only state comes from the manager's answer for this flag number.
            flag.ReadOnly = manager.FlagIsReadOnly(flagCache.No);

            var fieldIdAndElementMapping = dataElements.GroupBy(e => e.FieldDefinition).ToDictionary(g => g.Key.Id, g => g.FirstOrDefault());

            var allData = manager.GetAsArray(flagCache.No);

            // Duplicate keys are removed first because the ToDictionary call below throws on a
            // repeated key.
            var data = Utils.ObjectArrayToList<IDynamicFieldData>(allData).DistinctByOrEmpty(d => d.FieldNo + d.GroupElementNo + d.GroupNo + d.FlagNo).ToList();

            var fieldIdAndFieldDataMapping =
                    data.ToDictionary(d => d.FieldNo + d.GroupElementNo + d.GroupNo + d.FlagNo);

            foreach (var fieldData in data)
            {
                var fieldId = fieldData.FieldNo + fieldData.GroupElementNo + fieldData.GroupNo + fieldData.FlagNo;

                if (!fieldIdAndElementMapping.ContainsKey(fieldId))
                {
                    continue;
                }

                var fieldElement = fieldIdAndElementMapping[fieldId];

                // The value is set before any value-changed handler is attached for this flag, so
                // loading does not itself mark the element.
                fieldElement.Value = fieldData.ValueAsObject;
                this.MarkElement(fieldData, fieldElement);
            }

            // only add valuechanged handlers if in single edit mode and data manager actually wants to mark changed fields
            if (manager.MarkElements)
            {
                // Elements without stored data get a handler that marks any non-empty entry,
                // elements with derived data get one that compares against the standard value, and
                // all others get none.
                var pd = DependencyPropertyDescriptor.FromProperty(GuiElement.ValueProperty, typeof(GuiElement));
                foreach (var keyValuePair in fieldIdAndElementMapping)
                {
                    if (!fieldIdAndFieldDataMapping.ContainsKey(keyValuePair.Key))
                    {
                        // Each handler is recorded so Release can detach it; until then the
                        // descriptor keeps it attached.
                        EventHandler eh = (sender, e) => this.OnValueChange(keyValuePair.Value);
                        pd.AddValueChanged(keyValuePair.Value, eh);
                        this.registeredEventHandlers.Add(new Tuple<GuiElement, EventHandler>(keyValuePair.Value, eh));
                        continue;
                    }

                    var fieldData = fieldIdAndFieldDataMapping[keyValuePair.Key];
                    var derivedData = fieldData as IDerivedFieldData;
                    if (derivedData != null)
                    {
                        EventHandler eh = (sender, e) => this.OnValueChange(keyValuePair.Value, derivedData);
                        pd.AddValueChanged(keyValuePair.Value, eh);
                        this.registeredEventHandlers.Add(new Tuple<GuiElement, EventHandler>(keyValuePair.Value, eh));
                    }
                }
            }
        }

        /// <summary>
        /// Marks red whenever a field with no stored data gets a non-empty value, for example
        /// typing 5 into an int field; setting it back to 0 or null removes the mark.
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
        /// Example: a standard value of 0 and an element value of null are both empty, so the mark
        /// is removed; standard "A" and value "B" mark red with the data's tooltip.
        /// </summary>
        private void OnValueChange(GuiElement element, IDerivedFieldData data)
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
        /// Copies every flag view model's elements into one manager; used before saving or checking
        /// for changes.
        /// </summary>
        private void SaveToManager(IFieldDataManager manager)
        {
            this.dynUIViewModel.FlagViewModels.ForEach(f => SaveFlagToManager(f, manager));
        }
    }
}
