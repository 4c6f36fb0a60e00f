/*
 * Collects everything on the modelled side of a link: the instance and its linked article, room,
 * space and system. Each starts at an empty, Unknown default rather than null.
 */
using Integration.Concepts;
using Integration.Components.Updating;
using Integration.Components.Updating.Occurrences;

namespace Integration.Components
{
    public class ModelledLink
    {
        public ModelledLink()
        {
            Instance = new ModelledInstanceInfo
            {
                Id = Concepts.ModelledInstanceId.Empty,
                Status = Concepts.RequestStatus.Unknown
            };
            Article = new LinkedArticle();
            Room = new LinkedRoom();
            Space = new LinkedSpace();
            System = new LinkedSystem();
        }

        public IModelledInstance Instance { get; set; }

        public LinkedArticle Article { get; set; }

        public LinkedRoom Room { get; set; }

        public LinkedSpace Space { get; set; }

        public LinkedSystem System { get; set; }

        public bool InstanceIsEmpty()
        {
            // Treats a null instance the same as an empty one, so callers can replace Instance
            // with null without this check throwing.
            return Instance == null || Instance.IsEmpty();
        }
    }
}
