/*
 * Checks ConnectSW through its static iSwApp. Setting it shows and keeps the instance,
 * GetActiveSldWorks follows whether one is held, iSWLanguage reads the instance's language and
 * toggles, and a cancelled version picker leaves iSwApp alone. Each test sets iSwApp first, since
 * the value outlives a test.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MD_SW_ConnectSW;
using SolidWorks.Interop.sldworks;
using Xunit;

namespace Tests
{
    // ConnectSW's state is static: all its tests stay in this one class, which xunit runs in turn.
    public class ConnectSWTests
    {
        [Fact]
        public void HandedInInstanceIsMadeVisibleAndReturned()
        {
            SldWorks sw = new SldWorks("english");
            // The setter is expected to turn Visible on as it stores the instance.
            ConnectSW.iSwApp = sw;
            Assert.True(sw.Visible);
            Assert.Same(sw, ConnectSW.iSwApp);
        }

        [Fact]
        public void GetActiveSldWorksTellsWhetherAnInstanceIsHeld()
        {
            // Null comes first, so the false case does not rest on an instance left by an earlier
            // test.
            ConnectSW.iSwApp = null;
            Assert.False(ConnectSW.GetActiveSldWorks());
            ConnectSW.iSwApp = new SldWorks("english");
            Assert.True(ConnectSW.GetActiveSldWorks());
        }

        [Fact]
        public void ChineseInterfaceWithChineseFontsToggleIsReportedAs2()
        {
            // Only toggle 262 is passed as on, so every other toggle asked about reads false.
            ConnectSW.iSwApp = new SldWorks("chinese", 262);
            Assert.Equal(2, ConnectSW.iSWLanguage);
        }

        [Fact]
        public void PickerListsVersionsAndCancelLeavesInstance()
        {
            SldWorks sw = new SldWorks("english");
            ConnectSW.iSwApp = sw;
            List<SwVersionInfo> versions = new List<SwVersionInfo>
            {
                new SwVersionInfo("SolidWorks 2020", "SldWorks.Application.28"),
                new SwVersionInfo("SolidWorks 2021", "SldWorks.Application.29")
            };
            using (FrmConnectSw frm = new FrmConnectSw(versions, false))
            {
                Assert.Equal("SolidWorks 2020", frm.lstVersion.GetItemText(frm.lstVersion.Items[0]));
                Assert.Equal("SolidWorks 2021", frm.lstVersion.GetItemText(frm.lstVersion.Items[1]));
                // Clicking Cancel once the form is shown closes it without a user; with isRunning
                // false, OK would have started a new SolidWorks.
                frm.Shown += (s, e) => ((Button)frm.CancelButton).PerformClick();
                Assert.Equal(DialogResult.Cancel, frm.ShowDialog());
            }
            // Cancel must not replace the instance set before the dialog opened.
            Assert.Same(sw, ConnectSW.iSwApp);
        }
    }
}
