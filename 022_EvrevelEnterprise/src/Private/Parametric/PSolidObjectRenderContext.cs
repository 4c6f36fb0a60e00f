/*
 * Drives the solid rendering of one parametric object by sending it named messages. Show and Hide
 * either act on their own or derive the solid state from a wired or meshed context, depending on
 * the type of the context passed in. Sync behaves the same as Show with a source context. A source
 * of any other type, including another solid context, leads to no message. Hidden reads the
 * object's plain Hidden attribute and reports false when it is absent.
 */
using System;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PSolidObjectRenderContext : ObjectRenderContext
    {
        private EnterpriseParametricObject _parametricObject;

        public void Show()
        {
            _parametricObject.DispatchMessage("SolidShow");
        }

        public void Show(ObjectRenderContext sourceContext)
        {
            // The message depends on the concrete source type; a null or unrelated context matches
            // neither branch and sends nothing.
            if (sourceContext is PWiredObjectRenderContext)
            {
                _parametricObject.DispatchMessage("SolidShowBasedOnWired");
            }
            else if (sourceContext is PMeshedObjectRenderContext)
            {
                _parametricObject.DispatchMessage("SolidShowBasedOnMeshed");
            }
        }

        public void Hide()
        {
            _parametricObject.DispatchMessage("SolidHide");
        }

        public void Hide(ObjectRenderContext sourceContext)
        {
            if (sourceContext is PWiredObjectRenderContext)
            {
                _parametricObject.DispatchMessage("SolidHideBasedOnWired");
            }
            else if (sourceContext is PMeshedObjectRenderContext)
            {
                _parametricObject.DispatchMessage("SolidHideBasedOnMeshed");
            }
        }

        public void Sync(ObjectRenderContext sourceContext)
        {
            if (sourceContext is PWiredObjectRenderContext)
            {
                _parametricObject.DispatchMessage("SolidShowBasedOnWired");
            }
            else if (sourceContext is PMeshedObjectRenderContext)
            {
                _parametricObject.DispatchMessage("SolidShowBasedOnMeshed");
            }
        }

        public Boolean Hidden
        {
            get
            {
                // The solid context uses the general Hidden attribute, not a mode-specific one
                // like the meshed context does.
                BoolAttribute hiddenAtrribute = (BoolAttribute)_parametricObject.GetAttribute("Hidden");
                if (hiddenAtrribute == null)
                    return false;
                return hiddenAtrribute.GetValue();
            }
        }

        private PSolidObjectRenderContext()
        {

        }

        /// <summary>
        /// Binds the context to its owning object; every message and attribute read goes through
        /// this reference.
        /// </summary>
        public PSolidObjectRenderContext(EnterpriseParametricObject parametricObject)
            : this()
        {
            _parametricObject = parametricObject;
        }
    }
}
