/*
 * Drives the meshed rendering of one parametric object by sending it named messages. Show and Hide
 * either act on their own or derive the meshed state from a solid or wired context, depending on
 * the type of the context passed in. Sync behaves the same as Show with a source context. For any
 * other source type, including another meshed context, these calls send nothing. The hidden state
 * is read from a separate attribute and counts as visible when that attribute is absent.
 */
using System;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PMeshedObjectRenderContext : ObjectRenderContext
    {
        private EnterpriseParametricObject _parametricObject;

        public void Show()
        {
            _parametricObject.DispatchMessage("MeshedShow");
        }

        public void Show(ObjectRenderContext sourceContext)
        {
            // Only the concrete type of sourceContext picks the message. Null or any other type
            // falls through every branch, so nothing is sent.
            if (sourceContext is PSolidObjectRenderContext)
            {
                _parametricObject.DispatchMessage("MeshedShowBasedOnSolid");
            }
            else if (sourceContext is PWiredObjectRenderContext)
            {
                _parametricObject.DispatchMessage("MeshedShowBasedOnWired");
            }
        }

        public void Hide()
        {
            _parametricObject.DispatchMessage("MeshedHide");
        }

        public void Hide(ObjectRenderContext sourceContext)
        {
            if (sourceContext is PSolidObjectRenderContext)
            {
                _parametricObject.DispatchMessage("MeshedHideBasedOnSolid");
            }
            else if (sourceContext is PWiredObjectRenderContext)
            {
                _parametricObject.DispatchMessage("MeshedHideBasedOnWired");
            }
        }

        public void Sync(ObjectRenderContext sourceContext)
        {
            if (sourceContext is PSolidObjectRenderContext)
            {
                _parametricObject.DispatchMessage("MeshedShowBasedOnSolid");
            }
            else if (sourceContext is PWiredObjectRenderContext)
            {
                _parametricObject.DispatchMessage("MeshedShowBasedOnWired");
            }
        }

        public Boolean Hidden
        {
            get
            {
                // Meshed visibility is stored under its own attribute name, apart from the solid
                // context's Hidden attribute.
                BoolAttribute hiddenAtrribute = (BoolAttribute)_parametricObject.GetAttribute("HiddenMeshed");
                if (hiddenAtrribute == null)
                    return false;
                return hiddenAtrribute.GetValue();
            }
        }

        private PMeshedObjectRenderContext()
        {

        }

        /// <summary>
        /// The owning object must be supplied here; the parameterless constructor is private and
        /// leaves the field unset.
        /// </summary>
        public PMeshedObjectRenderContext(EnterpriseParametricObject parametricObject)
            : this()
        {
            _parametricObject = parametricObject;
        }
    }
}
