using System.Collections.Generic;
using System.Windows;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.DynGui.GuiElements;

namespace Torvoza.Galtenix.DynGui
{
    /// <summary>
    /// Contains all results of the flag drawing operation.
    /// </summary>
    public class FlagDrawerResult
    {
        /// <summary>
        /// Gets the flag container.
        /// </summary>
        /// <value>
        /// The flag container.
        /// </value>
        public FrameworkElement FlagContainer { get; internal set; }

        /// <summary>
        /// Gets the gui elements.
        /// </summary>
        /// <value>
        /// The gui elements.
        /// </value>
        public List<GuiElement> GuiElements
        {
            // This list is rebuilt on every read by flattening each group's elements in group
            // order. Changes to the returned list are not kept.
            get
            {
                List<GuiElement> result = new List<GuiElement>();
                GroupResults.ForEach(drawerResult => result.AddRange(drawerResult.GuiElements));
                return result;
            }
        }


        public void HideFlag()
        {
        }

        public void ShowFlag()
        {
        }

        /// <summary>
        /// Gets the data elements.
        /// </summary>
        /// <value>
        /// The data elements.
        /// </value>
        public List<GuiElement> DataElements
        {
            // This is the same flattening as GuiElements, but it collects each group's data
            // elements.
            get
            {
                List<GuiElement> result = new List<GuiElement>();
                GroupResults.ForEach(drawerResult => result.AddRange(drawerResult.DataElements));
                return result;
            }
        }


        /// <summary>
        /// Gets the group results.
        /// </summary>
        /// <value>
        /// The group results.
        /// </value>
        public List<GroupDrawerResult> GroupResults { get; internal set; }

        /// <summary>
        /// Gets the cache.
        /// </summary>
        /// <value>
        /// The cache.
        /// </value>
        public FlagCache Cache { get; internal set; }
    }
}
