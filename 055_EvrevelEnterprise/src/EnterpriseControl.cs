/*
 * Hosts a native 3D renderer inside a WinForms control. Both constructors run Initialize, which
 * prepares the native layer, builds an EnterpriseBrowser over an instance with an empty model, and
 * starts a timer that invalidates the control about every 16 ms. Each paint runs Repaint, which
 * counts frames, raises UpdateStatistic with an FPS figure about once a second, and asks the
 * native side to draw into the window handle. Resize, mouse and key input are forwarded to Native
 * calls, each guarded by IsValid. Dispose releases the native rendering state and streaming
 * managers and deletes registered temporary directories.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Evrevel.Enterprise.Private;
using Evrevel.Enterprise.Private.Parametric;

namespace Evrevel.Enterprise
{
    public class EnterpriseControl : Control
    {
        /// <summary>
        /// Used as the timer interval in milliseconds (see InitializeTimer), so this is a period:
        /// 16 ms asks for roughly 62 invalidations a second.
        /// </summary>
        private const int _targetFrameRate = 16;

        /// <summary>
        /// Set once in InitializeEnterprise; IsValid checks it and its instance pointer before any
        /// native call uses them.
        /// </summary>
        private EnterpriseBrowser _browser;
        /// <summary>
        /// Gates Repaint; EnableRendering and DisableRendering change it together with the timer.
        /// </summary>
        private bool _isRendering;
        /// <summary>
        /// Frames painted in the current FPS window, which Repaint resets each time it publishes a
        /// value.
        /// </summary>
        private int _frameCount;
        /// <summary>
        /// Seconds elapsed in the current FPS window, summed from the wall-clock gaps between
        /// Repaint calls.
        /// </summary>
        private double _accumulatedRenderTime;
        /// <summary>
        /// Last published frames-per-second value; DisableRendering sets it to 0.
        /// </summary>
        private float _fps;
        private GlobalRenderSettings _globalRenderSettings;
        /// <summary>
        /// Backing delegate for the UpdateStatistic event; it is changed only under
        /// m_updateStatisticEventLock.
        /// </summary>
        protected EventHandler<StatisticEventArgs> UpdateStatisticEventHandler;
        private HighlightObjectAppearence mHighlightObjectAppearence;

        private Point _previousMousePosition = new Point();
        private System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
        private string _developerName = string.Empty;
        private string _developerKey = string.Empty;
        private string _configFile = string.Empty;
        private string omcFileDirectory = string.Empty;
        /// <summary>
        /// Starts at field initialisation, so the first FPS window also includes the time spent in
        /// Initialize.
        /// </summary>
        private DateTime _previousRenderTime = DateTime.Now;
        private readonly object m_updateStatisticEventLock = new object();

        /// <summary>
        /// Paths deleted recursively as directories when the control is disposed.
        /// </summary>
        private List<string> _tempFiles = new List<string>();

        /// <summary>
        /// Extra native instances whose streaming managers Dispose destroys before those of the
        /// main instance.
        /// </summary>
        private List<IntPtr> _enterpriseInstances = new List<IntPtr>();

        public EnterpriseControl()
        {
            Initialize();
        }

        public EnterpriseControl(string configFile)
        {
            _configFile = configFile;

            Initialize();
        }

        /// <summary>
        /// The order matters: Native.Initialize runs before the instance is created, and the timer
        /// gets its interval and Tick handler before EnableRendering switches it on. The string
        /// constructor sets _configFile before calling this, so the factory sees that path.
        /// </summary>
        private void Initialize()
        {
            _globalRenderSettings = new EnterpriseGlobalRenderSettings();

            Native.Initialize();

            InitializeEnterprise();            
            InitializeTimer();
            EnableRendering();
        }

        /// <summary>
        /// Every native-forwarding member checks this first. It is false after disposal and
        /// whenever the browser or its verified pointer is missing.
        /// </summary>
        internal bool IsValid()
        {
            return !IsDisposed && _browser != null
                && _browser.EnterpriseInstance != null
                && _browser.EnterpriseInstance.VerifiedPtr != IntPtr.Zero;
        }

        /// <summary>
        /// Each exception is swallowed so that one undeletable path does not stop deletion of the
        /// rest.
        /// </summary>
        private void _RemoveTemporaryFiles()
        {
            foreach(string tempFile in _tempFiles)
            {
                try
                {
                    System.IO.Directory.Delete(tempFile, true);
                }
                catch
                {
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is stopped first so no further Tick can invalidate the control during
            // teardown.
            if (disposing)
                _timer.Dispose();

            // Native teardown runs only on explicit disposal: close the rendering API, then
            // destroy the streaming managers of the registered instances, then those of the main
            // instance. base.Dispose comes last so IsDisposed is still false here and IsValid can
            // pass.
            if (disposing && IsValid())
            {
                Native.Enterprise_CloseRenderingAPI(_browser.EnterpriseInstance.VerifiedPtr);

                foreach(IntPtr instance in _enterpriseInstances)
                {
                    Native.Enterprise_DestroyStreamingManagers(instance);
                }

                Native.Enterprise_DestroyStreamingManagers(_browser.EnterpriseInstance.VerifiedPtr);

                _RemoveTemporaryFiles();
            }

            base.Dispose(disposing);
        }

        public Browser GetBrowser()
        {
            return _browser;
        }

        public void EnableDrawBoundingBox(bool enable)
        {
            if (IsValid())
            {
                Native.EnableDrawBoundingBox(_browser.EnterpriseInstance.VerifiedPtr, enable);
            }
        }

        public void EnableDrawNormals(bool enable)
        {
            if (IsValid())
            {
                Native.EnableDrawNormals(_browser.EnterpriseInstance.VerifiedPtr, enable);
            }
        }

        /// <summary>
        /// Returns false when the instance is not valid. Width
        /// and height are cast to unsigned, so negative sizes wrap around.
        /// </summary>
        public bool TakeScreenshot(string fileName, int width, int height)
        {
            bool rv = false;
            bool tval = false;

            if (!IsValid())
                return false;

            // The capture and the save are separate native steps; SaveScreenshot runs only if the
            // capture succeeded, and its result becomes the return value.
            tval = Native.TakeScreenshot(_browser.EnterpriseInstance.VerifiedPtr, (UInt32)width, (UInt32)height);

            if (tval)
                rv = Native.SaveScreenshot(_browser.EnterpriseInstance.VerifiedPtr, fileName, (UInt32)width, (UInt32)height);

            if(tval)
                return rv;
            else
                return false;
        }

        public bool TakeScreenshot(string fileName)
        {
            // Captures at the control's current size.
            return TakeScreenshot(fileName, Width, Height);
        }
        
        public void UpdateHighlightAppearance(bool enabled)
        {
            // Pushes each highlight material property, then applies them with the enabled flag.
            // Colour channels go from 0–255 bytes to 0–1 floats; for example, R = 128 becomes
            // about 0.502.
            if (IsValid())
            {
                Native.Enterprise_Set_Highlight_Appearance_Material_AmbientIntensity(_browser.EnterpriseInstance.VerifiedPtr, mHighlightObjectAppearence.AmbientIntensity);
                Native.Enterprise_Set_Highlight_Appearance_Material_DiffuseColor(_browser.EnterpriseInstance.VerifiedPtr, mHighlightObjectAppearence.DiffuseColor.R / 255.0f, mHighlightObjectAppearence.DiffuseColor.G / 255.0f, mHighlightObjectAppearence.DiffuseColor.B / 255.0f);
                Native.Enterprise_Set_Highlight_Appearance_Material_EmissiveColor(_browser.EnterpriseInstance.VerifiedPtr, mHighlightObjectAppearence.EmissiveColor.R / 255.0f, mHighlightObjectAppearence.EmissiveColor.G / 255.0f, mHighlightObjectAppearence.EmissiveColor.B / 255.0f);
                Native.Enterprise_Set_Highlight_Appearance_Material_Shininess(_browser.EnterpriseInstance.VerifiedPtr, mHighlightObjectAppearence.Shininess);
                Native.Enterprise_Set_Highlight_Appearance_Material_SpecularColor(_browser.EnterpriseInstance.VerifiedPtr, mHighlightObjectAppearence.SpecularColor.R / 255.0f, mHighlightObjectAppearence.SpecularColor.G / 255.0f, mHighlightObjectAppearence.SpecularColor.B / 255.0f);
                Native.Enterprise_Set_Highlight_Appearance_Material_Transparency(_browser.EnterpriseInstance.VerifiedPtr, mHighlightObjectAppearence.Transparency);
                Native.Enterprise_Update_Highlight_Appearance(_browser.EnterpriseInstance.VerifiedPtr, enabled);
            }
        }

        #region Statistics

        /// <summary>
        /// Returns the value from the last completed window of about one second. It is 0 after
        /// DisableRendering, and 0 before the first window completes.
        /// </summary>
        public float FPS()
        {
            return _fps;
        }

        public void EnableRendering()
        {
            // Invalidations from other sources still reach OnPaint, but Repaint draws only while
            // this flag is true.
            _isRendering = true;
            _timer.Enabled = true;
        }

        public void DisableRendering()
        {
            _isRendering = false;
            _timer.Enabled = false;
            _fps = 0;
        }

        public event EventHandler<StatisticEventArgs> UpdateStatistic
        {
            // Adding and removing under the lock stops concurrent subscriptions from overwriting
            // each other's combined delegate.
            add
            {
                lock (m_updateStatisticEventLock)
                {
                    UpdateStatisticEventHandler += value;
                }
            }
            remove
            {
                lock (m_updateStatisticEventLock)
                {
                    UpdateStatisticEventHandler -= value;
                }
            }

        }

        protected virtual void OnUpdateStatistic()
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot cause a null invocation.
            EventHandler<StatisticEventArgs> updateStatisticHandler = UpdateStatisticEventHandler;

            if (updateStatisticHandler != null)
            {
                updateStatisticHandler(this, new StatisticEventArgs { FPS = _fps });
            }
        }
        #endregion

        // Get Screen Position 
        public Point? GetObjectCenterInScreenCoordinates(string guid)
        {
            // Returns null when the instance is invalid, the model gives no point, or the point
            // falls outside the control or the primary screen's working area.
            Point? screen_coordinate = null;

            if (IsValid())
            {
                Point? p = GetBrowser().GetModel().GetObjectCenterInScreenCoordinates(guid);
                if(p != null)
                {
                    int x = p.Value.X;
                    // The model's Y counts up from the bottom, so it is flipped: with Height 600,
                    // a model Y of 100 becomes client y 500.
                    int y = Height - p.Value.Y;
                    if (x >= 0 && x <= Width && y >= 0 && y <= Height )
                    {
                        Point screen_point = new Point(p.Value.X, Height - p.Value.Y);
                        screen_point = PointToScreen(screen_point);

                        // The screen point is compared against 0 and against the working area's
                        // width and height; both ends are inclusive.
                        if (screen_point.X >= 0 && screen_point.Y >= 0 && screen_point.X <= Screen.PrimaryScreen.WorkingArea.Width && screen_point.Y <= Screen.PrimaryScreen.WorkingArea.Height)
                        {
                            screen_coordinate = screen_point;
                        }
                    }
                }
            }

            return screen_coordinate;
        }

        public string OmcFileDirectory
        {
            get
            {
                return omcFileDirectory;
            }
            set
            {
                omcFileDirectory = value;
            }
        }

        #region Security
        public void SetDeveloperKey(string developerName, string developerKey)
        {
            _developerName = developerName;
            // Whitespace is stripped before the key is stored. The key is forwarded to native only
            // when the instance is valid, but it is always kept for the internal properties.
            _developerKey = StringUtilities.RemoveWhitespace(developerKey);

            if (IsValid())
            {
                Native.Enterprise_SetDeveloperKey(_browser.EnterpriseInstance.VerifiedPtr, _developerName, _developerKey);
            }
        }

        internal string DeveloperName
        {
            get
            {
                return _developerName;
            }
        }

        internal string DeveloperKey
        {
            get
            {
                return _developerKey;
            }
        }

        #endregion

        #region Render

        internal void Repaint()
        {
            if (!IsValid())
                return;

            if (_isRendering)
            {
                DateTime now = DateTime.Now;
                // Adds the gap since the last call in seconds. When the total passes 1 s, FPS =
                // frames / seconds: for example, 60 frames over 1.02 s gives about 58.8. The
                // counters are then reset.
                _accumulatedRenderTime += (now - _previousRenderTime).TotalMilliseconds * 0.001;
                _previousRenderTime = now;

                if (_accumulatedRenderTime > 1)
                {
                    _fps = (float)(_frameCount / _accumulatedRenderTime);
                    OnUpdateStatistic();

                    _frameCount = 0;
                    _accumulatedRenderTime = 0;
                }

                // Counted after the window check, so the frame that closes a window is counted in
                // the next one.
                ++_frameCount;

                Native.Enterprise_RepaintWindows(_browser.EnterpriseInstance.VerifiedPtr, Handle);
            }
        }

        /// <summary>
        /// Invalidates even when the instance is invalid, so a repaint always follows a size
        /// change.
        /// </summary>
        internal void ResizeControl()
        {
            if (IsValid())
            {
                Native.Enterprise_Resize(_browser.EnterpriseInstance.VerifiedPtr, Width, Height);
            }

            Invalidate();
        }
        #endregion

        #region Initialization
        private void InitializeEnterprise()
        {
            // Initialize enterprise object
            var instance = EnterpriseFrameworkFactory.CreateEnterpriseInstanceWithEmptyModel(_configFile);

            _browser = new EnterpriseBrowser(instance, Native.Enterprise_GetBrowser(instance.VerifiedPtr), this);

            // Syncs the native viewport with the control's size as soon as the browser exists.
            ResizeControl();

            mHighlightObjectAppearence = new PHighlightObjectAppearence();

            // Entering the control selects it, so it takes keyboard focus and receives key
            // messages.
            Enter += (s, e) => { this.Select(); };
        }

        private void InitializeTimer()
        {
            _timer.Interval = _targetFrameRate;
            // Each tick only invalidates; drawing happens through OnPaint and then Repaint.
            _timer.Tick += (object sender, EventArgs e) => { Invalidate(); };
        }
        #endregion

        #region WinForms Event Handling

        protected override void OnPaint(PaintEventArgs e)
        {
            Repaint();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // We intentionally do not call the base class's implementation
            // to avoid flickering. Everything is drawn by the Enterprise SDK.
        }

        protected override void OnResize(EventArgs e)
        {
            // The native side is resized before base.OnResize raises the Resize event to
            // subscribers.
            ResizeControl();
            base.OnResize(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Clicking selects the control so later keystrokes reach it.
            Select();

            base.OnMouseDown(e);

            if (IsValid())
            {
                _previousMousePosition = new Point(e.X, e.Y);

                Native.Enterprise_MouseButtonPressed(_browser.EnterpriseInstance.VerifiedPtr, Handle, e.X, e.Y, e.Button);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (IsValid())
            {
                _previousMousePosition = new Point(e.X, e.Y);

                Native.Enterprise_MouseButtonReleased(_browser.EnterpriseInstance.VerifiedPtr, Handle, e.X, e.Y, e.Button);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (IsValid())
            {
                Native.Enterprise_MouseMove(_browser.EnterpriseInstance.VerifiedPtr, Handle, e.X, e.Y);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            Select();

            base.OnMouseDoubleClick(e);

            if (IsValid())
            {
                Native.Enterprise_MouseButtonDoubleClicked(_browser.EnterpriseInstance.VerifiedPtr, Handle, e.X, e.Y, e.Button);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            if (IsValid())
            {
                Native.Enterprise_MouseEnter(_browser.EnterpriseInstance.VerifiedPtr);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (IsValid())
            {
                Native.Enterprise_MouseLeave(_browser.EnterpriseInstance.VerifiedPtr);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Overridden to prevent the fallback behavior of scrolling the control, which otherwise happens even if the mouse
            // wheel message is handled in WndProc.
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (IsValid())
            {
                Native.Enterprise_KeyChar(_browser.EnterpriseInstance.VerifiedPtr, Handle, e.KeyChar);
            }
        }

        /// <summary>
        /// Standard Win32 message identifiers for key-down, system key-down, key-up, system key-up
        /// and mouse wheel.
        /// </summary>
        private const int WM_KEYDOWN = 0x100;
        private const int WM_SYSKEYDOWN = 0x104;
        private const int WM_KEYUP = 0x101;
        private const int WM_SYSKEYUP = 0x105;
        private const int WM_MOUSEWHEEL = 0x20A;

        /// <summary>
        /// The arithmetic shift keeps the sign of the wheel delta: a low 32-bit WParam of
        /// 0xFF880000 gives -120, and 0x00780000 gives 120.
        /// </summary>
        private static int HiWord(int value)
        {
            return (value >> 16);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Key releases are forwarded here; key presses go through ProcessCmdKey.
                case WM_KEYUP:
                case WM_SYSKEYUP:
                    {
                        if (IsValid())
                        {
                            Native.Enterprise_KeyRelease(_browser.EnterpriseInstance.VerifiedPtr, Handle, m.WParam.ToInt32());
                        }
                        break;
                    }

                case WM_MOUSEWHEEL:
                    {
                        // The wheel is forwarded only while the cursor is over the client area.
                        if (ClientRectangle.Contains(this.PointToClient(System.Windows.Forms.Control.MousePosition)))
                        {
                            // WParam goes through Int64 and is then truncated with unchecked, so
                            // on 64-bit processes the low 32 bits are taken without an overflow
                            // exception.
                            int value = HiWord(unchecked((Int32)(Int64)m.WParam));

                            if (IsValid())
                            {
                                Native.Enterprise_MouseWheel(_browser.EnterpriseInstance.VerifiedPtr, Handle, value);
                            }
                        }
                        break;
                    }
            }

            // Every message, forwarded or not, still reaches the base handler.
            base.WndProc(ref m);
        }

        protected override bool ProcessCmdKey(ref Message m, System.Windows.Forms.Keys keyData)
        {
            switch (m.Msg)
            {
                case WM_KEYDOWN:
                case WM_SYSKEYDOWN:
                    if (IsValid())
                    {
                        // WParam holds the virtual-key code; base processing still follows, so
                        // command keys keep their normal handling.
                        Native.Enterprise_KeyPress(_browser.EnterpriseInstance.VerifiedPtr, Handle, (int)m.WParam);
                    }
                    break;
            }

            return base.ProcessCmdKey(ref m, keyData);
        }
        #endregion

        #region Native Interface
        public void RegisterTempFile(string tempFile)
        {
            // The path is deleted recursively as a directory during Dispose.
            _tempFiles.Add(tempFile);
        }

        public void RegisterInstance(IntPtr instance)
        {
            // The pointer is kept only for streaming-manager destruction during Dispose.
            _enterpriseInstances.Add(instance);
        }

        public Evrevel.Enterprise.HighlightObjectAppearence HighlightObjectAppearence
        {
            get { return mHighlightObjectAppearence; }
        }

        public void AvatarRotateRoll(double angle)
        {
            if (IsValid())
            {
                Native.AvatarRotateRoll(_browser.EnterpriseInstance.VerifiedPtr, (float)angle);
            }
        }

        public void UseWideCameraInsideSceneBB(bool use)
        {
            if (IsValid())
            {
                Native.UseWideCameraInsideSceneBB(_browser.EnterpriseInstance.VerifiedPtr, use);
            }
        }

        public int GetMemoryCanUse()
        {
            // Returns 0 when the instance is invalid.
            if (!IsValid())
                return 0;

            return Native.Enterprise_GetMemoryCanUse(_browser.EnterpriseInstance.VerifiedPtr);
        }

        public void SetMemoryCanUse(int percent)
        {
            if (IsValid())
            {
                // Clamps the value to 0–70: 90 becomes 70 and -5 becomes 0. Nothing is stored when
                // the instance is invalid.
                percent = System.Math.Min(percent, 70);
                percent = System.Math.Max(percent, 0);
                Native.Enterprise_SetMemoryCanUse(_browser.EnterpriseInstance.VerifiedPtr, percent);
            }
        }
        #endregion

        public String ConfigFile
        {
            // Within this class the value is read only during construction, so changing it later
            // does not affect the instance that was already created.
            get { return _configFile; }
            set { _configFile = value; }

        }

        public GlobalRenderSettings GlobalRenderSettings()
        {
            // Returns the EnterpriseGlobalRenderSettings object created in Initialize.
            return _globalRenderSettings;
        }
    }
}
