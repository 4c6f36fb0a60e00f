/*
 * Controls solid visibility for a whole model. Show and Hide send ShowAll or HideAll to the
 * model's root object. The two queries walk every parametric object of the model and split them by
 * their Hidden attribute. The model is fixed at construction.
 */
using System.Collections.Generic;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PSolidModelRenderContext : ModelRenderContext
    {
        #region Private Data

        Model _model;

        #endregion

        #region Visibility Toggling

        /// <summary>
        /// The root object is cast to EnterpriseParametricObject, so a root of any other type
        /// throws InvalidCastException.
        /// </summary>
        public void Show()
        {
            ((EnterpriseParametricObject)_model.GetRootObject()).DispatchMessage("ShowAll");
        }

        public void Hide()
        {
            ((EnterpriseParametricObject)_model.GetRootObject()).DispatchMessage("HideAll");
        }

        #endregion

        #region Visibility Queries

        /// <summary>
        /// Keeps each object whose Hidden value matches the request, and counts objects without a
        /// Hidden attribute as visible. For example, with A hidden, B shown and C lacking the
        /// attribute, asking for visible objects gives B and C, and asking for hidden ones gives A.
        /// </summary>
        private ParametricObject[] _InfiltrateObjects(bool visible)
        {
            List<ParametricObject> objs = new List<ParametricObject>();

            foreach (ParametricObject pObj in _model.GetObjectsByType<ParametricObject>())
            {
                BoolAttribute hiddenAttr = (BoolAttribute)pObj.GetAttribute("Hidden");
                if (hiddenAttr != null)
                {
                    if (visible && !hiddenAttr.GetValue()
                        ||
                        !visible && hiddenAttr.GetValue())
                    {
                        objs.Add(pObj);
                    }
                }
                else
                {
                    if (visible)
                        objs.Add(pObj);
                }
            }

            // The result follows the enumeration order of GetObjectsByType and is an empty array
            // when nothing matches.
            return objs.ToArray();
        }

        public ParametricObject[] GetVisibleObjects()
        {
            return _InfiltrateObjects(true);
        }

        public ParametricObject[] GetHiddenObjects()
        {
            return _InfiltrateObjects(false);
        }

        #endregion

        #region Construction

        private PSolidModelRenderContext()
        { }

        public PSolidModelRenderContext(Model model)
            :
            this()
        {
            _model = model;
        }

        #endregion
    }
}
