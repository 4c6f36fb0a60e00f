/*
 * Maps show, hide and sync requests for one parametric object onto named wired messages that the
 * object handles, and reads its HiddenWired attribute. The overloads that take a source context
 * choose a solid-based or meshed-based message from the runtime type of that context. They do
 * nothing for any other type, including null.
 */
using Evrevel.Enterprise;

namespace Evrevel.Enterprise.Private.Parametric
{
	class PWiredObjectRenderContext : ObjectRenderContext
	{
		private EnterpriseParametricObject _parametricObject;

		private PWiredObjectRenderContext()
		{
		}

		public PWiredObjectRenderContext(EnterpriseParametricObject parametricObject) : this()
		{
			_parametricObject = parametricObject;
		}

		public void Show()
		{
			_parametricObject.DispatchMessage("WiredShow");
		}

		public void Show(ObjectRenderContext sourceContext)
		{
			if (sourceContext is PSolidObjectRenderContext)
			{
				_parametricObject.DispatchMessage("WiredShowBasedOnSolid");
			}
			else if (sourceContext is PMeshedObjectRenderContext)
			{
				_parametricObject.DispatchMessage("WiredShowBasedOnMeshed");
			}
		}

		public void Hide()
		{
			_parametricObject.DispatchMessage("WiredHide");
		}

		public void Hide(ObjectRenderContext sourceContext)
		{
			if (sourceContext is PSolidObjectRenderContext)
			{
				_parametricObject.DispatchMessage("WiredHideBasedOnSolid");
			}
			else if (sourceContext is PMeshedObjectRenderContext)
			{
				_parametricObject.DispatchMessage("WiredHideBasedOnMeshed");
			}
		}

		/// <summary>
		/// Sends the same messages as Show(sourceContext), so syncing always shows the wired view.
		/// </summary>
		public void Sync(ObjectRenderContext sourceContext)
		{
			if (sourceContext is PSolidObjectRenderContext)
			{
				_parametricObject.DispatchMessage("WiredShowBasedOnSolid");
			}
			else if (sourceContext is PMeshedObjectRenderContext)
			{
				_parametricObject.DispatchMessage("WiredShowBasedOnMeshed");
			}
		}

		/// <summary>
		/// False when the attribute is missing.
		/// </summary>
		public bool Hidden
		{
			get
			{
				BoolAttribute hiddenAttrib = (BoolAttribute)_parametricObject.GetAttribute("HiddenWired");
				if (hiddenAttrib == null)
				{
					return false;
				}

				return hiddenAttrib.GetValue();
			}
		}
	}
}
