/*
 * Holds a supplier's id and name, set once at construction and read through virtual properties.
 */
namespace Torvoza.Galtenix.Classes;

public class SupplierInfo
{
    private readonly int nId;
    private readonly string cName = "";

    public SupplierInfo(int nId, string cName)
    {
        this.nId = nId;
        this.cName = cName;
    }

    public virtual int Id => nId;

    public virtual string Name => cName;
}
