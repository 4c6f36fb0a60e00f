/// <summary>
/// Holds an equipment list category's id, name and the id of its equipment list type, all set once
/// by the constructor and only readable through the properties afterwards.
/// </summary>
public class EquipmentListCategory
{
    private int nId;
    private string cName;
    private int nEquipmentListTypeId;

    public EquipmentListCategory (int nId, string cName, int nEquipmentListTypeId)
    {
        this.cName = "";
        this.nId = nId;
        this.cName = cName;
        this.nEquipmentListTypeId = nEquipmentListTypeId;
    }

    public virtual int Id
    {
        get
        {
            return nId;
        }
    }

    public virtual string Name
    {
        get
        {
            return cName;
        }
    }

    public virtual int EquipmentListTypeId
    {
        get
        {
            return nEquipmentListTypeId;
        }
    }
}
