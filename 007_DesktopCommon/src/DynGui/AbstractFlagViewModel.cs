using System.Collections.Generic;
using System.Linq;
using Desktop.Common.DynGui.GuiElements;

namespace Desktop.Common.DynGui
{
    /// <summary>
    /// A drawn page of groups (a flag of a window, or the groups of a property dialog).
    /// </summary>
    public abstract class AbstractFlagViewModel
    {
        private bool readOnly;

        protected AbstractFlagViewModel(bool multiEditMode)
        {
            MultiEditMode = multiEditMode;
            Groups = new List<AbstractGroupViewModel>();
        }

        public bool MultiEditMode { get; }

        public List<AbstractGroupViewModel> Groups { get; }

        /// <summary>
        /// Data and label elements of every group, in drawing order (a new list on each read).
        /// </summary>
        public List<GuiElement> GuiElements => Groups.SelectMany(g => g.GuiElements).ToList();

        /// <summary>
        /// The elements holding the field values, in drawing order (a new list on each read).
        /// </summary>
        public List<GuiElement> DataElements => Groups.SelectMany(g => g.DataElements).ToList();

        /// <summary>
        /// Setting it makes every data element read-only. Clearing it leaves the elements as they
        /// are: the binder resets them before each load and then marks the read-only fields.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                if (value)
                {
                    DataElements.ForEach(e => e.IsReadOnly = true);
                }
            }
        }
    }
}
