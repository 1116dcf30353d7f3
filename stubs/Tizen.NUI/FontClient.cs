// Stand-in for the toolkit's font client (Tizen.NUI.FontClient): the custom font directories added (no fonts are
// rendered here).
using System.Collections.Generic;

namespace Tizen.NUI
{
    public class FontClient
    {
        private static FontClient instance;
        private readonly List<string> fontDirectories = new List<string>();

        public static FontClient Instance => instance ?? (instance = new FontClient());

        /// <summary>Adds a directory of custom fonts; true when it was added.</summary>
        public bool AddCustomFontDirectory(string path)
        {
            if (string.IsNullOrEmpty(path) || fontDirectories.Contains(path))
            {
                return false;
            }
            fontDirectories.Add(path);
            return true;
        }
    }
}
