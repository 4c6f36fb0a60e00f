/*
 * Abstract base for the diagram's node-and-link drawing behaviours: it hands the WPF control to
 * LinkNodesBehavior and keeps the project, the model diagram and that control for subclasses' node
 * and link factories.
 */
using MindFusion.Diagramming.Wpf.Behaviors;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    public abstract class BaseBehaviour : LinkNodesBehavior
    {
        protected BaseBehaviour(Project p, Diagram model_diagram, MindFusion.Diagramming.Wpf.Diagram control) : base(control)
        {
            this._project = p;
            this._model_diagram = model_diagram;
            this._diagram_control = control;
        }
        protected Project _project;
        protected Diagram _model_diagram;
        protected MindFusion.Diagramming.Wpf.Diagram _diagram_control;
    }
}
