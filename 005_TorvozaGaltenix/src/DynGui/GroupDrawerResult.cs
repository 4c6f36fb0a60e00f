using System.Collections.Generic;
using System.Windows;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.DynGui.GuiElements;

namespace Torvoza.Galtenix.DynGui
{
    /// <summary>
    /// Contains all results of the group drawing operation.
    /// </summary>
    public class GroupDrawerResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupDrawerResult"/> class.
        /// </summary>
        /// <param name="cache">The cache.</param>
        public GroupDrawerResult(GroupCache cache)
        {
            this.Cache = cache;
            // Starts empty so the element getters can be read before any element is added.
            this.ElementResults = new List<ElementDrawerResult>();
        }

        /// <summary>
        /// Gets the group container.
        /// </summary>
        /// <value>
        /// The group container.
        /// </value>
        public FrameworkElement GroupContainer { get; internal set; }



        /// <summary>
        /// Gets the gui elements.
        /// </summary>
        /// <value>
        /// The gui elements.
        /// </value>
        public List<GuiElement> GuiElements
        {
            // Recomputed on each read from all element results, so the returned list is a new list
            // every time.
            get
            {
                List<GuiElement> result = new List<GuiElement>();
                ElementResults.ForEach(drawerResult => result.AddRange(drawerResult.GuiElements));
                return result;
            }
        }


        /// <summary>
        /// Gets the data elements.
        /// </summary>
        /// <value>
        /// The data elements.
        /// </value>
        public List<GuiElement> DataElements
        {
            // Recomputed on each read, like GuiElements, but collecting data elements only.
            get
            {
                List<GuiElement> result = new List<GuiElement>();
                ElementResults.ForEach(drawerResult => result.AddRange(drawerResult.DataElements));
                return result;
            }
        }


        /// <summary>
        /// Gets the element results.
        /// </summary>
        /// <value>
        /// The element results.
        /// </value>
        public List<ElementDrawerResult> ElementResults { get; internal set; }

        /// <summary>
        /// Gets the cache.
        /// </summary>
        /// <value>
        /// The cache.
        /// </value>
        public GroupCache Cache { get; private set; }

        public void HideGroup()
        {
        }

        public void ShowGroup()
        {
        }
    }
}
