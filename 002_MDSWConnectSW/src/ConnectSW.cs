/*
 * Finds or starts a SOLIDWORKS instance through COM and keeps it in one static field that every
 * member of ConnectSW shares. The iSwApp getter picks a path by how many SLDWORKS processes are
 * running. With none, it starts a registered version. With one, it attaches to the running object.
 * With several, it attaches by the version read from each process. When more than one version is
 * found, a FrmConnectSw dialog is shown instead. GetActiveSldWorks and the two version-list
 * helpers feed that getter, and the cached version and language properties read through it, so
 * their first read may launch or attach to the application.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;

namespace MD_SW_ConnectSW
{
    public class ConnectSW
    {
        /// <summary>
        /// Solidworks
        /// </summary>
        private static SldWorks iswapp = null;
        /// <summary>
        /// 获取或设置solidworks接口
        /// </summary>
        /// <exception cref="SWException"></exception>
        public static SldWorks iSwApp
        {
            // Returns the cached instance when it is set; otherwise it connects, then checks any
            // result by touching Visible. A cancelled dialog returns null instead of throwing, so
            // callers must handle both null and SWException.
            get
            {
                //检查iswapp变量是否为 null
                if (iswapp == null)
                {
                    //获取系统中名为 "SLDWORKS" 的所有进程
                    Process[] swProcess = Process.GetProcessesByName("SLDWORKS");

                    if (swProcess.Length == 0)
                    {
                        //SLDWORKS.EXE Not Running,启动默认版本
                        List<SwVersionInfo> List = GetSwVersionInfoByRegistry();
                        if (List.Count == 1)
                        {
                            // Assigning through the setter, not the field, also makes the new
                            // window visible.
                            iSwApp = Activator.CreateInstance(Type.GetTypeFromProgID(List[0].ProgID)) as SldWorks;
                        }
                        else if (List.Count > 1)
                        {
                            FrmConnectSw _frmCS = new FrmConnectSw(List, false);
                            // On OK the getter goes on with whatever iswapp now holds; if that is
                            // still null, the registry fallback below runs and can show the dialog
                            // again.
                            if (_frmCS.ShowDialog() != DialogResult.OK)
                                return null;
                        }
                    }
                    else if (swProcess.Length == 1)
                    { 
                        swProcess[0].Dispose();
                        // Makes up to nine attempts (n = 1 to 9) with no delay between them,
                        // stopping at the first that finds a running object.
                        for (int n = 1; n < 10; n++)
                        {
                            GetActiveSldWorks();
                            if (iswapp != null)
                            { 
                            break;
                            }
                        }
                            
                    }
                    else if (swProcess.Length > 1)
                    {
                        // Versions are read while the Process objects are still live, before the
                        // next line disposes them.
                        List<SwVersionInfo> List = GetSwVersionInfoByProcess(swProcess);
                        foreach (Process p in swProcess) p.Dispose();
                        if (List.Count == 1)
                        {
                            iSwApp = Marshal.GetActiveObject(List[0].ProgID) as SldWorks;
                        }
                        else if (List.Count > 1)
                        {
                            // The second argument is true here for running processes and false at
                            // the two registry call sites.
                            FrmConnectSw _frmCS = new FrmConnectSw(List, true);
                            if (_frmCS.ShowDialog() != DialogResult.OK)
                                return null;
                        }
                    }
                }

                if (iswapp != null)
                {
                    // If the COM call fails, as it does when the cached object no longer answers,
                    // the catch drops it so the fallback below reconnects.
                    try
                    {
                        if (!iswapp.Visible)
                        {
                            iswapp.Visible = true;
                        }
                    }
                    catch
                    {
                        iswapp = null;
                    }
                }

                // Reached when nothing connected above or the Visible check failed; this path
                // starts a registered version rather than attaching to one.
                if (iswapp == null)
                {
                    List<SwVersionInfo> List = GetSwVersionInfoByRegistry();
                    if (List.Count == 1)
                    {
                        iSwApp = Activator.CreateInstance(Type.GetTypeFromProgID(List[0].ProgID)) as SldWorks;
                    }
                    else if (List.Count > 1)
                    {
                        FrmConnectSw _frmCS = new FrmConnectSw(List, false);
                        if (_frmCS.ShowDialog() != DialogResult.OK)
                            return null;
                    }
                }

                // Also reached when no version is registered, since an empty list skips both
                // branches above.
                if (iswapp == null)
                {
                    throw new SWException("无法连接到Solidworks,请检查!");
                }

                return iswapp;
            }
            // A null value clears the cache, so the next get connects again; a non-null value is
            // made visible at once.
            set
            {
                iswapp = value;
                if (iswapp != null)
                {
                    iswapp.Visible = true;
                }
            }
        }

        /// <summary>
        /// 尝试三种连接方式连接到Solidworks
        /// SldWorks.Application
        /// SldWorks.SldWorks
        /// SldWorks.Application.18-29
        /// </summary>
        /// <returns></returns>
        public static bool GetActiveSldWorks()
        {
            // Each failed lookup is swallowed and the next ProgID is tried, in order: the two
            // generic ProgIDs, then versioned ones from 18 to 29 ascending. The result is true
            // exactly when iswapp ends non-null.
            try
            {
                iswapp = System.Runtime.InteropServices.Marshal.GetActiveObject("SldWorks.Application") as SldWorks;
            }
            catch
            {
            }
            if (iswapp == null)
            {
                try
                {
                    iswapp = System.Runtime.InteropServices.Marshal.GetActiveObject("SldWorks.SldWorks") as SldWorks;
                }
                catch
                {
                }
            }
            if (iswapp == null)
            {
                try
                {
                    // For example, i = 25 asks for SldWorks.Application.25; the inner else and the
                    // break both stop the loop once a lookup has succeeded.
                    for (int i = 18; i < 30; i++)
                    {
                        if (iswapp == null)
                        {
                            try
                            {
                                iswapp = System.Runtime.InteropServices.Marshal.GetActiveObject("SldWorks.Application." + i.ToString()) as SldWorks;
                                if (iswapp != null)
                                {
                                    break;
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                catch
                {
                }
            }
            if (iswapp == null)
            {
                return false;
            }
            else
                return true;
        }

        private static List<SwVersionInfo> GetSwVersionInfoByRegistry()
        {
            List<SwVersionInfo> resList = new List<SwVersionInfo>();
            // Probes versions 18 to 29 in ascending order; the display year is the version plus
            // 1992, so 18 gives SolidWorks 2010 and 29 gives SolidWorks 2021.
            for (int i = 18; i < 30; i++)
            {
                string displayName = "SolidWorks " + (i + 1992).ToString();
                string progID = "SldWorks.Application." + i.ToString();
                // Type.GetTypeFromProgID returns null for a ProgID that is not registered, so only
                // registered versions are listed; with none, the list is empty.
                if (Type.GetTypeFromProgID(progID) != null)
                {
                    resList.Add(new SwVersionInfo(displayName, progID));
                }
            }
            return resList;
        }

        private static List<SwVersionInfo> GetSwVersionInfoByProcess(Process[] processArr)
        {
            List<SwVersionInfo> resList = new List<SwVersionInfo>();
            int ver;
            string displayName;
            foreach (Process p in processArr)
            {
                try
                {
                    // The major file version of the executable gives the ProgID suffix, e.g. 26
                    // gives SldWorks.Application.26 and SolidWorks 2018; a process whose module
                    // cannot be read is skipped by the empty catch.
                    ver = p.MainModule.FileVersionInfo.FileMajorPart;
                    string progID = "SldWorks.Application." + ver.ToString();
                    // Two processes of the same version give one entry, which keeps the first
                    // process's main window handle.
                    if (resList.Count(v => v.ProgID == progID) == 0)
                    {
                        displayName = "SolidWorks " + (ver + 1992).ToString();
                        resList.Add(new SwVersionInfo(displayName, progID, p.MainWindowHandle));
                    }
                }
                catch
                {
                }
            }
            return resList;
        }

        static int iswversion = -1;
        private static int iSWVersion
        {
            get
            {
                // -1 marks the value as not yet read; once set, it is kept for the life of the
                // process and is never re-read.
                if (iswversion == -1)
                {
                    // A cancelled picker leaves iSwApp null: nothing is connected to read from.
                    if (iSwApp == null)
                        throw new SWException("无法连接到Solidworks,请检查!");
                    string mbuf = iSwApp.RevisionNumber();
                    // Keeps the text before the first dot, so a revision of 26.1.0 becomes 26.
                    mbuf=mbuf.Remove(mbuf.IndexOf('.'));
                    iswversion = Convert.ToInt16(mbuf);
                }
                return iswversion;
            }
        }
        static int iswlanguagename = -1;
        public static int iSWLanguage
        {
            get
            {
                // Cached like the version: computed once on first read, with -1 as the
                // not-yet-read marker.
                if (iswlanguagename == -1)
                {
                    // A cancelled picker leaves iSwApp null: nothing is connected to read from.
                    if (iSwApp == null)
                        throw new SWException("无法连接到Solidworks,请检查!");
                    string lang=iSwApp.GetCurrentLanguage();
                    // Toggles 83 and 262 are read for every language, because each branch below
                    // except english lets either of them force code 2.
                    bool bUseChineseKeyboard=iSwApp.GetUserPreferenceToggle(83);
                    bool bUseChineseFonts=iSwApp.GetUserPreferenceToggle(262);
                    // Codes: english 2, chinese 3, chinese-simplified 1, any other 1; every
                    // non-english case becomes 2 when either toggle is on. For example,
                    // chinese-simplified with toggle 262 on gives 2, and with both off gives 1.
                    if (lang=="english")
                    {//英文
                        iswlanguagename = 2;
                    }
                    else if (lang == "chinese")
                    {//繁体中文
                        iswlanguagename = 3;
                        if (bUseChineseKeyboard | bUseChineseFonts)
                            iswlanguagename = 2;
                    }
                    else if (lang == "chinese-simplified")
                    {//简体中文
                        iswlanguagename = 1;
                        if (bUseChineseKeyboard | bUseChineseFonts)
                            iswlanguagename = 2;
                    }
                    else{//其他语言
                            if (bUseChineseKeyboard | bUseChineseFonts)
                                iswlanguagename = 2;
                        else
                        {
                            iswlanguagename = 1;
                        }
                     }
                    
                }
                return iswlanguagename;
            }
        }
    }

    /// <summary>
    /// Thrown by ConnectSW when no SOLIDWORKS connection can be made.
    /// </summary>
    public class SWException : Exception
    {
        public SWException(string message)
            : base(message)
        { }
    }
    /// <summary>
    /// SwVersionInfo
    /// </summary>
    class SwVersionInfo
    {
        internal SwVersionInfo(string name, string progID)
        {
            DisPalyName = name;
            ProgID = progID;
        }

        /// <summary>
        /// Used for running processes; registry entries leave HWnd at its default, IntPtr.Zero.
        /// </summary>
        internal SwVersionInfo(string name, string progID, IntPtr hWnd)
        {
            DisPalyName = name;
            ProgID = progID;
            HWnd = hWnd;
        }
        /// <summary>
        /// 获取或设置显示名称
        /// </summary>
        public string DisPalyName
        {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置ProgID
        /// </summary>
        public string ProgID
        {
            get;
            set;
        }
        public IntPtr HWnd
        {
            get;
            set;
        }
    }
}
