/*
 * A push button that only adds a settable GroupElementCache reference; it passes every constructor
 * argument unchanged to PushButton.
 */
using Vulcan;
using Vulcan.VO;

using Domain.DynGui;

namespace Vo.ProjectLibrary
{
	public class RemoveGECButton : PushButton
	{
		public RemoveGECButton(params Vulcan.__Usual[] args) : base(args) { }
		protected GroupElementCache oGEC;

		public virtual GroupElementCache GroupElementCache
		{
			get
			{
				return oGEC;
			}

            set => oGEC = value;
        }
    }
}
