/*
 * Import candidate for one model system, linked through BelongsTo to its aggregate. It is
 * importable only while that aggregate has a component, a planned base component or a
 * classification. Otherwise ToBeImported reads false, but the stored choice is kept.
 */
namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport {
  public class InModelSystemDM : ImportCandidate<IAmInModelSystem> {
    private InModelSystemsAggregate parentNode;

    public InModelSystemDM(IAmInModelSystem data, bool canBeImported = true, bool toBeImportedByDefault = false)
      : base(data, canBeImported, toBeImportedByDefault) {
    }

    public InModelSystemDM BelongsTo(InModelSystemsAggregate systemGroup) {
      parentNode = systemGroup;
      return this;
    }

    public override bool ToBeImported {
      get { return toBeImportedImpl && CanBeImported; }
      set { toBeImportedImpl = value; }
    }

    public override bool CanBeImported {
      get { return canBeImportedImpl && (parentNode.BaseCmpMaybe.HasValue || parentNode.ClassificationMaybe.HasValue || parentNode.BaseCmpPlannedMaybe.HasValue); }
    }
  }
}
