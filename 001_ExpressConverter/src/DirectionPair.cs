/*
 * Immutable pair of a source and a target Direction, with an equality comparer that matches pairs
 * by both visible names, ignoring case.
 */
using System.Collections.Generic;

namespace ExpressConverter
{
    public readonly struct DirectionPair
    {
        public readonly Direction Source;
        public readonly Direction Target;

        public DirectionPair(Direction source, Direction target)
        {
            Source = source;
            Target = target;
        }

        /// <summary>
        /// The private constructor leaves the shared Instance as the only comparer object.
        /// </summary>
        internal class Comparer : IEqualityComparer<DirectionPair>
        {
            private Comparer() { }

            internal static readonly Comparer Instance = new Comparer();

            public bool Equals(DirectionPair x, DirectionPair y)
            {
                // Direction.Comparer returns false when either side is null, so a pair holding a
                // null Source or Target never equals anything, not even itself.
                return Direction.Comparer.Instance.Equals(x.Source, y.Source) &&
                       Direction.Comparer.Instance.Equals(x.Target, y.Target);
            }

            public int GetHashCode(DirectionPair x)
            {
                // Hashed with the comparer Equals uses, so pairs differing only in case share a
                // hash; a null Source or Target throws.
                return System.HashCode.Combine(Direction.Comparer.Instance.GetHashCode(x.Source),
                                               Direction.Comparer.Instance.GetHashCode(x.Target));
            }
        }
    }
}
