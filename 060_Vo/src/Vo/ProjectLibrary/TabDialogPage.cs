/*
 * Base class for pages of a tab dialog. Its export, save and draw members do nothing and report
 * success, while Load reports false and HasChanged reports no change, so a subclass overrides only
 * what it supports. Destroy tears down the page's menus before the base destroy.
 */
using Vulcan;
using Vulcan.VO;
using Vo.Library;

namespace Vo.ProjectLibrary
{
	public class TabDialogPage : DialogWindow, IExport2Excel, IExport2Word
	{
		public TabDialogPage(params Vulcan.__Usual[] args) : base(args) { }
		/// <summary>
		/// Never set in this class; ControlsDrawn exposes whatever a subclass stores here.
		/// </summary>
		protected bool lControlsDrawn;

		public virtual bool ControlsDrawn
		{
			get { return lControlsDrawn; }
		}

		public override __Usual Destroy(params __Usual[] _p)
		{
			// Each menu is destroyed and then cleared, so a second Destroy call skips it.
			if (__Usual.ToObject(ContextMenu) != null)
			{
				VulcanRTFuncs.Functions.__InternalSend(ContextMenu, "Destroy");
				ContextMenu = (__Usual) (object) null;
			}

			if (__Usual.ToObject(Menu) != null)
			{
				VulcanRTFuncs.Functions.__InternalSend(Menu, "Destroy");
				Menu = (__Usual) (object) null;
			}

			return base.Destroy();
		}

		public virtual bool DoExport2Word(WordListWriter oWriter, int nHeaderStyle)
		{
			return true;
		}

		public virtual bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle)
		{
			return true;
		}

		public virtual bool Export2Excel()
		{
			return true;
		}

		public virtual bool Export2Word()
		{
			return true;
		}

		public virtual void DrawControls(params __Usual[] _p)
		{
		}

		public virtual bool HasChanged
		{
			get { return false; }
		}

		public virtual bool Load(Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager, bool lForceReload)
		{
			return false;
		}

		public override __Usual MouseButtonDown(params __Usual[] _p)
		{
			__Usual oME = _p==null || _p.Length<1 ? __Usual._NIL : _p[0];

			// The page takes focus on a click before the base handles the button.
			SetFocus();
			return base.MouseButtonDown(oME);
		}

		public virtual __Usual MarkElements
		{
			set { }
		}

		public virtual bool Save(params __Usual[] _p)
		{
			return true;
		}

		public virtual void SetFirstTabControl(params __Usual[] _p)
		{
		}

		public virtual void SetReadOnly(bool lValue)
		{
		}
	}
}
