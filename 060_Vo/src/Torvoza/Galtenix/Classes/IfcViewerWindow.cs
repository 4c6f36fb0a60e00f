/*
 * Hosts a 3D IFC viewer form in a child window and offers view, visibility, colouring and zoom
 * commands. These commands reach oViewerForm only when IsValid reports that the viewer is
 * initialised. Model loading is driven by status calls to ViewerModelFileUpdated, which shows a
 * wait dialog and, once the download is done, points the viewer at the connection's model path.
 * IfcViewerReady then hides the dialog, applies any view requested before the viewer was ready and
 * calls the ready subscribers. Selection changes reach subscribers through GuidSelected. Close
 * stores the wired setting in the registry and unsubscribes from model status before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;


using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

using System.Drawing;

using _system=System;
using Color = System.Drawing.Color;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class IfcViewerWindow : ChildWinForm
	{
		public IfcViewerWindow(params Vulcan.__Usual[] args) : base(args) { }
		protected Project oProject;
	/// <summary>
	/// The viewer form. Almost every command first checks IsValid, which requires this form to be
	/// non-empty and initialised.
	/// </summary>
	protected EvrevelViewerForm oViewerForm;
	/// <summary>
	/// Last view applied by SetView, used to skip repeating the same view.
	/// </summary>
	protected string cView;
	/// <summary>
	/// View requested while the viewer was not yet valid. IfcViewerReady applies it when the viewer
	/// reports ready.
	/// </summary>
	protected string cInitialView;
	/// <summary>
	/// Multicast delegates, which stay null until the first subscription.
	/// </summary>
	protected IfcViewerSelectionChanged oSelectionDelegatesToNotify;
	protected IfcViewerReady oViewerReadyDelegatesToNotify;
	/// <summary>
	/// Created on first use by ShowStatusDialog and reused for later statuses.
	/// </summary>
	protected PleaseWaitChildDialog oWaitDialog;
	/// <summary>
	/// Thread ID compared with the current thread, so the WinForm is hidden or shown only from that
	/// thread.
	/// </summary>
	protected int nUIThreadID;
        //===================================================================================
public  virtual bool IsValid
	{
		get
		{
			bool retvalue;
			if (!Functions.Empty(__Usual.op_Implicit((object)oViewerForm)))
			{
				// An empty form gives false without asking it whether it is initialised.
				retvalue=oViewerForm.IsInitialized();
			}
			else
			{
				retvalue=false;
			}
			return retvalue;

		}
	}
        //===================================================================================
public  override void SubscribeViewerReady(IfcViewerReady oM)
	{
		oViewerReadyDelegatesToNotify+=oM;	
	}
	//===================================================================================
	public  virtual void ColorAllObjects(Color oColor)
	{
		if ((IsValid ? 1 : 0)==0)
		{
		}
		else
		{
			oViewerForm.ColorAllObjects(oColor);
		}
	}
	//===================================================================================
	public  virtual void GuidSelected(string cGuid, string cType)
	{
		IfcViewerSelectionChangedObject oC = null;
		// Nothing happens when there are no subscribers. When cGuid is empty, subscribers receive
		// null instead of a selection object.
		if ((oSelectionDelegatesToNotify != null ? 1 : 0)!=0)
		{
			if ((Functions.Empty((__Usual)cGuid) ? 1 : 0)==0)
			{
				oC=new IfcViewerSelectionChangedObject((__Usual)cGuid, (__Usual)cType);
			}
			oSelectionDelegatesToNotify(oC);
		}
	}
	//===================================================================================
	[ClipperCallingConvention(new string[] { "oE" })]
	public  override unsafe __Usual Close(params __Usual[] a)
	{
		__Usual retvalue;
		__Usual oE;
		FabRegistry oRegistryConnection;
		if (a != null && a.Length > 0)
		{
			oE=a[0];
		}
		else
		{
			oE=__Usual._NIL;
		}
		// Stores whether the viewer is wired as 1 or 0 under the value name viewer-wired before
		// the window closes.
		oRegistryConnection=new FabRegistry("Software\\\\galteNix\\\\IFC\\", unchecked((void*)2147483649L));
		oRegistryConnection.WriteInt("", "viewer-wired", oViewerForm.Wired ? 1 : 0);
		// The unsubscribe passes a new delegate for the same method and target. Delegate removal
		// matches on method and target, so this removes the earlier subscription.
		if (!Functions.Empty(__Usual.op_Implicit((object)oProject.EDM)))
		{
			oProject.EDM.UnSubscribeViewerModelStatus(new ViewerModelFileGenerationCallback(this.ViewerModelFileUpdated));
		}
		retvalue=base.Close(new __Usual[]{oE});
		return retvalue;

	}
	//===================================================================================
public virtual bool CreateImageOfCurrentView(string cFileName)
	{
		bool retvalue;
		// Calls the viewer directly, so oViewerForm must be set.
		retvalue=oViewerForm.CreateImageOfCurrentView(cFileName);
		return retvalue;

	}
	//===================================================================================
public  virtual void IfcViewerReady()
	{
		// Order on ready: the wait dialog is hidden and the form shown first, then any pending
		// view is applied, then subscribers are called.
		this.HideStatusDialog();

		if ((Functions.Empty((__Usual)cInitialView) ? 1 : 0)==0)
		{
		    SetView(cInitialView);
		}
		if ((oViewerReadyDelegatesToNotify != null ? 1 : 0)!=0)
		{
		 oViewerReadyDelegatesToNotify();   
		}
	}
	//===================================================================================
public virtual bool SetView(string cView)
	{
		bool retvalue;
		// Before the viewer is valid, the view is only remembered and false is returned. Asking
		// for the current view again does nothing and returns true, except Home, which is applied
		// every time.
		if ((IsValid ? 1 : 0)==0)
		{
			cInitialView=cView;
			retvalue=false;
		}
		else if (this.cView==cView && cView != "Home")
		{
			retvalue=true;
		}
		else
		{
			this.cView=cView;
			// SPACES shows only IfcSpace in perspective, ALL shows everything in perspective,
			// STOREY switches to plan without changing visibility, and SPACEDETAIL uses the
			// SpaceDetail viewpoint with all objects shown. Any other name is passed through as a
			// viewpoint and returns false; for example, Home sets the Home viewpoint and returns
			// false.
			if (cView == "SPACES")
			{
				oViewerForm.SetViewPoint("Perspective");
				retvalue=ShowOnlyInstancesOfClasses(new string[]{"IfcSpace"});
			}
			else if (cView == "ALL")
			{
				oViewerForm.SetViewPoint("Perspective");
				oViewerForm.ShowAllObjects();
				retvalue=true;
			}
			else if (cView == "STOREY")
			{
				oViewerForm.SetViewPoint("Plan");
				retvalue=true;
			}
			else if (cView == "SPACEDETAIL")
			{
				oViewerForm.SetViewPoint("SpaceDetail");
				oViewerForm.ShowAllObjects();
				retvalue=true;
			}
			else
			{
				oViewerForm.SetViewPoint(cView);
				retvalue=false;
			}
		}
		return retvalue;

	}
	//===================================================================================
public  override void SubscribeOnViewerSelectionChanged(IfcViewerSelectionChanged oM)
	{
		oSelectionDelegatesToNotify+=oM;
	}
	//===================================================================================
public  override void UnSubscribeOnViewerSelectionChanged(IfcViewerSelectionChanged oM)
	{
		// The null check avoids removing from a list that has no subscribers.
		if ((oSelectionDelegatesToNotify != null ? 1 : 0)!=0)
		{
			oSelectionDelegatesToNotify-=oM;
		}
	}
	//===================================================================================
	private void ShowStatusDialog(ViewerModelFileGenerationStatus nStatusType)
	{
		// The dialog is created once and then only its message changes.
		if (Functions.Empty( __Usual.op_Implicit((object)oWaitDialog)))
		{
			oWaitDialog=new PleaseWaitChildDialog((Window)this, "");
			oWaitDialog.OwnerAlignment=(__Usual)10;
		}
		// Some statuses use LANG keys and others use literal text as the lookup key. A status not
		// listed here keeps the previous message.
		if (nStatusType == ViewerModelFileGenerationStatus.MODEL_DOWNLOAD_DONE)
		{
			oWaitDialog.WaitMessage=Language.Language.GetLang("LANG_3D_LOADING");
		}
		else if (nStatusType == ViewerModelFileGenerationStatus.MODEL_STATUS_ERROR)
		{
			oWaitDialog.WaitMessage=Language.Language.GetLang("Invalid 3D Viewer model");
		}
		else if (nStatusType == ViewerModelFileGenerationStatus.MODEL_STATUS_GENERATING_MODEL)
		{
			oWaitDialog.WaitMessage=Language.Language.GetLang("Generating 3D Viewer model...");
		}
		else if (nStatusType == ViewerModelFileGenerationStatus.MODEL_STATUS_PENDING)
		{
			oWaitDialog.WaitMessage=Language.Language.GetLang("LANG_DOWNLOADING_3D_DATA");
		}
		else if (nStatusType == ViewerModelFileGenerationStatus.MODEL_STATUS_UPDATE_SERVERSIDE_REQUESTED)
		{
			oWaitDialog.WaitMessage=Language.Language.GetLang("Checking 3D model");
		}

		// For every status except download done, the main form is hidden so only the wait dialog
		// shows, but only on the recorded UI thread. The dialog itself is shown in every case.
		if (nStatusType != ViewerModelFileGenerationStatus.MODEL_DOWNLOAD_DONE)
		{
			if (nUIThreadID == _system.Threading.Thread.CurrentThread.ManagedThreadId)
			{
				WinForm.Hide();
			}
		}
		oWaitDialog.Show();
	}
	//===================================================================================
	private void HideStatusDialog()
	{
		if (!Functions.Empty(__Usual.op_Implicit((object)oWaitDialog)))
		{
			oWaitDialog.Hide();
		}
		// Shows the form again only on the recorded UI thread, matching the hide in
		// ShowStatusDialog.
		if (nUIThreadID == _system.Threading.Thread.CurrentThread.ManagedThreadId)
		{
		WinForm.Show();
		}
	}
	//===================================================================================
public  virtual void ViewerModelFileUpdated(ViewerModelFileGenerationStatus nType)
	{
		// Clears the scene on every status once the viewer is ready so stale geometry is not shown during a reload.
		if (IsValid)
		{
			oViewerForm.HideAllObjects();
		}
		ShowStatusDialog(nType);
		// Only the download-done status loads geometry. Without an EDM connection or with an empty
		// ViewerModelPath, nothing is loaded and the wait dialog stays until IfcViewerReady hides
		// it.
		if (nType == ViewerModelFileGenerationStatus.MODEL_DOWNLOAD_DONE)
		{
			EDMIConnection oEDMIConnection;
			oEDMIConnection=oProject.EDM;
			if ((Functions.Empty( __Usual.op_Implicit((object)oEDMIConnection))))
			{
			}
			else
			{
			if ((Functions.Empty((__Usual)oEDMIConnection.ViewerModelPath) ? 1 : 0)==0)
			{
			oViewerForm.SetTargetModel(oEDMIConnection.ViewerModelPath);
				
			}
			}
		}
	}
	//===================================================================================
public virtual string CurrentView
	{
		get
		{
		string retvalue;
		retvalue=cView;
		return retvalue;

		}
	}
	//===================================================================================
public virtual bool ShowOnlyGuids(string[] aGuids)
	{
		bool retvalue;
		if ((IsValid ? 1 : 0)==0)
		{
			retvalue=false;
		}
		else
		{
			oViewerForm.ShowOnlyObjects(aGuids);

			retvalue=true;
		}
		return retvalue;

	}
	//===================================================================================
public virtual bool ShowOnlyObjects(__Array aObjects)
	{
		bool retvalue;
		IfcRoot oR;
		System.Collections.Generic.List<string> aList;
		int nUpper;
		int ff;
		if ((IsValid ? 1 : 0)==0)
		{
			retvalue=false;
		}
		else
		{
			aList=new System.Collections.Generic.List<string>();
			// The loop counter starts at 1, but __GetElement takes a zero-based index, hence ff -
			// 1. Each element must be an IfcRoot; its GUID is collected and the rest is left to
			// ShowOnlyGuids.
			nUpper=checked((int)Functions.ALen(aObjects));
			for (ff=1; ff <= nUpper; ff = checked(ff + 1))
			{
				oR=(IfcRoot)__Usual.ToObject(aObjects.__GetElement(checked(ff - 1)));
				aList.Add(oR.GUID);
			}
			retvalue=ShowOnlyGuids(aList.ToArray());
		}
		return retvalue;

	}
	//===================================================================================
public virtual bool ShowOnlyInstancesOfClasses(string[] aIfcClasses)
	{
		bool retvalue;
		if ((IsValid ? 1 : 0)==0)
		{
			retvalue=false;
		}
		else
		{
			oViewerForm.ShowOnlyInstancesOfClasses(aIfcClasses);

			retvalue=true;
		}
		return retvalue;

	}
	//===================================================================================
public virtual bool HideInstancesOfClasses(string[] aIfcClasses)
	{
		bool retvalue;
		if ((IsValid ? 1 : 0)==0)
		{
			retvalue=false;
		}
		else
		{
			oViewerForm.HideInstancesOfClasses(aIfcClasses);

			retvalue=true;
		}
		return retvalue;

	}
	//===================================================================================
	public virtual void HighlightObject(string cGuid)
	{
		if ((IsValid ? 1 : 0)==0)
		{
		}
		else
		{
			System.Collections.Generic.List<string> aGuids;
			aGuids=new System.Collections.Generic.List<string>(1);
			aGuids.Add(cGuid);
			// A single object is coloured red, and the other objects' colours are cleared first
			// (true).
			oViewerForm.ColorObjects(aGuids, System.Drawing.Color.Red, true);
		}
	}
	//===================================================================================
public virtual uint HighlightObjects(__Array aObjects)
	{
		uint retvalue;
		// Defaults to red, with the other objects' colours cleared.
		retvalue=HighlightObjects(aObjects, Color.Red, true);
		return retvalue;

	}
	//===================================================================================
public virtual uint HighlightObjects(__Array aObjects, Color oColor, bool lClearColors)
	{
		uint retvalue;
		int nUpper;
		System.Collections.Generic.List<string> aList;
		int ff;
		IfcRoot oR;
		if ((IsValid ? 1 : 0)==0)
		{
			retvalue=0u;
		}
		else
		{
			// Color.Empty is treated as red. The return value is the number of GUIDs sent: for
			// example, three objects give 3, and an invalid viewer gives 0.
			if (oColor == Color.Empty)
			{
				oColor=Color.Red;
			}
			nUpper=checked((int)Functions.ALen(aObjects));
			aList=new System.Collections.Generic.List<string>();
			for (ff=1; ff <= nUpper; ff = checked(ff + 1))
			{
				oR=(IfcRoot)__Usual.ToObject(aObjects.__GetElement(checked(ff - 1)));
				aList.Add(oR.GUID);
			}
			oViewerForm.ColorObjects(aList, oColor, lClearColors);
			retvalue=unchecked((uint)aList.Count);
		}
		return retvalue;

	}
	//===================================================================================
public virtual void ResetAllObjectColors()
	{
		if ((IsValid ? 1 : 0)==0)
		{
		}
		else
		{
			oViewerForm.ResetAllBuildingColors();
		}
	}
	//===================================================================================
public virtual void Zoom(string cGUID)
	{
		if ((IsValid ? 1 : 0)==0)
		{
		}
		else
		{
			oViewerForm.LookAtObject(cGUID);
		}
	}
	//===================================================================================
public virtual void ZoomIfcObjectsFromTop(__Array aObjects)
	{
		if ((IsValid ? 1 : 0)==0)
		{
		}
		else
		{
			System.Collections.Generic.List<string> aGuids;
			int nUpper;
			int ff;
			IfcRoot oR;
			aGuids=new System.Collections.Generic.List<string>(1);
			nUpper=checked((int)Functions.ALen(aObjects));
			for (ff=1; ff <= nUpper; ff = checked(ff + 1))
			{
				oR=(IfcRoot)__Usual.ToObject(aObjects.__GetElement(checked(ff - 1)));
				aGuids.Add(oR.GUID);
			}
			// The camera looks from above at all the collected objects together.
			oViewerForm.LookAtObjectsFromTop(aGuids);
		}
	}
	//===================================================================================
public virtual void ZoomDetailsAndClip(string cGUID, bool lColorGuid)
	{
		if ((IsValid ? 1 : 0)==0)
		{
		}
		else
		{
			// SPACEDETAIL first shows all objects with the SpaceDetail viewpoint. The camera then
			// targets the object clipped from the top, passing red when lColorGuid is true and
			// Color.Empty when it is false.
			SetView("SPACEDETAIL");
			if (lColorGuid)
			{
				oViewerForm.LookAtObjectClipTop(cGUID, System.Drawing.Color.Red);
			}
			else
			{
				oViewerForm.LookAtObjectClipTop(cGUID, System.Drawing.Color.Empty);
			}
		}
	}
	//===================================================================================
public virtual bool SetAnimateNavigation()
	{
		bool retvalue;
		if ((IsValid ? 1 : 0)==0)
		{
			retvalue=false;
		}
		else
		{
			// Returns false without changing the style when the viewer is not valid.
			oViewerForm.NavigationStyle=EvrevelViewerForm.NavigationType.ANIMATED;
			retvalue=true;
		}
		return retvalue;

	}
	//===================================================================================

	}
}
