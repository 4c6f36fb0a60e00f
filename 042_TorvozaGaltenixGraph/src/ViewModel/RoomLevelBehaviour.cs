/*
 * Drawing behaviour that creates room-level nodes, joined by requirement links. Each drawn node
 * gets a fresh room level tied to the project.
 */
using MindFusion.Diagramming.Wpf;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using Diagram = Torvoza.Galtenix.Graph.Model.Diagram;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    public class RoomLevelBehaviour : BaseBehaviour
    {
        public RoomLevelBehaviour(Project p, Diagram model_diagram, MindFusion.Diagramming.Wpf.Diagram control) : base(p, model_diagram, control) { }

        protected override DiagramLink CreateLink()
        {
            return new RequirementLink(base.Diagram);
        }

        protected override DiagramNode CreateNode()
        {
            // Each new node starts with a blank room level, using zero numbers and empty strings,
            // which is filled in later.
            RoomLevel roomLevel = new RoomLevel(0, "", _project, "", 0);
            return new RoomLevelNode(_model_diagram, roomLevel);
        }
    }
}
