/*
 * Manages the model shown by a browser and the native engine instance behind it. Loading a URL
 * builds a fresh engine instance and model through CreateModelFromURL. ReplaceModel then closes or
 * releases the old instance, adopts the new one and reattaches rendering to the hosting control.
 * Merging loads extra content into the current instance and keeps the current model. When a
 * control is present, loads and merges run on a worker thread and their completion is posted back
 * to the control's thread. Without a control, everything runs synchronously on the caller's
 * thread. Listeners learn of progress through Shutdown, Initialized, Updated and UrlError events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using Evrevel.Enterprise.Private.Parametric;
using Evrevel.Enterprise.Private;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class EnterpriseBrowser : BaseObject, Browser
    {
        /// <summary>
        /// The model currently shown. It is null before the first load and after RelaseAll, and
        /// ReplaceModel uses that null to decide whether to close the native instance outright.
        /// </summary>
        private Model executionContext = null;

        /// <summary>
        /// Null in the headless constructor. Every branch that touches windows, threads or
        /// temp-file registration checks this field first.
        /// </summary>
        private EnterpriseControl control;


        internal String DeveloperName
        {
            get { return developerName; }
        }

        internal String DeveloperKey
        {
            get { return developerKey; }
        }

        private event BrowserEventHandler browserChanged;

        /// <summary>
        /// Used with a hosting control. Credentials, config file and loader directory are copied
        /// from the control at each load or merge rather than stored here.
        /// </summary>
        public EnterpriseBrowser(EnterpriseInstance enterpriseInstance, Int32 id, EnterpriseControl control) : base(enterpriseInstance, id)
        {
            this.control = control;
        }

        public EnterpriseBrowser(EnterpriseInstance enterpriseInstance, Int32 id, String developerName, String developerKey, String configFile) : base(enterpriseInstance, id)
        {
            this.developerName = developerName;
            // Whitespace is stripped from the key before it is stored.
            this.developerKey = StringUtilities.RemoveWhitespace(developerKey);
            this.configFile = configFile;
            control = null;
        }

        private void IssueBrowserEvent(BrowserEventType eventType)
        {
            if (browserChanged != null)
            {
                browserChanged(this, new BrowserEventArgs(eventType));
            }
        }

        private String developerName = String.Empty;
        private String developerKey = String.Empty;
        private String configFile = String.Empty;
        private String omcFileDirectory = String.Empty;

        List<Model> executionContexts = new List<Model>();

        private void LoadModelAsync(String url, Boolean release)
        {
            LoadModelAsyncStartData loadModelAsyncStartData = new LoadModelAsyncStartData() { _url = url, _release = release };

            // With a control, the load runs on a new thread so the UI stays responsive; without
            // one, the caller blocks until the load and replacement finish.
            if (control != null)
            {
                ParameterizedThreadStart parameterizedThreadStart = new ParameterizedThreadStart(LoadModelAsyncStart);
                Thread thread = new Thread(parameterizedThreadStart);
                thread.Start(loadModelAsyncStartData);
            }
            else
            {
                LoadModelAsyncStart(loadModelAsyncStartData);
            }
        }

        private void LoadModelAsyncStart(Object data)
        {
            LoadModelAsyncStartData loadModelAsyncStartData = (LoadModelAsyncStartData)data;
            String url = loadModelAsyncStartData._url;
            Boolean release = loadModelAsyncStartData._release;
            Model model = CreateModelFromURL(url);

            // Replacing the model touches the control's window handle, so when the load ran on a
            // worker thread, completion is posted back to the control's thread with BeginInvoke.
            if ((control != null) && (control.InvokeRequired))
            {
                control.BeginInvoke((MethodInvoker)(() => { LoadModelAsyncComplete(model, release); }));
            }
            else
            {
                LoadModelAsyncComplete(model, release);
            }
        }

        private void LoadModelAsyncComplete(Model model, Boolean release)
        {
            ReplaceModel(model, release);
        }

        #region Private class
        class LoadModelAsyncStartData
        {
            public String _url = String.Empty;
            public Boolean _release = false;
        }

        #endregion

        #region Browser interface implementation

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
            return executionContext;
        }

        public void ReplaceModel(Model model)
        {
            ReplaceModel(model, false);
        }

        public void ReplaceModel(Model model, Boolean release)
        {
            // Listeners get Shutdown before the native rendering is torn down. The order is: close
            // rendering, drop the old instance, adopt the new one, reinitialise rendering.
            IssueBrowserEvent(BrowserEventType.Shutdown);

            IntPtr browserPtr = enterpriseInstance.VerifiedPtr;
            Native.Enterprise_CloseRenderingAPI(browserPtr);
            // With no current model the old instance is closed. With release, the old model is
            // disposed. Otherwise, if the control is still alive, the old instance pointer is
            // handed to the control.
            if (executionContext == null)
            {
                Native.Enterprise_Close(browserPtr);
            }
            else if (release)
            {
                executionContext.Dispose();
            }
            else if ((control != null) && (!control.IsDisposed))
            {
                control.RegisterInstance(browserPtr);
            }

            executionContext = model;

            if (model == null)
            {
                // A null model makes this browser adopt a new empty-model instance built from
                // configFile, so the browser always holds a live instance afterwards.
                enterpriseInstance = EnterpriseFrameworkFactory.CreateEnterpriseInstanceWithEmptyModel(configFile);
            }
            else
            {
                enterpriseInstance = ((EnterpriseExecutionContext)model).EnterpriseInstance;
            }

            // The browser id is reread from whichever instance is now current, so later native
            // calls that take this id use the new instance.
            id = Native.Enterprise_GetBrowser(enterpriseInstance.VerifiedPtr);

            if ((control != null) && (!control.IsDisposed))
            {
                Native.Enterprise_InitRenderingAPI(enterpriseInstance.VerifiedPtr, control.Handle);
                control.ResizeControl();
                control.Repaint();
            }

            // Initialized is raised only for a real model; replacing with null, as RelaseAll does,
            // raises only Shutdown.
            if (model != null)
                IssueBrowserEvent(BrowserEventType.Initialized);
        }

        public Model CreateModelFromURL(String url)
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
            catch (System.ArgumentNullException argumentNullException)
            {
                IssueBrowserEvent(BrowserEventType.UrlError);
                return null;
            }
            catch (UriFormatException uriFormatException)
            {
                IssueBrowserEvent(BrowserEventType.UrlError);
                return null;
            }

            // The control's current credentials, config file and loader directory override the
            // stored ones, and are also written back into these fields.
            if (control != null)
            {
                developerName = control.DeveloperName;
                developerKey = control.DeveloperKey;
                configFile = control.ConfigFile;
                omcFileDirectory = control.OmcFileDirectory;
            }

            // Each load gets its own engine instance. On success, a browser wrapper is built only
            // to obtain the native browser id that the model and viewpoints are read through. On
            // failure, the new instance is closed and null is returned.
            EnterpriseInstance enterpriseInstance = EnterpriseFrameworkFactory.CreateEnterpriseInstance(configFile);
            Native.Enterprise_SetDeveloperKey(enterpriseInstance.VerifiedPtr, developerName, developerKey);
            Native.SetModelLoaderTargetDir(enterpriseInstance.VerifiedPtr, omcFileDirectory);
            if (control != null)
                Native.Enterprise_SetAntiAliasingEnabled(enterpriseInstance.VerifiedPtr, control.GlobalRenderSettings().AntiAliasing);
            Boolean success = Native.Enterprise_LoadModel(enterpriseInstance.VerifiedPtr, uri.OriginalString, String.Empty, String.Empty, false);

            if (success)
            {
                RegisterTempFileName(enterpriseInstance);
                EnterpriseBrowser enterpriseBrowser = new EnterpriseBrowser(enterpriseInstance, Native.Enterprise_GetBrowser(enterpriseInstance.VerifiedPtr), control);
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

        public void LoadURL(String url, Boolean release)
        {
            LoadModelAsync(url , release);
        }

        public void RegisterTempFileName(EnterpriseInstance enterpriseInstance)
        {
            String tempfileName;
            Int32[] tabLen = new Int32[1];
            tabLen[0] = 0;
            IntPtr ptr;
            // The first call passes a zero pointer to get the required buffer length in tabLen.
            // The second call fills a buffer of that size, and the buffer is freed once the ANSI
            // string has been copied out.
            Native.Enterprise_GetLastRegisteredTempFileName(enterpriseInstance.VerifiedPtr, (IntPtr)0, tabLen);
            ptr = Marshal.AllocCoTaskMem(tabLen[0]);
            Native.Enterprise_GetLastRegisteredTempFileName(enterpriseInstance.VerifiedPtr, ptr, tabLen);
            tempfileName = Marshal.PtrToStringAnsi(ptr);
            Marshal.FreeCoTaskMem(ptr);

            // The name is passed to the control only when a control exists and the name is not
            // empty.
            if ((control != null) && (tempfileName != ""))
            {
                control.RegisterTempFile(tempfileName);
            }
        }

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
            catch (ArgumentNullException argumentNullException)
            {
                IssueBrowserEvent(BrowserEventType.UrlError);
                return null;
            }
            catch (UriFormatException uriFormatException)
            {
                IssueBrowserEvent(BrowserEventType.UrlError);
                return null;
            }

            if (control != null)
            {
                developerName = control.DeveloperName;
                developerKey = control.DeveloperKey;
                configFile = control.ConfigFile;
                omcFileDirectory = control.OmcFileDirectory;
            }

            // Unlike a load, a merge reuses the current instance. On success it returns the
            // existing model, which is null if nothing was loaded before.
            Native.SetModelLoaderTargetDir(enterpriseInstance.VerifiedPtr, omcFileDirectory);
            Boolean success = Native.Enterprise_MergeModel(enterpriseInstance.VerifiedPtr, uri.OriginalString, String.Empty, String.Empty, false);

            if (success)
            {
                RegisterTempFileName(enterpriseInstance);
                return executionContext;
            }

            // On failure the current instance stays open because the browser and model still use it.
            return null;
        }

        public void ReplaceMergeModel(Model model)
        {
            // A merge keeps the current model and engine instance, so completing it only repaints
            // and, for a non-null result, raises Updated.
            if ((control != null) && (!control.IsDisposed))
            {
                control.ResizeControl();
                control.Repaint();
            }

            if (model != null)
                IssueBrowserEvent(BrowserEventType.Updated);
        }

        private void MergeModelAsyncComplete(Model model)
        {
            ReplaceMergeModel(model);
        }

        private void MergeModelAsyncStart(Object data)
        {
            String url = (String)data;
            Model model = MergeModelFromURL(url);

            // Completion is posted back to the control's thread in the same way as in
            // LoadModelAsyncStart.
            if ((control != null) && (control.InvokeRequired))
            {
                control.BeginInvoke((MethodInvoker)(() => { MergeModelAsyncComplete(model); }));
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
                ParameterizedThreadStart parameterizedThreadStart = new ParameterizedThreadStart(MergeModelAsyncStart);
                Thread thread = new Thread(parameterizedThreadStart);
                thread.Start(url);
            }
            else
                MergeModelAsyncStart(url);
        }

        public void MergeURL(String url)
        {
            MergeModelAsync(url);
        }

        public void RelaseAll()
        {
            // Disposes the current model, or closes the instance if there is none, and leaves the
            // browser on a fresh empty-model instance.
            ReplaceModel(null, true);
        }

        #endregion

        /// <summary>
        /// Acts on the instance currently held, which changes after every ReplaceModel.
        /// </summary>
        public void Set3DActive()
        {
            Native.Enterprise_Set3DActive(enterpriseInstance.VerifiedPtr);
        }

        public void Set2DActive()
        {
            Native.Enterprise_Set2DActive(enterpriseInstance.VerifiedPtr);
        }

        public Boolean Is3DActive()
        {
            return Native.Enterprise_Is3DActive(enterpriseInstance.VerifiedPtr);
        }
    }
}
