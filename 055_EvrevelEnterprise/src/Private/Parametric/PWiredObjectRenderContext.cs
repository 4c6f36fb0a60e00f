/*
 * Controls the wireframe rendering of one parametric object by sending ShowWired or HideWired and
 * reading its HiddenWired flag. The object is fixed at construction.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PWiredObjectRenderContext : ObjectRenderContext
    {
        #region Private Data

        EnterpriseParametricObject _parametricObject;

        #endregion

        #region Show/Hide

        public void Show()
        {
            _parametricObject.DispatchMessage("ShowWired");
        }

        public void Hide()
        {
            _parametricObject.DispatchMessage("HideWired");
        }

        #endregion

        #region Hidden

        public bool Hidden
        {
            get
            {
                BoolAttribute hiddenAttr = (BoolAttribute)_parametricObject.GetAttribute("HiddenWired");
                // A missing HiddenWired attribute is reported as not hidden, the same default the
                // solid and meshed contexts use.
                if (hiddenAttr == null) return false;
                return hiddenAttr.GetValue();
            }
        }

        #endregion

        #region Construction

        private PWiredObjectRenderContext()
        { }

        public PWiredObjectRenderContext(EnterpriseParametricObject parametricObject)
            : this()
        {
            _parametricObject = parametricObject;
        }

        #endregion
    }
}
