/*
 * Tracks which object the graph editor is working on and derives a context kind from that object's
 * runtime type. The context kind then decides how the caption, the display name, new diagrams and
 * diagram counts are handled. Setting CurrentObject is the only way ContextType changes, so
 * callers assign the object before using the other members, which cast it according to that kind.
 */
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
namespace Torvoza.Galtenix.Graph.Model
{
    using Language = Languages.Language;
    public class EditorContext
    {
        public enum ContextTypes
        {
            Function,
            Project,
            Room
        }

        /// <summary>
        /// Holds a Project, RoomLevel or Room; the members below cast it to the type that matches
        /// ContextType.
        /// </summary>
        private object _currentObject;

        public EditorContext()
        {
            // Starts in Project context even though no object has been assigned yet.
            ContextType = ContextTypes.Project;
        }

        public string Caption
        {
            get
            {
                switch(ContextType)
                {
                    case ContextTypes.Function:
                        // In Function context the caption uses the level's Label, while
                        // GetCurrentObjectName uses its Name.
                        return ((RoomLevel)_currentObject).Label;
                    case ContextTypes.Project:
                        return ((Project)_currentObject).Name;
                    default:
                        return "";
                }
            }
        }

        public ContextTypes ContextType { get; private set; }

        public object CurrentObject
        {
            get
            {
                return _currentObject;
            }
            set
            {
                _currentObject = value;

                // Types are tested in this order and the first match wins; a value of any other
                // type, including null, leaves ContextType as it was.
                if (_currentObject is Project)
                    ContextType = ContextTypes.Project;
                else if (_currentObject is RoomLevel)
                    ContextType = ContextTypes.Function;
                else if (_currentObject is Room)
                    ContextType = ContextTypes.Room;
            }
        }

        public Diagram CreateDiagram(Project project)
        {
            var diagram = new Diagram(project);
            if (ContextType == ContextTypes.Function)
            {
                var function = (RoomLevel)_currentObject;
                diagram.LevelID = function.ID;
            }
            // Example: for a project named P the name is the localized new-diagram text, a space
            // and P; with no current object it ends in a bare space.
            diagram.Name = Language.GetLang("LANG_NEW_DIAGRAM") + " " + GetCurrentObjectName();
            diagram.Description = Language.GetLang("LANG_DESCRIPTION");
            return diagram;
        }

        public string GetCurrentObjectName()
        {
            if (CurrentObject  == null)
                return "";

            switch (ContextType)
            {
                case ContextTypes.Function:
                    return ((RoomLevel)_currentObject).Name;
                case ContextTypes.Project:
                    return ((Project)_currentObject).Name;
                default:
                    return "";
            }
        }

        public void ChangeDiagramCountForCurrentObject(int amount)
        {
            // amount may be negative to count a removal; in Room context nothing is counted.
            switch(ContextType)
            {
                case ContextTypes.Function:
                    ((RoomLevel)_currentObject).DiagramCount += amount;
                    break;
                case ContextTypes.Project:
                    ((Project)_currentObject).DiagramCount += amount;
                    break;
            }
        }
    }
}
