// Stand-in for the VO GUI classes' Windows Forms bridge (VOWinFormApp, the application object that
// sees each message before dispatch, and ChildWinForm, a child window that hosts a Form): no
// message loop runs here and nothing is shown; the hosted Form is kept for the code to read.
// EnableThemingInScope (the visual-styles scope the application object is made in) has no
// activation context to enter here, so making and disposing it does nothing.
using Vulcan.VO;

namespace Vulcan
{
	public class VOWinFormApp : App
	{
		public VOWinFormApp(params __Usual[] args) : base(args) { }
		/// <summary>Asked before each message is dispatched; true lets dispatch go ahead.</summary>
		public virtual __Usual BeforeDispatch(params __Usual[] args) => true;
	}

	public class ChildWinForm : ChildAppWindow
	{
		public ChildWinForm(params __Usual[] args) : base(args) { WinForm = Obj(args, 1) as System.Windows.Forms.Form; }
		public virtual System.Windows.Forms.Form WinForm { get; set; }
	}

	public class EnableThemingInScope : System.IDisposable
	{
		public EnableThemingInScope(bool enable) { }
		public void Dispose() { }
	}
}
