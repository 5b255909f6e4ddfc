/*
 * Builds a SldWorks from the command line, with the first argument as the interface language and
 * each further one as a toggle that is on. It hands that instance to ConnectSW.iSwApp and prints
 * the Visible flag, GetActiveSldWorks and iSWLanguage that ConnectSW then reports.
 */
using System;
using System.Linq;
using MD_SW_ConnectSW;
using SolidWorks.Interop.sldworks;

namespace ConnectSWExample
{
    class Program
    {
        /// <summary>
        /// ConnectSWExample 界面语言 [打开的选项号 ...]
        /// 扮演Solidworks: 用参数建立替身,交给ConnectSW.iSwApp
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: ConnectSWExample <language> [toggle that is on ...]");
                return 2;
            }
            // int.Parse throws FormatException on a toggle that is not an integer, and nothing
            // here catches it.
            ConnectSW.iSwApp = new SldWorks(args[0], args.Skip(1).Select(int.Parse).ToArray());
            Console.WriteLine("Visible: " + ConnectSW.iSwApp.Visible);
            Console.WriteLine("GetActiveSldWorks: " + ConnectSW.GetActiveSldWorks());
            Console.WriteLine("iSWLanguage: " + ConnectSW.iSWLanguage);
            return 0;
        }
    }
}
