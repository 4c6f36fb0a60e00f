/*
 * Split window that adds IFC panes beside its own content: a 3D viewer pane and a property list
 * pane, both governed by the IFC data view toggle. Show hides both panes and turns the data view
 * on when the project already has an EDM connection. SwitchIfcDataView needs that connection and
 * asks the owner to log in if it is missing. The viewer is built anew each time its pane is shown
 * and disposed when hidden, while the property window is created once and reused. Selections from
 * either side pass through SelectedObjectsChanged, which stores them and refills the property
 * window.
 */
using Torvoza.Galtenix.Classes;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vo.Library;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanVOWin32APILibrary;
using static VulcanRTFuncs.Functions;
using Color = System.Drawing.Color;

namespace Vo.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class SplitWindowWithIfcPane : SplitWinWithDragAndDrop
	{
		public SplitWindowWithIfcPane(params Vulcan.__Usual[] args) : base(args) { }

		protected Torvoza.Galtenix.Classes.Project oProject;

		/// <summary>
		/// Master flag; switching it off also switches off the viewer and property panes if they
		/// are shown.
		/// </summary>
		protected bool lShowIfcDataView;

		protected bool lShowIFcViewer;

		protected bool lShowIFcPropertyWindow;

		protected IfcPropertiesListFloatWindow oIfcPropertiesWindow;

		protected IfcViewerWindow oIfcViewer;

		protected int nViewerPane;

		protected int nPropertyPane;

		protected Torvoza.Galtenix.Classes.IfcRoot oCurrentIfcObject;

		protected bool lPreventFocusChange;

		/// <summary>
		/// Last selection passed to SelectedObjectsChanged, replayed whenever a pane is switched
		/// on.
		/// </summary>
		protected __Array aObjectsSelected;

		protected __Array aIfcSelectedObjects;

		public virtual bool ShowIfcDataView
		{
			get
			{
				return this.lShowIfcDataView;
			}
		}

		/// <summary>
		/// Zooms only when the data view is on, a GUID was given and a viewer exists; the value is
		/// cast to string.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { "oSelectedGUID" })]
		public virtual void ZoomIfcViewerToInstance(params __Usual[] a)
		{
			__Usual oSelectedGUID = default;
			if (a != null && a.Length > 0)
			{
				oSelectedGUID = a[0];
			}
			int canZoom;
			if ((!this.lShowIfcDataView ? false : !Empty(oSelectedGUID)))
			{
				if (!Empty(__Usual.op_Implicit(oIfcViewer)))
				{
					canZoom = 1;
				}
				else
				{
					canZoom = 0;
				}
			}
			else
			{
				canZoom = 0;
			}
			if (canZoom != 0)
			{
				this.oIfcViewer.Zoom((string)oSelectedGUID);
			}
		}

		/// <summary>
		/// Does nothing when no viewer exists, so both SwitchIfcViewer and Close can call it.
		/// Dropping the reference makes ZoomIfcViewerToInstance and IfcViewerWindow see no viewer
		/// afterwards.
		/// </summary>
		private void DisposeIfcViewer()
		{
			int hasViewer;
			if (!Empty(__Usual.op_Implicit(this.oIfcViewer)))
			{
				hasViewer = 1;
			}
			else
			{
				hasViewer = 0;
			}
			if (hasViewer != 0)
			{
				this.oIfcViewer.UnSubscribeOnViewerSelectionChanged(new IfcViewerSelectionChanged(IfcViewerSelectionChanged));
				this.oIfcViewer.EndWindow(new __Usual[] { true });
				this.oIfcViewer = null;
			}
		}

		public virtual IfcPropertiesListFloatWindow IfcPropertiesWindow
		{
			get
			{
				return this.oIfcPropertiesWindow;
			}
		}

		/// <summary>
		/// Toggles only when the data view is off, so repeated connect notifications change
		/// nothing.
		/// </summary>
		public virtual void NotifyIfcConnect()
		{
			if ((this.lShowIfcDataView ? 0 : 1) != 0)
			{
				this.SwitchIfcDataView();
			}
		}

		public virtual IfcViewerWindow IfcViewerWindow
		{
			get
			{
				return this.oIfcViewer;
			}
		}

		/// <summary>
		/// A viewer selection replaces the other selection list with an empty one; a null selection
		/// becomes an empty IFC list. With the viewer as source the property window can still
		/// refill.
		/// </summary>
		public virtual void IfcViewerSelectionChanged(IfcViewerSelectionChangedObject oSelected)
		{
			__Array objectsSelected = new __Array(new __Usual[0]);
			__Array ifcObjectsSelected;
			if (Empty(__Usual.op_Implicit(oSelected)))
			{
				ifcObjectsSelected = new __Array(new __Usual[0]);
			}
			else
			{
				ifcObjectsSelected = new __Array(new __Usual[] { __Usual.op_Implicit(oSelected) });
			}
			this.SelectedObjectsChanged(objectsSelected, ifcObjectsSelected, this.oIfcViewer, Color.Empty);
		}

		private IfcPropertiesListFloatWindow _GetIfcPropertyWindow()
		{
			return new IfcPropertiesListFloatWindow(new __Usual[] { __Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject) });
		}

		/// <summary>
		/// Toggles only when the data view is on, so repeated disconnect notifications change
		/// nothing.
		/// </summary>
		public virtual void NotifyIfcDisconnect()
		{
			if (this.lShowIfcDataView)
			{
				this.SwitchIfcDataView();
			}
		}

		/// <summary>
		/// The property window is refilled only when it exists, is shown and did not raise the
		/// change itself, so it never refills from its own selection.
		/// </summary>
		public virtual void SelectedObjectsChanged(__Array aObjectsSelected, __Array aIfcObjectsSelected, object oSource, Color oSelectionColor)
		{
			this.aObjectsSelected = aObjectsSelected;
			this.aIfcSelectedObjects = aIfcObjectsSelected;
			int hasPropertiesWindow;
			if (!Empty(__Usual.op_Implicit(this.oIfcPropertiesWindow)))
			{
				hasPropertiesWindow = 1;
			}
			else
			{
				hasPropertiesWindow = 0;
			}
			bool refillPropertiesWindow;
			if (hasPropertiesWindow != 0)
			{
				if ((this.oIfcPropertiesWindow != oSource ? 1 : 0) != 0)
				{
					refillPropertiesWindow = this.lShowIFcPropertyWindow;
				}
				else
				{
					refillPropertiesWindow = false;
				}
			}
			else
			{
				refillPropertiesWindow = false;
			}
			if (refillPropertiesWindow)
			{
				this.oIfcPropertiesWindow.FillByIfcObjects(aIfcObjectsSelected);
			}
		}

		[ClipperCallingConventionAttribute(new string[] { "kState", "nPane" })]
		public override __Usual Show(params __Usual[] a)
		{
			__Usual kState = default;
			__Usual nPane = default;
			if (a != null && a.Length > 0)
			{
				kState = a[0];
				if (a.Length > 1)
				{
					nPane = a[1];
				}
			}
			// Pane visibility is adjusted after the base Show has run.
			base.Show(new __Usual[] { kState, nPane });
			int hidePropertyPane;
			if (!this.lShowIfcDataView)
			{
				hidePropertyPane = 1;
			}
			else
			{
				hidePropertyPane = 0;
			}
			if (hidePropertyPane != 0)
			{
				this.HidePane(new __Usual[] { this.nPropertyPane });
			}
			int hideViewerPane;
			if (!this.lShowIFcViewer)
			{
				hideViewerPane = 1;
			}
			else
			{
				hideViewerPane = 0;
			}
			if (hideViewerPane != 0)
			{
				this.HidePane(new __Usual[] { this.nViewerPane });
			}
			int hasProject;
			if (!Empty(__Usual.op_Implicit(this.oProject)))
			{
				hasProject = 1;
			}
			else
			{
				hasProject = 0;
			}
			int hasEdmConnection;
			if (hasProject != 0)
			{
				if (!Empty(__Usual.op_Implicit(this.oProject.EDM)))
				{
					hasEdmConnection = 1;
				}
				else
				{
					hasEdmConnection = 0;
				}
			}
			else
			{
				hasEdmConnection = 0;
			}
			// SwitchIfcDataView toggles, so this turns the data view on when it was off, and off
			// when it was on.
			if (hasEdmConnection != 0)
			{
				this.SwitchIfcDataView();
			}
			return __Usual._NIL;
		}

		public virtual bool ShowIfcPropertyWindow
		{
			get
			{
				return this.lShowIFcPropertyWindow;
			}
		}

		public virtual bool ShowIfcViewer
		{
			get
			{
				return this.lShowIFcViewer;
			}
		}

		/// <summary>
		/// Window painting is locked for the switch and unlocked on both return paths. Turning on
		/// needs an EDM connection: if none exists, the owner's IFCLOGIN is called by late-bound
		/// Send when it has one, and false is returned if there is still none. Turning on opens
		/// neither pane.
		/// </summary>
		public virtual unsafe bool SwitchIfcDataView()
		{
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle(new __Usual[0]));
			if (this.lShowIfcDataView)
			{
				if (this.lShowIFcViewer)
				{
					this.SwitchIfcViewer();
				}
				if (this.lShowIFcPropertyWindow)
				{
					this.SwitchIfcPropertyWindow();
				}
				this.lShowIfcDataView = false;
			}
			else
			{
				if (Empty(__Usual.op_Implicit(this.oProject.EDM)))
				{
					if (IsMethod(__Usual.ToObject(this.Owner), "IFCLOGIN"))
					{
						Send(new __Usual[] { this.Owner, new __Symbol("IFCLOGIN") });
					}
					if (Empty(__Usual.op_Implicit(this.oProject.EDM)))
					{
						VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
						return false;
					}
				}
				this.lShowIfcDataView = true;
			}
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
			return true;
		}

		public virtual void SwitchIfcPropertyWindow()
		{
			if (this.lShowIFcPropertyWindow)
			{
				this.HidePane(new __Usual[] { this.nPropertyPane });
				// Resizes pane 1 to its current width and the window's full height.
				this.SetPaneSize(new __Usual[] { __Usual.op_Implicit(new Dimension(new __Usual[] { IVarGet(__Usual.ToObject(this.GetPaneSize(new __Usual[] { 1 })), "Width"), IVarGet(__Usual.ToObject(this.Size), "Height") })), 1 });
				this.lShowIFcPropertyWindow = false;
			}
			else
			{
				this.ShowPane(new __Usual[] { this.nPropertyPane });
				if (Empty(__Usual.op_Implicit(this.oIfcPropertiesWindow)))
				{
					// Created once and kept; later switches only reattach it to the pane.
					this.oIfcPropertiesWindow = this._GetIfcPropertyWindow();
				}
				this.SetPaneClient(new __Usual[] { __Usual.op_Implicit(this.oIfcPropertiesWindow), this.nPropertyPane });
				this.lShowIFcPropertyWindow = true;
				// Passes this window as source so the stored selection fills the newly shown pane.
				this.SelectedObjectsChanged(this.aObjectsSelected, this.aIfcSelectedObjects, this, Color.Empty);
			}
			this.NotifyShowIfcPropertiesChanged();
		}

		/// <summary>
		/// Empty hook run after either pane switch; subclasses can override it.
		/// </summary>
		protected virtual void NotifyShowIfcPropertiesChanged()
		{
		}

		public virtual bool SwitchIfcViewer()
		{
			if ((!this.lShowIFcViewer ? 1 : 0) != 0)
			{
				// A fresh viewer each time; its constructor subscribes it to the EDM model status.
				this.oIfcViewer = new IfcViewerWindow(new __Usual[] { __Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject) });
				this.ShowPane(new __Usual[] { this.nViewerPane });
				this.lShowIFcViewer = true;
				this.SetPaneClient(new __Usual[] { __Usual.op_Implicit(this.oIfcViewer), this.nViewerPane });
				this.oIfcViewer.SubscribeOnViewerSelectionChanged(new IfcViewerSelectionChanged(IfcViewerSelectionChanged));
				this.SelectedObjectsChanged(this.aObjectsSelected, this.aIfcSelectedObjects, this, Color.Empty);
			}
			else
			{
				this.DisposeIfcViewer();
				this.HidePane(new __Usual[] { this.nViewerPane });
				this.lShowIFcViewer = false;
			}
			this.NotifyShowIfcPropertiesChanged();
			return true;
		}

		[ClipperCallingConventionAttribute(new string[] { "oE" })]
		public override __Usual Close(params __Usual[] a)
		{
			__Usual oE = default;
			if (a != null && a.Length > 0)
			{
				oE = a[0];
			}
			// The viewer is ended and dropped before the base Close runs.
			this.DisposeIfcViewer();
			return base.Close(new __Usual[] { oE });
		}
	}
}
