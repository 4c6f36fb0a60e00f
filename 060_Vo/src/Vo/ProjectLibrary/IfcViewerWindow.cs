/*
 * Hosts a 3D IFC viewer form inside a child window and turns project requests into viewer calls.
 * The EDM connection's status callback drives loading: every status hides all objects and shows a
 * wait dialog, and a Success status points the viewer at the model path. When the viewer reports
 * ready, the dialog closes, any view requested too early is applied and ready subscribers run.
 * Object-based methods reduce IFC objects to their GUID strings, and each viewer call is skipped
 * while IsValid is false.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Vo.Library;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using Color = System.Drawing.Color;

namespace Vo.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class IfcViewerWindow : ChildWinForm
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as SplitWindowWithIfcPane.SwitchIfcViewer makes its viewer pane: the project,
		/// the 3D viewer form the window hosts (wired or solid as Close saved it) with its selection and ready events
		/// passed on (GuidSelected, IfcViewerReady), and the EDM connection's model status, which Close unsubscribes
		/// from: a model already checked, generated or loaded is shown at once.
		/// </summary>
		public unsafe IfcViewerWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// The second argument is the project; a missing or non-Project argument leaves
			// oProject null, which skips the EDM subscription below.
			oProject = args.Length > 1 ? __Usual.ToObject(args[1]) as Project : null;
			// Recorded so ShowStatusDialog and HideStatusDialog change WinForm visibility only
			// when they run on this same thread.
			nUIThreadID = Thread.CurrentThread.ManagedThreadId;
			oViewerForm = new Torvoza.Galtenix.EvrevelViewerForm();
			// Reads the viewer-wired setting that Close writes; only a stored 1 turns on wired
			// mode, so a missing value (default 0) gives solid.
			oViewerForm.Wired = new FabRegistry("Software\\\\galteNix\\\\IFC\\", (void*)2147483649u).GetInt("", "viewer-wired", 0) == 1;
			oViewerForm.AfterSelectedGuid += GuidSelected;
			oViewerForm.ViewerReady += IfcViewerReady;
			WinForm = oViewerForm;
			if (oProject != null && !Empty(__Usual.op_Implicit(oProject.EDM)))
			{
				oProject.EDM.SubscribeViewerModelStatus(new ViewerModelFileGenerationCallback(ViewerModelFileUpdated));
				if (oProject.EDM.ViewerModelFileGenerationStatus != ViewerModelFileGenerationStatus.Invalid)
				{
					// Runs the status callback synchronously here, before the window is shown.
					ViewerModelFileUpdated(oProject.EDM.ViewerModelFileGenerationStatus);
				}
			}
		}
		protected Project oProject;

		protected Torvoza.Galtenix.EvrevelViewerForm oViewerForm;

		/// <summary>
		/// Last view name SetView applied; exposed as CurrentView and compared to skip repeated
		/// requests.
		/// </summary>
		protected string cView;

		/// <summary>
		/// View asked for before the viewer was initialized; IfcViewerReady applies it later.
		/// </summary>
		protected string cInitialView;

		/// <summary>
		/// Multicast delegate built by SubscribeOnViewerSelectionChanged; null while nobody is
		/// subscribed.
		/// </summary>
		protected IfcViewerSelectionChanged oSelectionDelegatesToNotify;

		protected IfcViewerReady oViewerReadyDelegatesToNotify;

		/// <summary>
		/// Created on the first status update and reused for every later one.
		/// </summary>
		protected PleaseWaitChildDialog oWaitDialog;

		protected int nUIThreadID;

		/// <summary>
		/// True only when the viewer form exists and reports itself initialized; the viewer
		/// operations below return early (false, 0 or nothing) while it is false.
		/// </summary>
		public virtual bool IsValid
		{
			get
			{
				int hasViewerForm;
				if (!Empty(__Usual.op_Implicit(oViewerForm)))
				{
					hasViewerForm = 1;
				}
				else
				{
					hasViewerForm = 0;
				}
				bool isInitialized;
				if (hasViewerForm != 0)
				{
					isInitialized = oViewerForm.IsInitialized();
				}
				else
				{
					isInitialized = false;
				}
				return isInitialized;
			}
		}

		public virtual void HighlightObject(string cGuid)
		{
			if ((IsValid ? 0 : 1) != 0)
			{
				return;
			}
			oViewerForm.ColorObjects(new string[] { cGuid }, Color.Red, true);
		}

		[ClipperCallingConventionAttribute(new string[] { "oE" })]
		public override unsafe __Usual Close(params __Usual[] a)
		{
			__Usual oE = default;
			if (a != null && a.Length > 0)
			{
				oE = a[0];
			}
			// Persists the current wired or solid mode as 1 or 0 so the next window's constructor
			// restores it.
			FabRegistry fabRegistry = new FabRegistry("Software\\\\galteNix\\\\IFC\\", (void *)2147483649u);
			int isWired;
			if (oViewerForm.Wired)
			{
				isWired = 1;
			}
			else
			{
				isWired = 0;
			}
			fabRegistry.WriteInt("", "viewer-wired", isWired);
			int hasEdmConnection;
			if (!Empty(__Usual.op_Implicit(oProject.EDM)))
			{
				hasEdmConnection = 1;
			}
			else
			{
				hasEdmConnection = 0;
			}
			if (hasEdmConnection != 0)
			{
				// Stops EDM status callbacks into this window once it closes.
				oProject.EDM.UnSubscribeViewerModelStatus(new ViewerModelFileGenerationCallback(ViewerModelFileUpdated));
			}
			return base.Close(new __Usual[] { oE });
		}

		/// <summary>
		/// Handler for the viewer form's AfterSelectedGuid. An empty GUID sends subscribers null,
		/// meaning the selection was cleared; cType is passed on only with a GUID.
		/// </summary>
		public virtual void GuidSelected(string cGuid, string cType)
		{
			IfcViewerSelectionChangedObject ifcViewerSelectionChangedObject = null;
			if (oSelectionDelegatesToNotify != null)
			{
				if (!Empty((__Usual)cGuid))
				{
					ifcViewerSelectionChangedObject = new IfcViewerSelectionChangedObject(new __Usual[] { (__Usual)cGuid, (__Usual)cType });
				}
				oSelectionDelegatesToNotify(ifcViewerSelectionChangedObject);
			}
		}

		/// <summary>
		/// Returns false when the viewer is not ready, otherwise whatever ShowOnlyGuids returns.
		/// </summary>
		public virtual bool ShowOnlyObjects(__Array aObjects)
		{
			bool result;
			if ((IsValid ? 0 : 1) != 0)
			{
				result = false;
			}
			else
			{
				IfcRoot ifcRoot;
				uint index;
				uint count;
				List<string> guids = new List<string>();
				count = ALen(aObjects);
				index = 1;
				// Counts 1..count but reads element index-1, so elements 0..count-1 are all
				// visited; each must hold an IfcRoot for the cast to succeed.
				while (index <= count)
				{
					ifcRoot = (IfcRoot)__Usual.ToObject(aObjects.__GetElement((int)index - 1));
					guids.Add(ifcRoot.GUID);
					index++;
				}
				result = ShowOnlyGuids(guids.ToArray());
			}
			return result;
		}

		public virtual void UnSubscribeOnViewerSelectionChanged(IfcViewerSelectionChanged oM)
		{
			if (oSelectionDelegatesToNotify != null)
			{
				oSelectionDelegatesToNotify -= oM;
			}
		}

		public virtual bool CreateImageOfCurrentView(string cFileName)
		{
			return oViewerForm.CreateImageOfCurrentView(cFileName);
		}

		public virtual bool HideInstancesOfClasses(string[] aIfcClasses)
		{
			bool result;
			if ((IsValid ? 0 : 1) != 0)
			{
				result = false;
			}
			else
			{
				oViewerForm.HideInstancesOfClasses(aIfcClasses);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Handler for the viewer form's ViewerReady. The form is shown again before the pending
		/// view is applied. cInitialView is never cleared, so a later ready event applies it again.
		/// </summary>
		public virtual void IfcViewerReady()
		{
			this.HideStatusDialog();
			if (!Empty((__Usual)this.cInitialView))
			{
				this.SetView(this.cInitialView);
			}
			if (this.oViewerReadyDelegatesToNotify != null)
			{
				this.oViewerReadyDelegatesToNotify();
			}
		}

		public virtual void ZoomIfcObjectsFromTop(__Array aObjects)
		{
			if ((IsValid ? 0 : 1) != 0)
			{
				return;
			}
			List<string> guids = new List<string>();
			uint index;
			uint count = ALen(aObjects);
			index = 1;
			while (index <= count)
			{
				IfcRoot ifcRoot = (IfcRoot)__Usual.ToObject(aObjects.__GetElement((int)index - 1));
				guids.Add(ifcRoot.GUID);
				index++;
			}
			oViewerForm.LookAtObjectsFromTop(guids);
		}

		public virtual string CurrentView
		{
			get
			{
				return this.cView;
			}
		}

		public virtual void SubscribeOnViewerSelectionChanged(IfcViewerSelectionChanged oM)
		{
			oSelectionDelegatesToNotify += oM;
		}

		public virtual void SubscribeViewerReady(IfcViewerReady oM)
		{
			oViewerReadyDelegatesToNotify += oM;
		}

		/// <summary>
		/// Other statuses keep whatever message the dialog already had.
		/// </summary>
		private void ShowStatusDialog(ViewerModelFileGenerationStatus nStatusType)
		{
			if (Empty(__Usual.op_Implicit(oWaitDialog)))
			{
				oWaitDialog = new PleaseWaitChildDialog(this, string.Empty)
				{
					OwnerAlignment = 10
				};
			}
			if (nStatusType == ViewerModelFileGenerationStatus.Success)
			{
				oWaitDialog.WaitMessage = Language.GetLang("LANG_3D_LOADING");
			}
			else if (nStatusType == ViewerModelFileGenerationStatus.FormatInvalid)
			{
				oWaitDialog.WaitMessage = Language.GetLang("Invalid 3D Viewer model");
			}
			else if (nStatusType == ViewerModelFileGenerationStatus.Generating)
			{
				oWaitDialog.WaitMessage = Language.GetLang("Generating 3D Viewer model...");
			}
			else if (nStatusType == ViewerModelFileGenerationStatus.Downloading)
			{
				oWaitDialog.WaitMessage = Language.GetLang("LANG_DOWNLOADING_3D_DATA");
			}
			else if (nStatusType == ViewerModelFileGenerationStatus.Checking)
			{
				oWaitDialog.WaitMessage = Language.GetLang("Checking 3D model");
			}
			// For any status but Success the viewer form is hidden behind the dialog, but only on
			// the UI thread; a callback from another thread leaves it as it is. With Success the
			// form stays visible under the loading message.
			if (((nStatusType == ViewerModelFileGenerationStatus.Success ? 1 : 0) ^ 1) != 0)
			{
				if (this.nUIThreadID == Thread.CurrentThread.ManagedThreadId)
				{
					WinForm.Hide();
				}
			}
			oWaitDialog.Show(new __Usual[0]);
		}

		/// <summary>
		/// Called from IfcViewerReady; the form is made visible only on the thread recorded in the
		/// constructor.
		/// </summary>
		private void HideStatusDialog()
		{
			int hasWaitDialog;
			if (!Empty(__Usual.op_Implicit(oWaitDialog)))
			{
				hasWaitDialog = 1;
			}
			else
			{
				hasWaitDialog = 0;
			}
			if (hasWaitDialog != 0)
			{
				oWaitDialog.Hide(new __Usual[0]);
			}
			if (this.nUIThreadID == Thread.CurrentThread.ManagedThreadId)
			{
				WinForm.Show();
			}
		}

		/// <summary>
		/// Before the viewer is ready the name is only remembered for IfcViewerReady and false is
		/// returned. Repeating the current view is a no-op returning true, except "Home", which is
		/// always reapplied.
		/// </summary>
		public virtual bool SetView(string cView)
		{
			bool result;
			if ((IsValid ? 0 : 1) != 0)
			{
				this.cInitialView = cView;
				result = false;
			}
			else if ((this.cView != cView ? false : cView != "Home"))
			{
				result = true;
			}
			else
			{
				// Stored before dispatch, so even an unrecognised name becomes CurrentView.
				this.cView = cView;
				if (cView == "SPACES")
				{
					oViewerForm.SetViewPoint("Perspective");
					result = ShowOnlyInstancesOfClasses(new string[] { "IfcSpace" });
				}
				else if (cView == "ALL")
				{
					oViewerForm.SetViewPoint("Perspective");
					oViewerForm.ShowAllObjects();
					result = true;
				}
				else if (cView == "STOREY")
				{
					oViewerForm.SetViewPoint("Plan");
					result = true;
				}
				else if (cView != "SPACEDETAIL")
				{
					oViewerForm.SetViewPoint(cView);
					result = false;
				}
				else
				{
					oViewerForm.SetViewPoint("SpaceDetail");
					oViewerForm.ShowAllObjects();
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Status callback from the EDM connection. All objects are hidden first so no model is
		/// visible under the dialog. Only Success with a non-empty ViewerModelPath loads a model,
		/// and the dialog stays up until IfcViewerReady.
		/// </summary>
		public virtual void ViewerModelFileUpdated(ViewerModelFileGenerationStatus nType)
		{
			oViewerForm.HideAllObjects();
			this.ShowStatusDialog(nType);
			if (nType != ViewerModelFileGenerationStatus.Success)
			{
				return;
			}
			EDMIConnection eDM = oProject.EDM;
			if (Empty(__Usual.op_Implicit(eDM)))
			{
				return;
			}
			int hasViewerModelPath;
			if (!Empty((__Usual)eDM.ViewerModelPath))
			{
				hasViewerModelPath = 1;
			}
			else
			{
				hasViewerModelPath = 0;
			}
			if (hasViewerModelPath != 0)
			{
				oViewerForm.SetTargetModel(eDM.ViewerModelPath);
			}
		}

		public virtual bool ShowOnlyGuids(string[] aGuids)
		{
			bool result;
			if ((IsValid ? 0 : 1) != 0)
			{
				result = false;
			}
			else
			{
				oViewerForm.ShowOnlyObjects(aGuids);
				result = true;
			}
			return result;
		}

		public virtual bool ShowOnlyInstancesOfClasses(string[] aIfcClasses)
		{
			bool result;
			if ((IsValid ? 0 : 1) != 0)
			{
				result = false;
			}
			else
			{
				oViewerForm.ShowOnlyInstancesOfClasses(aIfcClasses);
				result = true;
			}
			return result;
		}

		public virtual uint HighlightObjects(__Array aObjects)
		{
			return this.HighlightObjects(aObjects, Color.Red, true);
		}

		/// <summary>
		/// Color.Empty falls back to red; lClearColors is passed through to the viewer. Returns how
		/// many GUIDs were sent, e.g. three objects give 3, or 0 when the viewer is not ready.
		/// </summary>
		public virtual uint HighlightObjects(__Array aObjects, Color oColor, bool lClearColors)
		{
			uint highlightedCount;
			if ((IsValid ? 0 : 1) != 0)
			{
				highlightedCount = 0;
			}
			else
			{
				if (oColor == Color.Empty)
				{
					oColor = Color.Red;
				}
				IfcRoot ifcRoot;
				uint index;
				uint count = ALen(aObjects);
				List<string> guids = new List<string>();
				index = 1;
				while (index <= count)
				{
					ifcRoot = (IfcRoot)__Usual.ToObject(aObjects.__GetElement((int)index - 1));
					guids.Add(ifcRoot.GUID);
					index++;
				}
				oViewerForm.ColorObjects(guids.ToArray(), oColor, lClearColors);
				highlightedCount = (uint)guids.Count;
			}
			return highlightedCount;
		}

		public virtual void ColorAllObjects(Color oColor)
		{
			if ((IsValid ? 0 : 1) != 0)
			{
				return;
			}
			oViewerForm.ColorAllObjects(oColor);
		}

		public virtual void ResetAllObjectColors()
		{
			if ((IsValid ? 0 : 1) != 0)
			{
				return;
			}
			oViewerForm.ResetAllBuildingColors();
		}

		public virtual void Zoom(string cGUID)
		{
			if ((IsValid ? 0 : 1) != 0)
			{
				return;
			}
			oViewerForm.LookAtObject(cGUID);
		}

		/// <summary>
		/// Switches to the SPACEDETAIL view (SpaceDetail viewpoint, all objects shown) before
		/// looking at the object clipped from the top; Color.Empty is passed instead of red when
		/// lColorGuid is false.
		/// </summary>
		public virtual void ZoomDetailsAndClip(string cGUID, bool lColorGuid)
		{
			if ((IsValid ? 0 : 1) != 0)
			{
				return;
			}
			this.SetView("SPACEDETAIL");
			if (lColorGuid)
			{
				oViewerForm.LookAtObjectClipTop(cGUID, Color.Red);
				return;
			}
			oViewerForm.LookAtObjectClipTop(cGUID, Color.Empty);
		}

		public virtual bool SetAnimateNavigation()
		{
			bool result;
			if ((IsValid ? 0 : 1) != 0)
			{
				result = false;
			}
			else
			{
				oViewerForm.NavigationStyle = Torvoza.Galtenix.EvrevelViewerForm.NavigationType.Animate;
				result = true;
			}
			return result;
		}
	}
}
