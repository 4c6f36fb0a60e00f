/*
 * Hosts a WPF user control in a window-framework child window through a Windows Forms form that
 * wraps an ElementHost. When the owner is a shell window, Show restores a placement saved in the
 * current user's registry and clamps it to the owner's canvas, and Close saves the placement back.
 * Resize and move events keep the hosted form sized to the canvas and refresh the host. Closing
 * runs an optional action and command first, and QueryClose lets the command veto the close.
 */
using System;
using Frontend.Infrastructure.Commands;
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;

public partial class WpfChildWindow : ChildWinForm
{
	/// <summary>
	/// VO's Init(oOwner, oUserControl): the form hosting the WPF control (WpfUserControl, Show and Resize read it),
	/// the registry key its placement is saved under (the control's class) and the handler a view model's
	/// close request calls.
	/// </summary>
	public WpfChildWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// Without a second argument that is a UserControl, WinForm and cWindowKey remain unset,
		// and the members that cast WinForm would fail.
		System.Windows.Controls.UserControl oUserControl = args.Length > 1 ? __Usual.ToObject(args[1]) as System.Windows.Controls.UserControl : null;
		if (oUserControl != null)
		{
			WinForm = new WpfWindowsForm(oUserControl);
			cWindowKey = oUserControl.GetType().Name;
		}
		oWindowCloseEventHandler = new EventHandler(CloseWindow);
	}
	private const uint HKEY_CURRENT_USER = 0x80000001;
	private const uint WM_MOVE = 0x0003;

	private Action oCloseAction;
	private DelegateCommand oCloseCommand;
	private EventHandler oWindowCloseEventHandler;

	private string cWindowKey;

	protected bool lIgnoreRegistry;

	public virtual Action CloseAction
	{
		set { oCloseAction = value; }
	}

	public virtual void CloseWindow(object oSender, EventArgs oArgs)
	{
		this.EndWindow();
	}

	public virtual EventHandler WindowCloseEventHandler
	{
		get { return oWindowCloseEventHandler; }
	}

	public virtual DelegateCommand CloseCommand
	{
		set { oCloseCommand = value; }
	}

	public virtual System.Windows.Controls.UserControl WpfUserControl
	{
		get
		{
			return ((WpfWindowsForm)WinForm).oHost.Child as System.Windows.Controls.UserControl;
		}
	}

	public override unsafe __Usual Close(params __Usual[] aArgs)
	{
		// Runs the close action, then the close command, and only then saves the placement and
		// calls the base close.
		__Usual oEvent = aArgs != null && aArgs.Length > 0 ? aArgs[0] : default(__Usual);

		if (oCloseAction != null)
		{
			oCloseAction();
		}

		if (oCloseCommand != null)
		{
			oCloseCommand.Execute(new EventArgs());
		}

		// Saves the placement only when the owner is a shell window, the window is neither
		// maximized nor minimized nor an image window, and both dimensions are positive. Unlike
		// Show, it does not check lIgnoreRegistry.
		if (RT.IsInstanceOf(__Usual.ToObject(this.Owner), "SHELLWINDOW"))
		{
			if (!(bool)this.IsZoomed())
			{
				if (!(bool)this.IsIconic())
				{
					if (!RT.IsInstanceOf(this, "IMAGEWINDOW"))
					{
						if ((int)RT.IVarGet(__Usual.ToObject(this.Size), "Width") > 0 && (int)RT.IVarGet(__Usual.ToObject(this.Size), "Height") > 0)
						{
							Vo.Library.FabRegistry oRegistry = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);

							oRegistry.WriteInt(cWindowKey, "OriginX", (int)RT.IVarGet(__Usual.ToObject(this.Origin), "X"));
							oRegistry.WriteInt(cWindowKey, "OriginY", (int)RT.IVarGet(__Usual.ToObject(this.Origin), "Y"));
							oRegistry.WriteInt(cWindowKey, "Width", (int)RT.IVarGet(__Usual.ToObject(this.Size), "Width"));
							oRegistry.WriteInt(cWindowKey, "Height", (int)RT.IVarGet(__Usual.ToObject(this.Size), "Height"));
						}
					}
				}
			}
		}

		return base.Close(oEvent);
	}

	public override __Usual QueryClose(params __Usual[] aArgs)
	{
		bool lCanClose = true;
		if (oCloseCommand != null)
		{
			// With no command set, the close is always allowed.
			lCanClose = oCloseCommand.CanExecute(null);
		}

		return lCanClose;
	}

	public override unsafe __Usual Show(params __Usual[] aArgs)
	{
		__Usual kShowState = aArgs != null && aArgs.Length > 0 ? aArgs[0] : default(__Usual);

		// Restores the placement only for non-image windows owned by a shell window, and only when
		// lIgnoreRegistry is not set.
		if (!RT.IsInstanceOf(this, "IMAGEWINDOW") && RT.IsInstanceOf(__Usual.ToObject(this.Owner), "SHELLWINDOW") && !lIgnoreRegistry)
		{
			int X;
			int Y;
			int W;
			int H;

			Vo.Library.FabRegistry oRegistry = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);

			if (oRegistry.KeyExist(cWindowKey))
			{
				X = oRegistry.GetInt(cWindowKey, "OriginX", 0);
				Y = oRegistry.GetInt(cWindowKey, "OriginY", 0);
				W = oRegistry.GetInt(cWindowKey, "Width", 0);
				H = oRegistry.GetInt(cWindowKey, "Height", 0);
			}
			else
			{
				X = (int)RT.IVarGet(__Usual.ToObject(this.Origin), "x");
				Y = (int)RT.IVarGet(__Usual.ToObject(this.Origin), "y");
				W = (int)RT.IVarGet(__Usual.ToObject(this.Size), "width");
				H = (int)RT.IVarGet(__Usual.ToObject(this.Size), "height");
			}

			int maxW = (int)RT.IVarGet(__Usual.ToObject(RT.IVarGet(__Usual.ToObject(this.Owner), "CanvasArea")), "width");
			int maxH = (int)RT.IVarGet(__Usual.ToObject(RT.IVarGet(__Usual.ToObject(this.Owner), "CanvasArea")), "height");

			// Position values are raised to at least 0 and size values to at least 50 before
			// fitting to the owner's canvas.
			Y = Math.Max(Y, 0);
			X = Math.Max(X, 0);
			W = Math.Max(W, 50);
			H = Math.Max(H, 50);

			// Example: with canvas width 800, X 700 and W 300, X moves back to 500; with W 900, X
			// becomes 0 and W is cut to 800. The vertical check below works the same way.
			if (X + W > maxW)
			{
				if (W <= maxW)
				{
					X = X - (X + W - maxW);
				}
				else
				{
					X = 0;
					W = maxW;
				}
			}

			if (Y + H > maxH)
			{
				if (H <= maxH)
				{
					Y = Y - (Y + H - maxH);
				}
				else
				{
					Y = 0;
					H = maxH;
				}
			}

			this.Origin = new Point(X, Y);
			this.Size = new Dimension(W, H);

			((WpfWindowsForm)WinForm).Size = new System.Drawing.Size((int)RT.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"), (int)RT.IVarGet(__Usual.ToObject(this.CanvasArea), "Height"));
			((WpfWindowsForm)WinForm).oHost.Refresh();
		}

		return base.Show(kShowState);
	}

	public override __Usual Resize(params __Usual[] aArgs)
	{
		__Usual oResizeEvent = aArgs != null && aArgs.Length > 0 ? aArgs[0] : default(__Usual);

		__Usual oRet = base.Resize(oResizeEvent);

		// Resizes the hosted form only when its size differs from the canvas area after the base
		// resize.
		if (WinForm != null && (WinForm.Size.Width != (int)RT.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") || WinForm.Size.Height != (int)RT.IVarGet(__Usual.ToObject(this.CanvasArea), "Height")))
		{
			WinForm.Size = new System.Drawing.Size((int)RT.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"), (int)RT.IVarGet(__Usual.ToObject(this.CanvasArea), "Height"));
		}

		return oRet;
	}

	public override __Usual Dispatch(params __Usual[] aArgs)
	{
		__Usual oE = aArgs != null && aArgs.Length > 0 ? aArgs[0] : default(__Usual);

		Event oEvent = (Event)__Usual.ToObject(oE);

		// Refreshes the host on each move so the WPF content is redrawn at its new position.
		if (oEvent.Message == WM_MOVE && WinForm != null)
		{
			((WpfWindowsForm)WinForm).oHost.Refresh();
		}

		return base.Dispatch(oEvent);
	}
}
