// Stand-in for Simple File Browser: the load dialog stays open until the host's pick or cancel
// answers it; pick takes the files that exist and that the filters show.
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        public enum PickMode { Files, Folders, FilesAndFolders }

        public class Filter
        {
            public string name;
            public string[] extensions;
            public Filter(string name, params string[] extensions)
            {
                this.name = name;
                this.extensions = extensions;
            }
        }

        public static bool Success;
        public static string[] Result;
        public static bool IsOpen;
        static bool allowMultiSelection;
        static string[] extensions;

        /// <summary>Without the "All Files" filter, only files of the filters' extensions show.</summary>
        public static void SetFilters(bool showAllFilesFilter, params Filter[] filters)
        {
            extensions = showAllFilesFilter ? null : filters.SelectMany(f => f.extensions).ToArray();
        }

        /// <summary>The filter first selected; the others stay one click away.</summary>
        public static void SetDefaultFilter(string defaultFilter) { }

        public static IEnumerator WaitForLoadDialog(PickMode pickMode, bool allowMultiSelection, string initialPath, string initialFilename, string title, string loadButtonText)
        {
            Debug.Log("File dialog open: " + title);
            FileBrowser.allowMultiSelection = allowMultiSelection;
            Success = false;
            Result = null;
            IsOpen = true;
            while (IsOpen) yield return null;
        }

        /// <summary>The host's pick: false, and the dialog stays open, when no file exists.</summary>
        public static bool Pick(string[] paths)
        {
            string[] files = paths.Where(p => File.Exists(p) && (extensions == null || extensions.Contains(Path.GetExtension(p).ToLower()))).Take(allowMultiSelection ? paths.Length : 1).ToArray();
            if (files.Length == 0) return false;
            Result = files;
            Success = true;
            IsOpen = false;
            return true;
        }

        public static void Cancel() => IsOpen = false;
    }
}
