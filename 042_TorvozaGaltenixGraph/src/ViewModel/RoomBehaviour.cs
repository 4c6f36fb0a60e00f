/*
 * Drawing behaviour that creates room nodes on the model diagram, joined by requirement links
 * built on the control's diagram.
 */
using MindFusion.Diagramming.Wpf;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using Diagram = Torvoza.Galtenix.Graph.Model.Diagram;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    public class RoomBehaviour : BaseBehaviour
    {
        public RoomBehaviour(Project p, Diagram model_diagram, MindFusion.Diagramming.Wpf.Diagram control) : base(p, model_diagram, control) { }

        protected override DiagramLink CreateLink()
        {
            return new RequirementLink(base.Diagram);
        }

        protected override DiagramNode CreateNode()
        {
            // Nodes bind to the model diagram, while links use the inherited diagram.
            return new RoomNode(_model_diagram);
        }
    }
}
