/// <summary>
/// Passes the level item to the contained IndividualWindow before loading, and always loads with a
/// forced reload whatever lForceReload says.
/// </summary>
public class IndividualSplitWindow : PurchaseOccurrenceSplitWindow {
public override System.Boolean Load(Torvoza.Galtenix.Classes.LevelItem oLI, System.Boolean lForceReload) {
unchecked {
System.Boolean RetVal;
IndividualWindow win;
win = (IndividualWindow)(object)this.oOccurrenceWin;
win.LevelItem = oLI;
RetVal = base.Load(oLI, true);
return RetVal;
}
}
}
