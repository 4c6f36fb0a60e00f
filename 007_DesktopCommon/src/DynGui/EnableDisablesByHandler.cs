/*
 * Makes GUI elements in a flag enabled or disabled by a checkbox element elsewhere in the same
 * flag. The constructor indexes the elements by field id. Attach then looks up the id each element
 * names in EnabledDisabledById, takes the GuiElementLogic found there, sets the element's starting
 * state from it and subscribes to its Checked and Unchecked events. Each call to Attach adds
 * another set of handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.DynGui.GuiElements;

namespace Desktop.Common.DynGui
{
    class EnableDisablesByHandler
    {
        private readonly List<GuiElement> elements;
        private readonly IDictionary<string, List<GuiElement>> elementMap;

        public EnableDisablesByHandler(AbstractFlagViewModel flag)
        {
            this.elements = flag.GuiElements;

            // Grouped by field definition, so a data element and its labels share one group;
            // fields with no id and read-only fields are left out.
            var groups = from e in this.elements group e by e.FieldDefinition into g where !String.IsNullOrEmpty(g.Key.Id) && !g.Key.ReadOnly select g;

            var res = new Dictionary<string, List<GuiElement>>(StringComparer.Ordinal);
            foreach (var g in groups)
            {
                // When two definitions share an id, only the first group is kept.
                if (!res.ContainsKey(g.Key.Id))
                {
                    res.Add(g.Key.Id, g.ToList());
                }
            }

            this.elementMap = res;
        }

        public void Attach()
        {
            foreach (var e in elements.Where(e => !String.IsNullOrEmpty(e.FieldDefinition.EnabledDisabledById)))
            {
                var id = e.FieldDefinition.EnabledDisabledById;

                if (this.elementMap.ContainsKey(id))
                {
                    // Only a GuiElementLogic in that group acts as the controller; if there is
                    // none the element is left untouched.
                    var disableByControl = this.elementMap[id].FirstOrDefault((candidate) => candidate is GuiElementLogic);

                    if (disableByControl != null)
                    {
                        // Starts enabled only when the checkbox is already ticked.
                        e.Control.IsEnabled = ((CheckBox)disableByControl.Control).IsChecked ?? false;

                        // A copy for each pass of the loop, captured by the handlers below.
                        var self = e;
                        ((CheckBox)disableByControl.Control).Checked += (object sender, RoutedEventArgs args) =>
                        {
                            self.Control.IsEnabled = ((CheckBox)disableByControl.Control).IsChecked ?? false;
                        };

                        ((CheckBox)disableByControl.Control).Unchecked += (object sender, RoutedEventArgs args) =>
                        {
                            // Unchecking also clears the value to null, and checking again
                            // re-enables without bringing the old value back.
                            self.Control.IsEnabled = false;
                            self.Value = null;
                        };
                    }
                }
            }
        }
    }
}
