/// <summary>
/// Individual list for agreements that blocks deleting and editing while the level item's Locked
/// value is true, showing an information box instead.
/// </summary>
public class AgreementIndividualWindow : IndividualWindow {
[Vulcan.Internal.ClipperCallingConvention(new System.String[] { })]
public override void Delete(params Vulcan.__Usual[] __clipParams) {
unchecked {
if ((System.Boolean)VulcanRTFuncs.Functions.IVarGet((object)this.oLevelItem, "Locked")) {
Library.Functions.InformationBox(Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
}else {
base.Delete();
}
}
}

public override Torvoza.Galtenix.Classes.DBRecord Properties(Torvoza.Galtenix.Classes.DBRecord oItem) {
unchecked {
Torvoza.Galtenix.Classes.DBRecord RetVal;
// Locked is read by name through IVarGet and cast to Boolean; when it is set, no dialog opens and
// null is returned.
if ((System.Boolean)VulcanRTFuncs.Functions.IVarGet((object)this.oLevelItem, "Locked")) {
Library.Functions.InformationBox(Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
RetVal = null;
}else {
RetVal = base.Properties(oItem);
}
return RetVal;
}
}
}
