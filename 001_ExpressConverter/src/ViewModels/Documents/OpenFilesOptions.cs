/*
 * Holds the file paths chosen for opening; the list starts empty.
 */
using System.Collections.Generic;

namespace ExpressConverter.ViewModels.Documents
{
    public class OpenFilesOptions
    {
        public List<string> SelectedPaths { get; } = new List<string>();
    }
}
