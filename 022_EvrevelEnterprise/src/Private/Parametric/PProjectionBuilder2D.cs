/*
 * Forwards 2D projection commands as messages. Commands for a single subject go to that subject.
 * Commands that affect the whole layer or mode go to the first project of the model and do nothing
 * when the model has no projects. Switching to top or custom mode also activates the model's 2D
 * navigation tool after sending the message.
 */
using System;
using System.Drawing;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PProjectionBuilder2D : ProjectionBuilder2D
    {
        Model _model;

        public PProjectionBuilder2D(Model model)
        {
            _model = model;
        }

        public void AddSubject(ParametricObject subject)
        {
            subject.DispatchMessage("Projection2DAddSubjectCall");
        }

        public void ClearSubjects()
        {
            // Layer-wide commands act only on the first project, so a model with no projects makes
            // this call a no-op.
            if (_model.GetProjects().Length == 0)
                return;

            _model.GetProjects()[0].DispatchMessage("Projection2DClearSubjectsCall");
        }

        public void TopModeCall()
        {
            if (_model.GetProjects().Length == 0)
                return;

            _model.GetProjects()[0].DispatchMessage("D2GTopModeCall");
            // The navigation tool is activated only after the mode message has been sent to the
            // project.
            _model.NavigationMode().D2GNavigationTool().Activate();
        }

        public void CustomModeCall()
        {
            if (_model.GetProjects().Length == 0)
                return;

            _model.GetProjects()[0].DispatchMessage("D2GCustomModeCall");
            _model.NavigationMode().D2GNavigationTool().Activate();
        }

        public void SetText(ParametricObject subject, String text)
        {
            subject.DispatchMessage("Projection2DSetText", text);
        }

        public void SetLayerFillColor(Color color)
        {
            if (_model.GetProjects().Length == 0)
                return;

            // The colour is sent as its signed ARGB integer in decimal, the same way as the
            // per-subject fill colour.
            _model.GetProjects()[0].DispatchMessage("Projection2DSetLayerFillColor", color.ToArgb().ToString());
        }

        public void SetFillColor(ParametricObject subject, Color color)
        {
            subject.DispatchMessage("Projection2DSetFillColor", color.ToArgb().ToString());
        }
    }
}
