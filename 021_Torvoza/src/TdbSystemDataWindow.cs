using Torvoza.Galtenix.Classes;

public class TdbSystemDataWindow : TdbDataWindow {
	public TdbSystemDataWindow(params Vulcan.__Usual[] args) : base(args) { }

    public override bool Load(DBItem oItem, bool lSavingFirst) {
        // Items that are not systems are refused; null is refused without logging.
        if (!(oItem is TdbSystem)) {
            if (oItem != null) {
                Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: not a TdbSystem!", (Vulcan.__Usual)(object)oItem);
            }
            return false;
        }
        if (!base.Load(oItem, lSavingFirst)) {
            return false;
        }
        TdbSystem oSystem = (TdbSystem)oItem;
        this.Caption = (Vulcan.__Usual)string.Concat(oSystem.Number, " - ", oSystem.Name);
        return true;
    }
}
