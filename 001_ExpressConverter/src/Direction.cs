using System;
using System.Collections.Generic;

namespace ExpressConverter
{
    /// <summary>
    /// Describes database or application that is able to describe the source code in connection to another database or application
    /// </summary>
    public class Direction
    {
        /// <summary>
        /// Visible name of the direction on GUI
        /// </summary>
        public string VisibleName { get; }

        /// <summary>
        /// Directory name of the direction that is related to the direction program
        /// </summary>
        public string FolderName { get; }

        /// <summary>
        /// Command name of the direction that is related to the direction program executive file
        /// </summary>
        public string CommandName { get; }

        /// <summary>
        /// Name of the highlight section in options
        /// </summary>
        public string HighlightName { get; }

        /// <summary>
        /// Type of the direction
        /// </summary>
        public DirectionTypes DirectionType { get; }

        /// <summary>
        /// Database name that is used in ini file handlers
        /// </summary>
        public string IniDbmsName { get; }


        public Direction(string visibleName, string folderName, string commandName, string highlightName, 
            DirectionTypes type, string iniDbmsName = "")
        {
            // All four names are required; a blank one throws, which the loader relies on to
            // reject incomplete XML entries.
            if (string.IsNullOrWhiteSpace(visibleName))
            {
                throw new ArgumentException("Can't be null or contains only whitespaces.", nameof(visibleName));
            }

            if (string.IsNullOrWhiteSpace(folderName))
            {
                throw new ArgumentException("Can't be null or contains only whitespaces.", nameof(folderName));
            }

            if (string.IsNullOrWhiteSpace(commandName))
            {
                throw new ArgumentException("Can't be null or contains only whitespaces.", nameof(commandName));
            }

            if (string.IsNullOrWhiteSpace(highlightName))
            {
                throw new ArgumentException("Can't be null or contains only whitespaces.", nameof(highlightName));
            }

            VisibleName = visibleName;
            FolderName = folderName;
            CommandName = commandName;
            HighlightName = highlightName;
            IniDbmsName = iniDbmsName;
            DirectionType = type;
        }

        /// <summary>
        /// Two directions are equal when their visible names match ignoring case; null is never
        /// equal to anything, including another null.
        /// </summary>
        public class Comparer : IEqualityComparer<Direction>
        {
            internal static readonly Comparer Instance = new Comparer();

            public bool Equals(Direction one, Direction two)
            {
                if (one == null || two == null)
                {
                    return false;
                }
                return StringComparer.InvariantCultureIgnoreCase.Equals(one.VisibleName, two.VisibleName);
            }

            public int GetHashCode(Direction item)
            {
                // Hashes with the same comparer as Equals so equal items always share a hash; a
                // null item or visible name throws here.
                return StringComparer.InvariantCultureIgnoreCase.GetHashCode(item.VisibleName);
            }
        }
    }
}
