/*
 * Controls the solid rendering of one parametric object. It sends Show or Hide to that object and
 * reads its Hidden flag. The object is set once through the public constructor.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PSolidObjectRenderContext : ObjectRenderContext
    {
        #region Private Data

        EnterpriseParametricObject _parametricObject;

        #endregion

        #region Show/Hide

        public void Show()
        {
            _parametricObject.DispatchMessage("Show");
        }

        public void Hide()
        {
            _parametricObject.DispatchMessage("Hide");
        }

        #endregion

        #region Hidden

        public bool Hidden
        {
            get
            {
                BoolAttribute hiddenAttr = (BoolAttribute)_parametricObject.GetAttribute("Hidden");
                // An object that has no Hidden attribute is reported as shown, not hidden.
                if (hiddenAttr == null) return false;
                return hiddenAttr.GetValue();
            }
        }

        #endregion

        #region Construction

        private PSolidObjectRenderContext()
        { }

        public PSolidObjectRenderContext(EnterpriseParametricObject parametricObject)
            : this()
        {
            _parametricObject = parametricObject;
        }

        #endregion
    }
}
