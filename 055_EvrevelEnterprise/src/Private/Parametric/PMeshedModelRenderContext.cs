/*
 * Shows, hides and lists a model's objects by meshed visibility. Show and Hide dispatch a message
 * to the root object, and the two getters filter every ParametricObject by its HiddenMeshed flag.
 */
using Evrevel.Enterprise.Math;
using Evrevel.Enterprise.Private.Parametric;
using System.Collections.Generic;

namespace Evrevel.Enterprise.Private.Parametric
{
	internal class PMeshedModelRenderContext : ModelRenderContext
	{
		private Model _model;

		public void Show()
		{
			(_model.GetRootObject() as EnterpriseParametricObject).DispatchMessage("ShowAllMeshed");
		}

		public void Hide()
		{
			(_model.GetRootObject() as EnterpriseParametricObject).DispatchMessage("HideAllMeshed");
		}

		/// <summary>
		/// visible=true keeps objects whose HiddenMeshed is false or absent, and visible=false
		/// keeps only those where it is true, so an object without the attribute counts as visible.
		/// </summary>
		private ParametricObject[] _InfiltrateObjects( bool visible )
		{
			List<ParametricObject> parametricObjects = new List<ParametricObject>();

			foreach( ParametricObject obj in _model.GetObjectsByType<ParametricObject>() )
			{
                BoolAttribute attribute = ((BoolAttribute)(((ParametricObject)obj).GetAttribute("HiddenMeshed")));
				if (attribute != null)
				{
					if ((visible && attribute.GetValue() == false) || (!visible && attribute.GetValue()))
					{
						parametricObjects.Add(obj);
					}
				}
				else
				{
					if (visible)
					{
						parametricObjects.Add(obj);
					}
				}
			}

			return parametricObjects.ToArray();
		}

		public ParametricObject[] GetVisibleObjects()
		{
			return _InfiltrateObjects( true );
		}

		public ParametricObject[] GetHiddenObjects()
		{
			return _InfiltrateObjects( false );
		}

		private PMeshedModelRenderContext() { }
		public PMeshedModelRenderContext(Model model) : this() { _model = model; }
	}
}
