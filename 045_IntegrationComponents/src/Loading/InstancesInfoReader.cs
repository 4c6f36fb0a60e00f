/*
 * Fetches modelled instances by external ID and maps each through a supplied function; the static
 * Create infers both generic types from its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;

namespace Integration.Components.Loading
{
  public class InstancesInfoReader
  {
    public static InstancesInfoReader<TNative, TRead> Create<TNative, TRead>(IModelledInstancesRepository<TNative> repo, Func<TNative, TRead> mapFunc)
    {
      return new InstancesInfoReader<TNative, TRead>(repo, mapFunc);
    }
  }

  public class InstancesInfoReader<TNative, TRead> : IInstancesInfoReader<TRead>
  {
    private readonly IModelledInstancesRepository<TNative> _repo;
    private readonly Func<TNative, TRead> _mapFunc;

    public InstancesInfoReader(IModelledInstancesRepository<TNative> repo, Func<TNative, TRead> mapFunc)
    {
      _repo = repo;
      _mapFunc = mapFunc;
    }

    public IEnumerable<TRead> GetByExtId(IEnumerable<string> extIds)
    {
      // Strings are cast to ModelledInstanceExtId, and only entries with status Existing are kept.
      // Each one is fetched again by its ID before mapping; those steps are deferred and run again
      // on each enumeration.
      var result = _repo.GetByExtIds(extIds.Select(x => (ModelledInstanceExtId)x))
        .Where(x => x.Item.Status == RequestStatus.Existing)
        .Select(x => _mapFunc.Invoke(_repo.GetByID(x.Item.Id)));
      return result;
    }
  }
}
