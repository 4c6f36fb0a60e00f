/*
 * Edits the note text of one AbstractRoom in the oMLE control and compares it with the room's Note
 * to decide whether a prompt or a save is needed.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vo.Library;
using Vulcan;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

namespace JrxmlUI
{
	public class RoomYellowNoteWindow : YellowLabelWindow
	{
		public RoomYellowNoteWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected AbstractRoom oRoom;

		public virtual bool HasChanged
		{
			get
			{
				return ((!Functions.Empty(__Usual.op_Implicit(oRoom))) && (!Library.Functions.StrEquals((string)oMLE.TextValue, oRoom.Note)));
			}
		}

		public override __Usual QueryClose(params __Usual[] _)
		{
			if (HasChanged)
			{
				if (Library.Functions.YesNoBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), this))
				{
					Save();
				}
				else
				{
					Load(oRoom, true);
				}
			}
			// Closing is never refused: the user either saves the changes or discards them through
			// a forced reload.
			return true;
		}

		public virtual bool Load(AbstractRoom oRoom, bool lForceReload)
		{
			bool result;
			if (Functions.Empty(__Usual.op_Implicit(oRoom)))
			{
				this.oRoom = null;
				oMLE.TextValue = "";
				result = false;
			}
			else
			{
				// The same room without lForceReload keeps the text already in the control, so
				// unsaved edits stay.
				if (((object)this.oRoom != (object)oRoom) || lForceReload)
				{
					this.oRoom = oRoom;
					oMLE.TextValue = this.oRoom.Note;
				}
				result = true;
			}
			return result;
		}

		public override __Usual Save(params __Usual[] _)
		{
			__Usual result;
			if (this.HasChanged)
			{
				// Only changed text is written; the room is then saved as a DBRecord and true is
				// returned.
				oRoom.Note = (string)oMLE.TextValue;
				((DBRecord)oRoom).Save();
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
	}
}
