/*
 * Loads a pairing of a person and an organization, with its roles, from a data row. Two columns
 * hold the ids of single instances and one holds the id of a role aggregate. Each non-null id
 * becomes a handle kept in a private field. The matching property resolves that handle through the
 * object store on each read and returns null when the column was null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPersonAndOrganization : Torvoza.Edm.EdmInstance, IfcActorSelect, IfcObjectReferenceSelect, ISelectClass
  {
    private IfcPerson refThePerson;
    private IfcOrganization refTheOrganization;
    private Torvoza.Edm.EdmAggregate<IfcActorRole> aggRoles;
    public IfcPerson ThePerson 
    {
      get 
      {
        if(refThePerson == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<IfcPerson>(refThePerson);
      } 
    }
    public IfcOrganization TheOrganization 
    {
      get 
      {
        if(refTheOrganization == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<IfcOrganization>(refTheOrganization);
      } 
    }
    public Torvoza.Edm.EdmAggregate<IfcActorRole> Roles 
    {
      get 
      {
        if(aggRoles == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcActorRole>>(aggRoles);
      } 
    }
    /// <summary>
    /// There is no base call because the type derives from EdmInstance directly, so these three id
    /// columns are all it reads.
    /// </summary>
    protected override void LoadValues(System.Data.DataRow row)
    {
      int? _thePerson = row.Field<int?>("ThePerson");
      if (_thePerson != null)
      {
        this.refThePerson = this.ObjectStore.Get<IfcPerson>((int)_thePerson, false);
      }
      int? _theOrganization = row.Field<int?>("TheOrganization");
      if (_theOrganization != null)
      {
        this.refTheOrganization = this.ObjectStore.Get<IfcOrganization>((int)_theOrganization, false);
      }
      int? _roles = row.Field<int?>("Roles");
      if (_roles != null)
      {
        this.aggRoles = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcActorRole>>((int)_roles, false);
      }
    }
  }
}
