/*
 * Wraps a native tool handle. Name, Text and ToolTipText copy an ANSI string returned by the
 * native side and then release it with Marshal.FreeCoTaskMem, so that buffer must come from the
 * COM task allocator. Selection is exchanged as object ids, with -1 meaning none. Accept and
 * Cancel are bridged to native callbacks: adding a handler installs a delegate held in a field,
 * and removing the last handler clears it. Cancel also clears itself after it fires.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PTool : BaseObject, Tool
    {
        private class NativeWrapper
        {
            public static string Name(IntPtr tool)
            {
                IntPtr nativeName = Native.Enterprise_Tool_GetName(tool);
                // The string is copied before the buffer is freed, because the pointer is invalid
                // afterwards. A zero pointer yields null.
                string name = Marshal.PtrToStringAnsi(nativeName);

                Marshal.FreeCoTaskMem(nativeName);

                return name;
            }

            public static string Text(IntPtr tool)
            {
                IntPtr nativeText = Native.Enterprise_Tool_GetText(tool);
                string text = Marshal.PtrToStringAnsi(nativeText);

                Marshal.FreeCoTaskMem(nativeText);

                return text;
            }

            public static string ToolTipText(IntPtr tool)
            {
                IntPtr nativeToolTipText = Native.Enterprise_Tool_GetToolTipText(tool);
                string toolTipText = Marshal.PtrToStringAnsi(nativeToolTipText);

                Marshal.FreeCoTaskMem(nativeToolTipText);

                return toolTipText;
            }

            public static void Activate(IntPtr tool)
            {
                Native.Enterprise_Tool_Activate(tool);
            }

            public static int IconIndex(IntPtr tool)
            {
                return Native.Enterprise_Tool_GetIconIndex(tool);
            }
        }

        #region Data

        /// <summary>
        /// The native handle used by every call and also by Equals to decide identity.
        /// </summary>
        IntPtr _tool;

        #endregion

        #region Construction

        public PTool(IntPtr tool, EnterpriseInstance enterpriseInstance)
            : base(enterpriseInstance, -1)
        {
            _tool = tool;
        }

        #endregion

        #region Object Overrides

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Two PTool wrappers are equal when they wrap the same native handle; any other object
            // falls back to base equality.
            if (obj is PTool) return _tool == ((PTool)obj)._tool;
            return base.Equals(obj);
        }

        #endregion

        #region Tool methods

        #region Name

        public string Name
        {
            get { return NativeWrapper.Name(_tool); }
        }

        #endregion

        #region ToolTipText

        public string ToolTipText
        {
            get
            {
                return NativeWrapper.ToolTipText(_tool);
            }
        }

        #endregion

        #region Text

        public string Text
        {
            get
            {
                return NativeWrapper.Text(_tool);
            }
        }

        #endregion

        #region Icon

        public int ImageIndex
        {
            get
            {
                return NativeWrapper.IconIndex(_tool);
            }
        }

        #endregion

        #region Activate

        public void Activate()
        {
            NativeWrapper.Activate(_tool);
        }

        #endregion

        #region SelectedObject

        public ParametricObject SelectedObject
        {
            get
            {
                // -1 from the native side means nothing is selected. Otherwise the factory builds
                // a wrapper for the id on every read.
                int objId = Native.Enterprise_Tool_SelectedObject(_tool);
                if (objId == -1) return null;

                return EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, objId);
            }
            set
            {
                // Only BaseObject instances carry an Id, so null or any other implementation is
                // ignored without error.
                BaseObject baseObject = value as BaseObject;
                if (baseObject != null)
                    Native.Enterprise_Tool_SetSelectedObject(_tool, baseObject.Id);
            }
        }

        #endregion

        #region Accept

        /// <summary>
        /// Every add re-registers the native callback, and it is cleared only when the last handler
        /// is removed.
        /// </summary>
        private event MethodInvoker _acceptEvent;
        public event MethodInvoker Accept
        {
            add
            {
                // Registration runs before the handler joins, so the native side already points at
                // AcceptCallback when the first handler arrives.
                _SetAcceptCallback(true);
                _acceptEvent += value;
            }

            remove
            {
                _acceptEvent -= value;
                if (_acceptEvent == null)
                {
                    _SetAcceptCallback(false);
                }
            }
        }

        private void _SetAcceptCallback(bool setNewMethodCallback)
        {
            if (setNewMethodCallback)
            {
                // The delegate is kept in a field so the garbage collector does not reclaim it
                // while native code still holds its function pointer. A local variable could be
                // collected once the registration call returns.
                _acceptCallback = new MethodInvoker(AcceptCallback);
                Native.Enterprise_SetOnAcceptCallback(_tool, _acceptCallback);
            }
            else
            {
                _acceptCallback = null;
                Native.Enterprise_SetOnAcceptCallback(_tool, null);
            }
        }

        private MethodInvoker _acceptCallback;
        /// <summary>
        /// Invoked by native code through the registered delegate. It raises Accept only when at
        /// least one handler is attached.
        /// </summary>
        public void AcceptCallback()
        {
            if (_acceptEvent != null)
                _acceptEvent();
        }

        #endregion

        #region Cancel

        /// <summary>
        /// Same registration rules as Accept: removing the last handler clears the native callback.
        /// </summary>
        private event MethodInvoker _cancelEvent;
        public event MethodInvoker Cancel
        {
            add
            {
                _SetCancelCallback(true);
                _cancelEvent += value;
            }

            remove
            {
                _cancelEvent -= value;
                if (_cancelEvent == null)
                {
                    _SetCancelCallback(false);
                }
            }
        }

        private void _SetCancelCallback(bool setNewMethodCallback)
        {
            if (setNewMethodCallback)
            {
                // Each add replaces the stored delegate, and the previous instance stops being
                // referenced here.
                _cancelCallback = new MethodInvoker(CancelCallback);
                Native.Enterprise_SetOnCancelCallback(_tool, _cancelCallback);
            }
            else
            {
                _cancelCallback = null;
                Native.Enterprise_SetOnCancelCallback(_tool, null);
            }
        }

        private MethodInvoker _cancelCallback;
        public void CancelCallback()
        {
            if (_cancelEvent != null)
                _cancelEvent();

            // Enterprise does a callback even if cancel is called from attaching
            // a different tool. We need to clear the callback otherwise we'll
            // throw an exception when the transition is called.
            Native.Enterprise_SetOnCancelCallback(_tool, null);
            // Dropping every handler means each subscriber hears at most one cancel. To hear later
            // cancels it must add its handler again, which registers the callback anew.
            _cancelEvent = null;
        }

        #endregion
        
        #endregion
    }
}
