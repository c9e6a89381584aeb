// Stand-in for AnotherFileBrowser's folder picker (AnotherFileBrowser.Windows): prints a prompt and reads the
// folder path as one line of standard input; an empty line or end of input cancels (the callback is not called).
using System;

namespace AnotherFileBrowser.Windows
{
    public class BrowserProperties
    {
        public string filter;
        public int filterIndex;
    }

    public class FileBrowser
    {
        public void OpenFolderBrowser(BrowserProperties browserProperties, Action<string> filepath)
        {
            Console.WriteLine("folder browser: type a folder path (empty line cancels)");
            string line = Console.In.ReadLine()?.Trim();
            if (!string.IsNullOrEmpty(line)) filepath(line);
        }
    }
}
