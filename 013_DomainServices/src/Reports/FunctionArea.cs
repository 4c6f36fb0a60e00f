/*
 * A node in a tree of function areas, holding programmed and actual area totals, a color and a
 * room count. Parent holds an int.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Reports
{
    public sealed class FunctionArea
    {
        public FunctionArea()
        {
            // Starting Children as an empty sequence means a leaf can be enumerated without a null
            // check.
            Children = Enumerable.Empty<FunctionArea>();
        }

        public int Id { get; internal set; }

        public string Number { get; internal set; }

        public string Name { get; internal set; }

        public int Parent { get; internal set; }

        public decimal ProgrammedSumOfArea { get; internal set; }

        public decimal ActualSumOfArea { get; internal set; }

        public string Color { get; internal set; }

        public int NumberOfRooms { get; internal set; }

        public IEnumerable<FunctionArea> Children { get; internal set; }
    }
}
