/*
 * Controls and queries the solid rendering of a model's parametric objects. Show and Hide send
 * "ShowAll" or "HideAll" to the model's root object. The two query methods scan every
 * ParametricObject in the model and split them on its "Hidden" bool attribute.
 */
using System.Collections.Generic;
using Evrevel.Enterprise;

namespace Evrevel.Enterprise.Private.Parametric
{
	internal class PSolidModelRenderContext : ModelRenderContext
	{
		/// <summary>
		/// Set only by the public constructor, and every method reaches the objects through it.
		/// </summary>
		Model _model;

		public void Show()
		{
            ((EnterpriseParametricObject)_model.GetRootObject()).DispatchMessage("ShowAll");

		}

		public void Hide()
		{
            ((EnterpriseParametricObject)_model.GetRootObject()).DispatchMessage("HideAll");
		}

        private ParametricObject[] _InfiltrateObjects(bool visible)
        {
            List<ParametricObject> items = new List<ParametricObject>();
            foreach (ParametricObject obj in _model.GetObjectsByType<ParametricObject>())
            {
                BoolAttribute hiddenAttribute = (BoolAttribute)obj.GetAttribute("Hidden");
                if (hiddenAttribute != null)
                {
                    if ((visible && !hiddenAttribute.GetValue()) || (!visible && hiddenAttribute.GetValue()))
                    {
                        items.Add(obj);
                    }
                }
                else
                {
                    // An object without a "Hidden" attribute counts as shown: it is added when
                    // visible is true and skipped when visible is false. So each object lands in
                    // exactly one of the two lists.
                    if (visible)
                        items.Add(obj);
                }
            }
            return items.ToArray();
        }

        public ParametricObject[] GetVisibleObjects()
        {
            return _InfiltrateObjects(true);
        }

        public ParametricObject[] GetHiddenObjects()
        {
            return _InfiltrateObjects(false);
        }

		private PSolidModelRenderContext()
			: base()
		{
		}

		public PSolidModelRenderContext(Model model)
			: this()
		{
			_model = model;
		}
	}
}
