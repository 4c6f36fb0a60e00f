using Domain.DynGui;


namespace Desktop.Reports.CustomSources
{
  namespace Midafen
    {
    /// <summary>
    /// Reads dynamic field rows from tdb_export_dyn_gui_view; the id column is a single string key,
    /// matching MidafenSystemOrComponent.Id.
    /// </summary>
    internal class MidafenSystemOrComponentDataMapper : DynGuiDataMapper<MidafenSystemOrComponentData>
        {
        public MidafenSystemOrComponentDataMapper()
        : base("tdb_export_dyn_gui_view")
        {
        this.BelongsTo<MidafenSystemOrComponent>("id")
        .BindTo(x => x.MidafenSystemOrComponent)
        .ForeignKeyType(new Infrastructure.AttributeType(Infrastructure.AttributeStorageType.Single, Infrastructure.AttributeDataType.String));
        }
        }
    }
}
