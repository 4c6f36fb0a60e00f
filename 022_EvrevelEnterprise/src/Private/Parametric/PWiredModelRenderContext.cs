/*
 * Controls and queries the wireframe rendering of a model's parametric objects. Show and Hide send
 * "ShowAllWired" or "HideAllWired" to the model's root object. GetVisibleObjects and
 * GetHiddenObjects scan every ParametricObject in the model and split them on its "HiddenWired"
 * bool attribute.
 */
using System.Collections.Generic;
using Evrevel.Enterprise;

namespace Evrevel.Enterprise.Private.Parametric
{
	internal class PWiredModelRenderContext : ModelRenderContext
	{
		Model _model;

		public void Show()
		{
            ((EnterpriseParametricObject)_model.GetRootObject()).DispatchMessage("ShowAllWired");
		}

		public void Hide()
		{
            ((EnterpriseParametricObject)_model.GetRootObject()).DispatchMessage("HideAllWired");
		}

         private ParametricObject[] _InfiltrateObjects(bool visible)
        {
            List<ParametricObject> items = new List<ParametricObject>();
            foreach (ParametricObject obj in _model.GetObjectsByType<ParametricObject>())
            {
                // Reads "HiddenWired" rather than "Hidden", so the wired visibility is tracked
                // apart from the solid one.
                BoolAttribute hiddenAttribute = (BoolAttribute)obj.GetAttribute("HiddenWired");
                if (hiddenAttribute != null)
                {
                    if ((visible && !hiddenAttribute.GetValue()) || (!visible && hiddenAttribute.GetValue()))
                    {
                        items.Add(obj);
                    }
                }
                else
                {
                    // An object lacking "HiddenWired" counts as shown, so it appears in
                    // GetVisibleObjects and never in GetHiddenObjects.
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

        private PWiredModelRenderContext()
            : base()
        {
        }

        public PWiredModelRenderContext(Model model)
            : this()
        {
            _model = model;
        }
    }
}
