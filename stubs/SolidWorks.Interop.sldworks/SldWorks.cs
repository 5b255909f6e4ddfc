// Stand-in for the SolidWorks interop assembly (SolidWorks.Interop.sldworks): SolidWorks is a CAD
// system that is not rebuilt here. It holds only the members that MD_SW_ConnectSW calls, and it
// answers what whoever creates it, playing SolidWorks's part, has set.
using System;

namespace SolidWorks.Interop.sldworks
{
    public class SldWorks
    {
        private readonly string currentLanguage;
        private readonly int[] togglesOn;

        /// <param name="currentLanguage">such as "english", "chinese" or "chinese-simplified"</param>
        /// <param name="togglesOn">the user preference toggles that are on</param>
        public SldWorks(string currentLanguage, params int[] togglesOn)
        {
            this.currentLanguage = currentLanguage;
            this.togglesOn = togglesOn;
        }

        public bool Visible { get; set; }

        /// <summary>What RevisionNumber() answers, such as "29.1.0"</summary>
        public string Revision { get; set; }

        public string RevisionNumber()
        {
            return Revision;
        }

        public string GetCurrentLanguage()
        {
            return currentLanguage;
        }

        public bool GetUserPreferenceToggle(int userPreferenceToggle)
        {
            return Array.IndexOf(togglesOn, userPreferenceToggle) >= 0;
        }
    }
}
