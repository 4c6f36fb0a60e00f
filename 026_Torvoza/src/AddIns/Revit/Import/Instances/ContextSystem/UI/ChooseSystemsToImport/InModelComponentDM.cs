/*
 * Import candidate for a model component; it adds nothing to the base class except fixing the data
 * type.
 */
namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport {
  public class InModelComponentDM : ImportCandidate<IAmInModelComponent> {
    public InModelComponentDM(IAmInModelComponent data, bool canBeImported = true, bool toBeImportedByDefault = false)
      : base(data, canBeImported, toBeImportedByDefault) {
    }
  }
}
