/*
 * Holds an integer entity id together with the image names that a delete request refers to.
 */
using System.Collections.Generic;

namespace Domain.Services.Images
{
    public class DeleteImageInput
    {
        public int EntityId { get; set; }

        public IEnumerable<string> ImageNames { get; set; }
    }
}
