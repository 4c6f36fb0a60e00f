using System;
using System.Linq;

namespace Infrastructure.Extensions {
    public static class IntExtensions {
        /// <summary>
        /// Determines whether [the specified value] [is negative].
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// <c>true</c> if [the specified value] [is negative]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNegative(this int value) {
            return value < 0;
        }

        /// <summary>
        /// Determines whether [the specified ints] [is sequential].
        /// </summary>
        /// <param name="ints">The ints.</param>
        /// <returns>
        ///     <c>true</c> if [the specified ints] [is sequential] otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSequential(this int[] ints) {
            // Order matters: {1,2,3} is true and {1,3,2} is false. Empty and single-item arrays
            // give true.
            return ints.Zip(ints.Skip(1), (a, b) => (a + 1 == b)).All(x => x);
        }

        /// <summary>
        /// Determines whether the specified ints [contains whole sequence].
        /// </summary>
        /// <param name="ints">The ints.</param>
        /// <returns>
        ///     <c>true</c> if [the specified ints] [contains whole sequence] otherwise, <c>false</c>.
        /// </returns>
        public static bool ContainsWholeSequence(this int[] ints) {
            // Duplicates give false: {3,1,2} is true, but {1,2,2} is false.
            return ints.OrderBy(i => i).ToArray().IsSequential();
        }

        /// <summary>
        /// Finds the first unused value given a set of values
        /// For example; FindFirstUnusedValueHigherThan({1,2,3,5,6,7,8}, 1) => 4 would be returned
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="lowestLegalValue">The lowest legal value.</param>
        /// <returns>The lowest unused int value</returns>
        public static int FindFirstUnusedValueHigherThan(this System.Collections.Generic.IEnumerable<int> values, int lowestLegalValue = 0) {
            var valuesAboveLegalMinimum = values.Where(x => x >= lowestLegalValue).AsList();
            // Candidates run from lowestLegalValue to int.MaxValue - 1.
            var valueRange = int.MaxValue - lowestLegalValue;
            // Except stops at the first gap, so it never enumerates the whole range. Example:
            // {0,1,3} with lowest 0 gives 2. When no value is free, FirstOrDefault gives 0.
            return System.Linq.Enumerable.Range(lowestLegalValue, valueRange).Except(valuesAboveLegalMinimum).FirstOrDefault();
        }
    }
}
