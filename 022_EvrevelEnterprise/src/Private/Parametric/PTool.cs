/*
 * Wraps a native tool handle behind the Tool and SelectObjectTool interfaces. PTool reads name,
 * text, tooltip and icon index through native calls, activates the tool, gets and sets its
 * selected object by id, and relays native accept and cancel callbacks to .NET events.
 * PSelectObjectTool adds select events, fed by handlers that its constructor registers on the
 * enterprise instance. It also reads and writes multiselect, key and highlight settings as
 * attributes of a named model object. Native string results are copied into managed strings and
 * then freed with the COM task allocator, so the native side must hand over each returned buffer.
 */
using System;
using Evrevel.Enterprise;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Private.Parametric
{
	class PTool : BaseObject, Tool
	{
        /// <summary>
        /// Native handle identifying the tool; it is passed to every native call and decides
        /// equality.
        /// </summary>
        private nint _tool;
        private Model _model;

        /// <summary>
        /// The base object gets id -1; the tool itself is addressed through _tool.
        /// </summary>
        public PTool(nint tool, EnterpriseInstance enterpriseInstance, Model model)
            : base(enterpriseInstance, -1)
        {
			_tool = tool;
            _model = model;
        }

		#region Object Hash/Equality

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Two PTool wrappers are equal when they hold the same handle, even if they were created
		/// separately; any other object falls back to the base comparison.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is PTool)
			{
				return _tool == ((PTool)obj)._tool;
			}
			else
			{
				return base.Equals(obj);
			}
		}

		#endregion

		public Model GetModel()
		{
			return _model;
		}

		#region Properties

		public string Name
		{
			get
			{
				return NativeWrapper.Name(_tool);
			}
		}

		public string ToolTipText
		{
			get
			{
				return NativeWrapper.ToolTipText(_tool);
			}
		}

		public string Text
		{
			get
			{
				return NativeWrapper.Text(_tool);
			}
		}

		public int ImageIndex
		{
			get
			{
				return NativeWrapper.IconIndex(_tool);
			}
		}

		public void Activate()
		{
			NativeWrapper.Activate(_tool);
		}

		#endregion

		public ParametricObject SelectedObject
		{
			get
			{
				// The native side returns -1 when nothing is selected, which maps to null; any
				// other id is wrapped through the factory.
				int objectId = Native.Enterprise_Tool_SelectedObject(_tool);
				if (objectId == -1)
				{
					return null;
				}
				else
				{
					return EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, objectId);
				}
			}
			set
			{
				// Assigning null, or a value that is not a BaseObject, changes nothing.
				if (value is BaseObject)
				{
					Native.Enterprise_Tool_SetSelectedObject(_tool, ((BaseObject)value).Id);
				}
			}
		}
		
		#region Events

		private event System.Windows.Forms.MethodInvoker _acceptEvent = null;
		/// <summary>
		/// Holds the delegate while it is registered, so a reference to it exists for as long as
		/// the native side can call it.
		/// </summary>
		private System.Windows.Forms.MethodInvoker _acceptCallback = null;

		/// <summary>
		/// Every add re-registers the native callback, and the native callback is cleared only
		/// when the last handler is removed.
		/// </summary>
		public event System.Windows.Forms.MethodInvoker Accept
		{
			add
			{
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

		/// <summary>
		/// true registers AcceptCallback with the native tool and false unregisters it by passing
		/// null; both pass IntPtr.Zero as the user data.
		/// </summary>
		private void _SetAcceptCallback(bool setNewMethodCallback)
		{
			if (setNewMethodCallback)
			{
				_acceptCallback = AcceptCallback;
				Native.Enterprise_Tool_SetAcceptCallback(_tool, _acceptCallback, IntPtr.Zero);
			}
			else
			{
				_acceptCallback = null;
				Native.Enterprise_Tool_SetAcceptCallback(_tool, null, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Entry point for the native accept callback; raises Accept only when handlers exist.
		/// </summary>
		public void AcceptCallback()
		{
			if (_acceptEvent != null)
			{
				_acceptEvent();
			}
		}

		private event System.Windows.Forms.MethodInvoker _cancelEvent = null;
		private System.Windows.Forms.MethodInvoker _cancelCallback = null;

		/// <summary>
		/// Works like Accept, except that CancelCallback also drops every handler after running
		/// them.
		/// </summary>
		public event System.Windows.Forms.MethodInvoker Cancel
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
				_cancelCallback = CancelCallback;
				Native.Enterprise_Tool_SetCancelCallback(_tool, _cancelCallback, IntPtr.Zero);
			}
			else
			{
				_cancelCallback = null;
				Native.Enterprise_Tool_SetCancelCallback(_tool, null, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Raises Cancel, then unregisters the native callback and clears every handler.
		/// Subscribers therefore get at most one cancel and must subscribe again, which
		/// re-registers the callback, to receive the next one.
		/// </summary>
		public void CancelCallback()
		{
			if (_cancelEvent != null)
			{
				_cancelEvent();
			}

			// Cancel is the last callback on the Tool.

			Native.Enterprise_Tool_SetCancelCallback(_tool, null, IntPtr.Zero);
			_cancelEvent = null;
		}

		#endregion

		/// <summary>
		/// Converts native results into managed values. Each string getter copies the ANSI text and
		/// then frees the native buffer, so the pointer is not used after the copy.
		/// </summary>
		class NativeWrapper
		{
			public static string Name(nint tool)
			{
				nint ptr = Native.Enterprise_Tool_GetName(tool);
				// A null pointer from the native side yields a null string.
				string ret = Marshal.PtrToStringAnsi(ptr);
				Marshal.FreeCoTaskMem(ptr);
				return ret;
			}

			public static string Text(nint tool)
			{
				nint ptr = Native.Enterprise_Tool_GetText(tool);
				string ret = Marshal.PtrToStringAnsi(ptr);
				Marshal.FreeCoTaskMem(ptr);
				return ret;
			}

			public static string ToolTipText(nint tool)
			{
				nint ptr = Native.Enterprise_Tool_GetToolTipText(tool);
				string ret = Marshal.PtrToStringAnsi(ptr);
				Marshal.FreeCoTaskMem(ptr);
				return ret;
			}

			public static void Activate(nint tool)
			{
				Native.Enterprise_Tool_Activate(tool);
			}

			public static int IconIndex(nint tool)
			{
				return Native.Enterprise_Tool_GetIconIndex(tool);
			}
		}
    }

	class PSelectObjectTool : PTool, SelectObjectTool
	{
		/// <summary>
		/// Creates the two select delegates and keeps them in fields before registering them, so
		/// they stay referenced while the enterprise instance holds them. Registration goes to the
		/// instance, not to this tool's handle.
		/// </summary>
		public PSelectObjectTool(nint tool, EnterpriseInstance enterpriseInstance, Model model)
            : base(tool, enterpriseInstance, model)
		{
			_beforeSelectHandler = new BeforeSelectCallback(BeforeSelectHandler);
			_afterSelectHandler = new AfterSelectCallback(AfterSelectHandler);

			Native.Enterprise_SetBeforeSelectHandler(this.enterpriseInstance.VerifiedPtr, _beforeSelectHandler, IntPtr.Zero);
			Native.Enterprise_SetAfterSelectHandler(this.enterpriseInstance.VerifiedPtr, _afterSelectHandler, IntPtr.Zero);
		}

		#region Events

		private event ModelCancelEventHandler _beforeSelect = null;
		private event ModelEventHandler _afterSelect = null;

		private BeforeSelectCallback _beforeSelectHandler = null;
		private AfterSelectCallback _afterSelectHandler = null;

		public event ModelCancelEventHandler BeforeSelect
		{
			add
			{
				_beforeSelect += value;
			}
			remove
			{
				_beforeSelect -= value;
			}
		}

		/// <summary>
		/// Every handler gets the same args object, which starts with Cancel false. Any handler can
		/// veto, and a later one can undo an earlier veto. The result is 1 when Cancel ends true
		/// and 0 otherwise, including when there are no handlers.
		/// </summary>
		private int BeforeSelectHandler(int objectId, nint data)
		{
			ParametricObject parametricObject = EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, objectId);
			ModelCancelEventArgs args = new ModelCancelEventArgs(parametricObject, false, ModelAction.Unknown);
			if (_beforeSelect != null)
			{
				_beforeSelect(this, args);
			}

			if (args.Cancel)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}

		public event ModelEventHandler AfterSelect
		{
			add
			{
				_afterSelect += value;
			}
			remove
			{
				_afterSelect -= value;
			}
		}

		/// <summary>
		/// Wraps the selected id and raises AfterSelect with ModelAction.Unknown, as
		/// BeforeSelectHandler does.
		/// </summary>
		private void AfterSelectHandler(int objectId, nint data)
		{
			ParametricObject parametricObject = EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, objectId);
			ModelEventArgs args = new ModelEventArgs(parametricObject, ModelAction.Unknown);
			if (_afterSelect != null)
			{
				_afterSelect(this, args);
			}
		}

		#endregion
		
		/// <summary>
		/// Stored as the EnableMultiselect attribute on the model object named
		/// OCTAG:SelectToolRoot. A missing object or attribute reads as false and makes the setter
		/// do nothing; the cast throws if the attribute exists with another type.
		/// </summary>
		public bool MultiSelectEnable
		{
			get
			{
				ParametricObject rootObject = GetModel().GetNamedObject("OCTAG:SelectToolRoot");
				if (rootObject == null)
				{
					return false;
				}
				
				BoolAttribute multiSelectEnabled = ((BoolAttribute)rootObject.GetAttribute("EnableMultiselect"));
				if (multiSelectEnabled == null)
				{
					return false;
				}
				
				return multiSelectEnabled.GetValue();
			}
			set
			{
				ParametricObject rootObject = GetModel().GetNamedObject("OCTAG:SelectToolRoot");
				if (rootObject == null)
				{
					return;
				}
				
				BoolAttribute multiSelectEnabled = ((BoolAttribute)rootObject.GetAttribute("EnableMultiselect"));
				if (multiSelectEnabled != null)
				{
					multiSelectEnabled.SetValue(value);
				}
			}
		}

		/// <summary>
		/// Stored as an integer: 1 for Shift, 2 for Control, and anything else reads as Keys.None.
		/// The getter returns the key-code form, so setting Keys.Control reads back as
		/// Keys.ControlKey.
		/// </summary>
		public System.Windows.Forms.Keys MultiselectKey
		{
			get
			{
				ParametricObject rootObject = GetModel().GetNamedObject("OCTAG:SelectToolRoot");
				if (rootObject == null)
				{
					return System.Windows.Forms.Keys.None;
				}
				
				IntAttribute multiSelectKeyAttrib = ((IntAttribute)rootObject.GetAttribute("MultiselectKey"));
				if (multiSelectKeyAttrib == null)
				{
					return System.Windows.Forms.Keys.None;
				}
				
				System.Windows.Forms.Keys multiSelectKeys = System.Windows.Forms.Keys.None;
				int multiSelectKey = multiSelectKeyAttrib.GetValue();
				if (multiSelectKey == 1)
				{
					multiSelectKeys = System.Windows.Forms.Keys.ShiftKey;
				}
				else if (multiSelectKey == 2)
				{
					multiSelectKeys = System.Windows.Forms.Keys.ControlKey;
				}

				return multiSelectKeys;
			}
			set
			{
				// Only Shift and Control, in modifier or key-code form, are accepted. Any other
				// value, including a combination such as Shift | Control, returns before the model
				// is touched.
				int pluginKey = -1;
				if (value == System.Windows.Forms.Keys.Shift ||
					value == System.Windows.Forms.Keys.ShiftKey)
				{
					pluginKey = 1;
				}
				else if (value == System.Windows.Forms.Keys.Control ||
					value == System.Windows.Forms.Keys.ControlKey)
				{
					pluginKey = 2;
				}
				else
				{
					return;
				}

				ParametricObject rootObject = GetModel().GetNamedObject("OCTAG:SelectToolRoot");
				if (rootObject == null)
				{
					return;
				}

				IntAttribute multiselectKeyAttrib = ((IntAttribute)rootObject.GetAttribute("MultiselectKey"));
				if (multiselectKeyAttrib != null)
				{
					multiselectKeyAttrib.SetValue(pluginKey);
				}
			}
		}

		/// <summary>
		/// Kept in the HighlightColor attribute of the same named object; a missing object or
		/// attribute reads as Color.Empty.
		/// </summary>
		public System.Drawing.Color HighlightColor
		{
			get
			{
				ParametricObject rootObject = GetModel().GetNamedObject("OCTAG:SelectToolRoot");
				if (rootObject == null)
				{
					return System.Drawing.Color.Empty;
				}

				ColorAttribute highlightColorAttrib = ((ColorAttribute)rootObject.GetAttribute("HighlightColor"));
				if (highlightColorAttrib == null)
				{
					return System.Drawing.Color.Empty;
				}

				return highlightColorAttrib.GetValue();
			}
			set
			{
				ParametricObject rootObject = GetModel().GetNamedObject("OCTAG:SelectToolRoot");
				if (rootObject == null)
				{
					return;
				}

				ColorAttribute highlightColorAttrib = ((ColorAttribute)rootObject.GetAttribute("HighlightColor"));
				if (highlightColorAttrib == null)
				{
					return;
				}

				highlightColorAttrib.SetValue(value);

				// After the color is written, HighlightColorChanged is set to true when that
				// attribute exists; nothing in this class sets it back to false.
				BoolAttribute changedAttrib = ((BoolAttribute)rootObject.GetAttribute("HighlightColorChanged"));
				if (changedAttrib != null)
				{
					changedAttrib.SetValue(true);
				}
			}
		}

		public ParametricObject[] GetSelected()
		{
			// Reads from the model's root object rather than the named select-tool object. A
			// missing root, or a SelectedObjects attribute of another type, gives an empty array.
			ParametricObject selectToolRoot = GetModel().GetRootObject();
			if (selectToolRoot == null)
			{
				return new ParametricObject[] {};
			}

			ParametricObjectTableAttribute prop = selectToolRoot.GetAttribute("SelectedObjects") as ParametricObjectTableAttribute;
			if (prop == null)
			{
				return new ParametricObject[] {};
			}

			return prop.GetValue();
		}

		public void ClearSelection()
		{
			ParametricObject selectToolRoot = GetModel().GetRootObject();
			if (selectToolRoot == null)
			{
				return;
			}

			// The model root does the clearing when it handles this message; without a root the
			// call does nothing.
			selectToolRoot.DispatchMessage("ClearSelection");
		}
	}
}
