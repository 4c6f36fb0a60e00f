/*
 * Loads a person record from a data row and exposes its multi-valued parts as aggregates. Three
 * text columns become the identifier and the names. Six further columns hold integer ids, which
 * LoadValues turns into aggregate handles through the object store. Each public aggregate property
 * returns null when its id column was null, and otherwise resolves its handle through the store
 * again on each read. The class derives from EdmInstance directly and makes no base call, so only
 * the columns named here are read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPerson : Torvoza.Edm.EdmInstance, IfcActorSelect, IfcObjectReferenceSelect, ISelectClass
  {
    /// <summary>
    /// Only LoadValues sets these handles. Each stays null when its column holds null, which is why
    /// the matching getter returns null.
    /// </summary>
    private Torvoza.Edm.EdmAggregate<IfcLabel> aggMiddleNames;
    private Torvoza.Edm.EdmAggregate<IfcLabel> aggPrefixTitles;
    private Torvoza.Edm.EdmAggregate<IfcLabel> aggSuffixTitles;
    private Torvoza.Edm.EdmAggregate<IfcActorRole> aggRoles;
    private Torvoza.Edm.EdmAggregate<IfcAddress> aggAddresses;
    /// <summary>
    /// Read through EngagedIn. Like the other getters, it does not keep the resolved aggregate and
    /// asks the store again on each access.
    /// </summary>
    private Torvoza.Edm.EdmAggregate<IfcPersonAndOrganization> invAggEngagedIn;
    public IfcIdentifier Id { get; private set; }
    public IfcLabel FamilyName { get; private set; }
    public IfcLabel GivenName { get; private set; }
    public Torvoza.Edm.EdmAggregate<IfcLabel> MiddleNames 
    {
      get 
      {
        if(aggMiddleNames == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcLabel>>(aggMiddleNames);
      } 
    }
    public Torvoza.Edm.EdmAggregate<IfcLabel> PrefixTitles 
    {
      get 
      {
        if(aggPrefixTitles == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcLabel>>(aggPrefixTitles);
      } 
    }
    public Torvoza.Edm.EdmAggregate<IfcLabel> SuffixTitles 
    {
      get 
      {
        if(aggSuffixTitles == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcLabel>>(aggSuffixTitles);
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
    public Torvoza.Edm.EdmAggregate<IfcAddress> Addresses 
    {
      get 
      {
        if(aggAddresses == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcAddress>>(aggAddresses);
      } 
    }
    public Torvoza.Edm.EdmAggregate<IfcPersonAndOrganization> EngagedIn 
    {
      get 
      {
        if(invAggEngagedIn == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcPersonAndOrganization>>(invAggEngagedIn);
      } 
    }
    /// <summary>
    /// Columns are read by name, so a row missing any of these nine columns makes Field throw. A
    /// DBNull text column yields a null name.
    /// </summary>
    protected override void LoadValues(System.Data.DataRow row)
    {
      this.Id = row.Field<string>("Id");
      this.FamilyName = row.Field<string>("FamilyName");
      this.GivenName = row.Field<string>("GivenName");
      // A null id means the person has no middle names aggregate at all, so MiddleNames returns
      // null rather than an empty aggregate. The cast to int runs only inside this check, where a
      // value is present.
      int? _middleNames = row.Field<int?>("MiddleNames");
      if (_middleNames != null)
      {
        this.aggMiddleNames = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcLabel>>((int)_middleNames, false);
      }
      int? _prefixTitles = row.Field<int?>("PrefixTitles");
      if (_prefixTitles != null)
      {
        this.aggPrefixTitles = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcLabel>>((int)_prefixTitles, false);
      }
      int? _suffixTitles = row.Field<int?>("SuffixTitles");
      if (_suffixTitles != null)
      {
        this.aggSuffixTitles = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcLabel>>((int)_suffixTitles, false);
      }
      int? _roles = row.Field<int?>("Roles");
      if (_roles != null)
      {
        this.aggRoles = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcActorRole>>((int)_roles, false);
      }
      int? _addresses = row.Field<int?>("Addresses");
      if (_addresses != null)
      {
        this.aggAddresses = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcAddress>>((int)_addresses, false);
      }
      int? _engagedIn = row.Field<int?>("EngagedIn");
      if (_engagedIn != null)
      {
        this.invAggEngagedIn = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcPersonAndOrganization>>((int)_engagedIn, false);
      }
    }
  }
}
