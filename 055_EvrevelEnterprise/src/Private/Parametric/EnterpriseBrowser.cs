/*
 * Loads, merges and swaps the native model shown by a browser, which may be hosted in a Windows
 * Forms control. LoadURL and MergeURL run their work on a new thread when a control is attached
 * and on the caller's thread otherwise. The result then returns through the control's BeginInvoke,
 * so completion runs on the control's thread. CreateModelFromURL builds a fresh native instance
 * for each load, while MergeModelFromURL works on the current one. ReplaceModel tears down the old
 * rendering state, installs the new instance and browser id, and rebinds rendering to the control.
 * Listeners follow progress through BrowserChanged events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Private.Parametric
{
	internal class EnterpriseBrowser : BaseObject, Browser
	{
		/// <summary>
		/// Settings used for each native load. When a control is attached they are overwritten from
		/// it on every create or merge; otherwise the constructor values are kept.
		/// </summary>
		private string developerName = "";
		private string developerKey = "";
		private string configFile = "";
		private string omcFileDirectory = "";
		/// <summary>
		/// The model currently shown. It is null until ReplaceModel receives a model, and
		/// ReplaceModel tests it to decide how to let go of the old native instance.
		/// </summary>
		private Model executionContext;
		private EnterpriseControl control;
		private List<Model> executionContexts = new List<Model>();

		/// <summary>
		/// Constructor for a hosted browser: settings are read from the control at load time, and
		/// loads run on a worker thread.
		/// </summary>
		public EnterpriseBrowser(EnterpriseInstance enterpriseInstance, int id, EnterpriseControl control)
			: base(enterpriseInstance, id)
		{
			this.control = control;
		}

		/// <summary>
		/// Constructor for use without a control: loads run on the caller's thread and the stored
		/// settings are used. The key is passed through StringUtilities.RemoveWhitespace before it
		/// is stored.
		/// </summary>
		public EnterpriseBrowser(EnterpriseInstance enterpriseInstance, int id, String developerName, String developerKey, String configFile)
			: base(enterpriseInstance, id)
		{
			this.developerName = developerName;
			this.developerKey = StringUtilities.RemoveWhitespace(developerKey);
			this.configFile = configFile;
			this.control = null;
		}

		internal string DeveloperName { get { return developerName; } }

		internal string DeveloperKey { get { return developerKey; } }

		private event BrowserEventHandler browserChanged = null;
		
		/// <summary>
		/// Handlers run synchronously on the calling thread. With a control, UrlError raised inside
		/// CreateModelFromURL therefore arrives on the worker thread.
		/// </summary>
		private void IssueBrowserEvent(BrowserEventType eventType)
		{
			if (browserChanged != null)
			{
				browserChanged(this, new BrowserEventArgs(eventType));
			}
		}

		/// <summary>
		/// ParameterizedThreadStart takes a single argument, so the url and release flag are packed
		/// into one object. With a control this call returns at once; without one the load has
		/// finished when it returns.
		/// </summary>
		private void LoadModelAsync(String url, bool release)
		{
			LoadModelAsyncStartData data = new LoadModelAsyncStartData();
			data._url = url;
			data._release = release;
			if (control != null)
			{
				ParameterizedThreadStart start = new ParameterizedThreadStart(LoadModelAsyncStart);
				Thread thread = new Thread(start);
				thread.Start(data);
			}
			else
			{
				LoadModelAsyncStart(data);
			}
		}

		class LoadModelAsyncStartData
		{
			public string _url = "";
			public bool _release;
		}

		private void LoadModelAsyncStart(object data)
		{
			LoadModelAsyncStartData startData = (LoadModelAsyncStartData)data;
			String url = startData._url;
			bool release = startData._release;
			Model model = CreateModelFromURL(url);
			// ReplaceModel uses the control's handle and repaints it, so when InvokeRequired it is
			// queued onto the control's thread with BeginInvoke, which does not block the worker.
			if (control != null && control.InvokeRequired)
			{
				control.BeginInvoke(new MethodInvoker(delegate() { LoadModelAsyncComplete(model, release); }));
			}
			else
			{
				LoadModelAsyncComplete(model, release);
			}
		}

		private void LoadModelAsyncComplete(Model model, bool release)
		{
			ReplaceModel(model, release);
		}

		/// <summary>
		/// Explicit interface event that forwards subscriptions to the private delegate raised by
		/// IssueBrowserEvent.
		/// </summary>
		event BrowserEventHandler Browser.BrowserChanged
		{
			add
			{
				browserChanged += value;
			}
			remove
			{
				browserChanged -= value;
			}
		}

		public Model GetModel()
		{
			return this.executionContext;
		}

		public void ReplaceModel(Model model)
		{
			ReplaceModel(model, false);
		}

		/// <summary>
		/// Order matters. Listeners get Shutdown and rendering is closed on the old handle first.
		/// Then the old instance is released or handed over. Only after that are the new instance
		/// and browser id installed and rendering bound to the control's window.
		/// </summary>
		public void ReplaceModel(Model model, bool release)
		{
			IssueBrowserEvent(BrowserEventType.Shutdown);
			IntPtr enterpriseHandle = enterpriseInstance.VerifiedPtr;
			Native.Enterprise_CloseRenderingAPI(enterpriseHandle);
			// With no current model the old instance is closed directly. With release set, the
			// current context is disposed. Otherwise, if the control is alive, the handle goes to
			// control.RegisterInstance. If neither release nor a live control applies, nothing is
			// done with the old handle here.
			if (executionContext == null)
			{
				Native.Enterprise_Close(enterpriseHandle);
			}
			else if (release)
			{
				executionContext.Dispose();
			}
			else if (control != null && !control.IsDisposed)
			{
				control.RegisterInstance(enterpriseHandle);
			}
			executionContext = model;
			// A null model, as from RelaseAll or a failed load, is replaced by a fresh instance
			// with an empty model built from configFile.
			if (model == null)
			{
				enterpriseInstance = EnterpriseFrameworkFactory.CreateEnterpriseInstanceWithEmptyModel(configFile);
			}
			else
			{
				enterpriseInstance = ((EnterpriseExecutionContext) model).EnterpriseInstance;
			}
			// The inherited id is refreshed so later browser calls target the new instance's
			// browser.
			id = Native.Enterprise_GetBrowser(enterpriseInstance.VerifiedPtr);
			if (control != null && !control.IsDisposed)
			{
				Native.Enterprise_InitRenderingAPI(enterpriseInstance.VerifiedPtr, control.Handle);
				control.ResizeControl();
				control.Repaint();
			}
			// Initialized is raised only for a real model; replacing with null leaves listeners
			// with Shutdown alone.
			if (model != null)
			{
				IssueBrowserEvent(BrowserEventType.Initialized);
			}
		}

		/// <summary>
		/// Loads the url into a separate native instance and wraps it in a new execution context,
		/// leaving the current model untouched until the caller passes the result to ReplaceModel.
		/// Returns null on any failure.
		/// </summary>
		public Model CreateModelFromURL(String url)
		{

			// Strings that are not absolute URIs, such as a bare relative file name, make the Uri
			// constructor throw UriFormatException and are reported as UrlError.
			if (url == null)
			{
				IssueBrowserEvent(BrowserEventType.UrlError);
				return null;
			}
			Uri uri;
			try
			{
				uri = new Uri(url);
			}
			catch (ArgumentNullException)
			{
				IssueBrowserEvent(BrowserEventType.UrlError);
				return null;
			}
			catch (System.UriFormatException)
			{
				IssueBrowserEvent(BrowserEventType.UrlError);
				return null;
			}

			// get settings from control or our own saved state
			if (control != null)
			{
				developerName = control.DeveloperName;
				developerKey = control.DeveloperKey;
				configFile = control.ConfigFile;
				omcFileDirectory = control.OmcFileDirectory;
			}
			// This method must close the instance if the load fails; on success the returned
			// context owns it.
			EnterpriseInstance enterpriseInstance = EnterpriseFrameworkFactory.CreateEnterpriseInstance(configFile);
			Native.Enterprise_SetDeveloperKey(enterpriseInstance.VerifiedPtr, developerName, developerKey);
			Native.SetModelLoaderTargetDir(enterpriseInstance.VerifiedPtr, omcFileDirectory);
			if (control != null)
			{
				Native.Enterprise_SetAntiAliasingEnabled(enterpriseInstance.VerifiedPtr, control.GlobalRenderSettings().AntiAliasing);
			}
			// uri.OriginalString passes the url text as given rather than its escaped form.
			bool result = Native.Enterprise_LoadModel(enterpriseInstance.VerifiedPtr, uri.OriginalString, "", "", false);

			// A failed load closes the new instance and returns null without raising UrlError, so
			// UrlError comes only from url parsing.
			if (result)
			{
				//register temp file name that was just loaded
				RegisterTempFileName(enterpriseInstance);
				// A browser wrapper is created only for its id, which is used to look up the model
				// and viewpoint roots of the new context.
				EnterpriseBrowser enterpriseBrowser = new EnterpriseBrowser(enterpriseInstance, Native.Enterprise_GetBrowser(enterpriseInstance.VerifiedPtr), this.control);
				return new EnterpriseExecutionContext(enterpriseInstance, Native.Enterprise_Browser_GetModel(enterpriseInstance.VerifiedPtr, enterpriseBrowser.id), Native.Enterprise_Browser_GetViewpoints(enterpriseInstance.VerifiedPtr, enterpriseBrowser.id));
			}
			else
			{
				Native.Enterprise_Close(enterpriseInstance.VerifiedPtr);
			}

			return null;
		}

		public void LoadURL(String url)
		{
			LoadModelAsync(url, false);
		}

		public void LoadURL(String url, bool release)
		{
			LoadModelAsync(url, release);
		}

		/// <summary>
		/// Two-call pattern: the first call passes a null buffer, and the value left in length[0]
		/// sizes the unmanaged buffer for the second call. That buffer is copied to a managed
		/// string and freed. An empty name is not forwarded to the control.
		/// </summary>
		public void RegisterTempFileName(EnterpriseInstance enterpriseInstance)
		{

			int[] length = new int[1] { 0 };
			Native.Enterprise_GetLastRegisteredTempFileName(enterpriseInstance.VerifiedPtr, (IntPtr)0, length);
			IntPtr intPtr = Marshal.AllocCoTaskMem(length[0]);
			Native.Enterprise_GetLastRegisteredTempFileName(enterpriseInstance.VerifiedPtr, intPtr, length);
			string tempFileName = Marshal.PtrToStringAnsi(intPtr);
			Marshal.FreeCoTaskMem(intPtr);
			
			if (control != null && tempFileName != "")
			{
				control.RegisterTempFile(tempFileName);
			}
		}

		/// <summary>
		/// Merges into the current native instance rather than a new one, and on success returns
		/// the existing execution context. configFile is refreshed from the control but not used
		/// here. Unlike CreateModelFromURL, the developer key and anti-aliasing are not applied.
		/// </summary>
		public Model MergeModelFromURL(String url)
		{
			if (url == null)
			{
				IssueBrowserEvent(BrowserEventType.UrlError);
				return null;
			}
			Uri uri;
			try
			{
				uri = new Uri(url);
			}
			catch (ArgumentNullException)
			{
				IssueBrowserEvent(BrowserEventType.UrlError);
				return null;
			}
			catch (System.UriFormatException)
			{
				IssueBrowserEvent(BrowserEventType.UrlError);
				return null;
			}
			// get settings from control or our own saved state
			if (control != null)
			{
				developerName = control.DeveloperName;
				developerKey = control.DeveloperKey;
				configFile = control.ConfigFile;
				omcFileDirectory = control.OmcFileDirectory;
			}

			Native.SetModelLoaderTargetDir(enterpriseInstance.VerifiedPtr, omcFileDirectory);
			bool result = Native.Enterprise_MergeModel(enterpriseInstance.VerifiedPtr, uri.OriginalString, "", "", false);
			
			if(result)
			{
				//register temp file name that was just loaded
				RegisterTempFileName(enterpriseInstance);
				return executionContext;
			}

			return null;

		}

		/// <summary>
		/// Only refreshes the control, since a merge keeps the same instance. Updated is raised
		/// only when the merge returned a model, so a failed merge raises no event here.
		/// </summary>
		public void ReplaceMergeModel(Model model)
		{
					
			if (control != null && !control.IsDisposed)
			{
				control.ResizeControl();
				control.Repaint();
			}
			if (model != null)
			{
				IssueBrowserEvent(BrowserEventType.Updated);
			}
		}

		private void MergeModelAsyncComplete(Model model)
		{
			ReplaceMergeModel(model);
		}

		/// <summary>
		/// Thread entry for merges. The url arrives as an object because of
		/// ParameterizedThreadStart, and completion returns to the control's thread as it does for
		/// loads.
		/// </summary>
		private void MergeModelAsyncStart(object data)
		{
			string url = (string)data;
			Model model = MergeModelFromURL(url);

			if (control != null && control.InvokeRequired)
			{
				control.BeginInvoke(new MethodInvoker(delegate()
				{
					MergeModelAsyncComplete(model);
				}));
			}
			else
			{
				MergeModelAsyncComplete(model);
			}
		}

		private void MergeModelAsync(String url)
		{
			if (control != null)
			{
				ParameterizedThreadStart start = new ParameterizedThreadStart(MergeModelAsyncStart);
				Thread thread = new Thread(start);
				thread.Start(url);
			}
			else
			{
				MergeModelAsyncStart(url);
			}
		}

		public void MergeURL(String url)
		{
			MergeModelAsync(url);
		}

		/// <summary>
		/// Replaces the model with null and release set. The current context is disposed, or the
		/// instance is closed when there is no model, and an empty-model instance takes its place.
		/// </summary>
		public void RelaseAll()
		{
			ReplaceModel(null, true);
		}
	}
}
