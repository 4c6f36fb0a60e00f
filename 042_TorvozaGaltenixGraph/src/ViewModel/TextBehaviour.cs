/*
 * Drawing behaviour that creates free text nodes, joined by requirement links built on the
 * control's diagram.
 */
using MindFusion.Diagramming.Wpf;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using Diagram = Torvoza.Galtenix.Graph.Model.Diagram;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    public class TextBehaviour :  BaseBehaviour
    {
        public TextBehaviour(Project p, Diagram model_diagram, MindFusion.Diagramming.Wpf.Diagram control) : base(p, model_diagram, control) {}

        protected override DiagramLink CreateLink()
        {
            return new RequirementLink(base.Diagram);
        }

        protected override DiagramNode CreateNode()
        {
            // Unlike the room behaviours, text nodes are not given the model diagram.
            return new TextNode();
        }
    }
}
