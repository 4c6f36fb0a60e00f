/*
 * Controls wireframe visibility for a whole model. Show and Hide send ShowAllWired or HideAllWired
 * to the root object. The queries sort every parametric object of the model by its HiddenWired
 * attribute. This mirrors the solid model context and differs only in the message and attribute
 * names.
 */
using System.Collections.Generic;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PWiredModelRenderContext : ModelRenderContext
    {
        #region Private Data

        Model _model;

        #endregion

        #region Visibility Toggling

        public void Show()
        {
            ((EnterpriseParametricObject)_model.GetRootObject()).DispatchMessage("ShowAllWired");
        }

        /// <summary>
        /// The root object must be an EnterpriseParametricObject, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public void Hide()
        {
            ((EnterpriseParametricObject)_model.GetRootObject()).DispatchMessage("HideAllWired");
        }

        #endregion

        #region Visibility Queries

        /// <summary>
        /// Compares each object's HiddenWired value with the request, and counts objects lacking
        /// that attribute as visible. For example, with X wired-hidden and Y lacking the attribute,
        /// the visible query returns Y and the hidden query returns X.
        /// </summary>
        private ParametricObject[] _InfiltrateObjects(bool visible)
        {
            List<ParametricObject> objs = new List<ParametricObject>();

            foreach (ParametricObject pObj in _model.GetObjectsByType<ParametricObject>())
            {
                BoolAttribute hiddenAttr = (BoolAttribute)pObj.GetAttribute("HiddenWired");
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

            // Keeps the enumeration order of GetObjectsByType and returns an empty array when no
            // object matches.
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

        private PWiredModelRenderContext()
        { }

        public PWiredModelRenderContext(Model model)
            :
            this()
        {
            _model = model;
        }

        #endregion
    }
}
