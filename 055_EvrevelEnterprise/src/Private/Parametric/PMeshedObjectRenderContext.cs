/*
 * Controls the meshed rendering of one parametric object. It sends ShowMeshed or HideMeshed to
 * that object and reads its HiddenMeshed flag. The object is supplied once at construction and
 * never replaced.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PMeshedObjectRenderContext : ObjectRenderContext
    {
        #region Private Data

        EnterpriseParametricObject _parametricObject;

        #endregion

        #region Show/Hide

        public void Show()
        {
            _parametricObject.DispatchMessage("ShowMeshed");
        }

        public void Hide()
        {
            _parametricObject.DispatchMessage("HideMeshed");
        }

        #endregion

        #region Hidden

        public bool Hidden
        {
            get
            {
                BoolAttribute hiddenMeshedAttr = (BoolAttribute)_parametricObject.GetAttribute("HiddenMeshed");
                // An object without a HiddenMeshed attribute is reported as shown.
                if (hiddenMeshedAttr == null) return false;
                return hiddenMeshedAttr.GetValue();
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Being private, this constructor forces callers to supply an object through the public
        /// one. A null object is not rejected there and fails on first use.
        /// </summary>
        private PMeshedObjectRenderContext()
        { }

        public PMeshedObjectRenderContext(EnterpriseParametricObject parametricObject)
            : this()
        {
            _parametricObject = parametricObject;
        }

        #endregion
    }
}
