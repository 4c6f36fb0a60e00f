/*
 * Makes an occurrence the component of a system and turns any previous component into an ordinary
 * member. The steps run in order: the occurrence leaves the member list and is saved, then the
 * system points to it and is saved. After that, the old component joins the members, gets this
 * system as its primary system and is saved. The method returns false at the first failed save and
 * does not undo the earlier steps it took.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Domain.Services.Systems
{
    public class PromoteToSystemComponentService : IPromoteToSystemComponentService
    {
        private readonly IDbItemPersister<System> persisterSystem;
        private readonly IDbItemPersister<Occurrence> persisterOccurrence;
        private readonly IPrimarySystemService primarySystemService;

        public PromoteToSystemComponentService(IDbItemPersister<System> persisterSystem, IDbItemPersister<Occurrence> persisterOccurrence, IPrimarySystemService primarySystemService)
        {
            this.persisterSystem = persisterSystem;
            this.persisterOccurrence = persisterOccurrence;
            this.primarySystemService = primarySystemService;
        }

        public bool Promote(Occurrence occurrence, System system)
        {
            // The old component is captured before the system is reassigned below, which would
            // otherwise lose it.
            Occurrence oldSystemComponent = system.SystemComponent;

            // An occurrence is not meant to be both component and member of the same system, so it
            // is removed from the members first.
            occurrence.MemberOfSystems.Remove(system);
            if (persisterOccurrence.Save(occurrence) == false)
            {
                return false;
            }

            system.SystemComponent = occurrence;
            if (persisterSystem.Save(system) == false)
            {
                return false;
            }

            // A system with no previous component needs no demotion step.
            if (oldSystemComponent == null)
            {
                return true;
            }

            oldSystemComponent.MemberOfSystems.Add(system);
            // This is called after the Add, so the membership check in SetPrimarySystem can find
            // the system. Its return value is not checked.
            primarySystemService.SetPrimarySystem(oldSystemComponent, system);
            if (persisterOccurrence.Save(oldSystemComponent) == false)
            {
                return false;
            }

            return true;
        }
    }
}
