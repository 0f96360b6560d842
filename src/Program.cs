/*
 * Runs the version check with the first command-line argument as the server base URL, or a
 * built-in default.
 */
using System;

namespace cynoTor
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            cyriDorCheckVerUtility.CheckVersion(args.Length > 0 ? args[0] : "https://downloads.example/_Code/UserFiles/Files/", true);
        }
    }
}
