/*
 * Modal picker of SolidWorks versions, showing each SwVersionInfo by its display name. On OK, the
 * chosen ProgID either attaches to a running instance through Marshal.GetActiveObject or starts
 * one through Activator.CreateInstance, depending on isRunning. The result goes into
 * ConnectSW.iSwApp before the form closes with OK, and Cancel closes it without touching iSwApp.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;

namespace MD_SW_ConnectSW
{
    /// <summary>
    /// 选择要连接的Solidworks版本
    /// </summary>
    class FrmConnectSw : Form
    {
        /// <summary>
        /// true: 版本来自运行中的进程,连接到它; false: 版本来自注册表,启动它
        /// </summary>
        private readonly bool isRunning;
        internal readonly ListBox lstVersion = new ListBox();

        /// <summary>
        /// The list must not be empty, because setting SelectedIndex to 0 on an empty ListBox
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        internal FrmConnectSw(List<SwVersionInfo> list, bool isRunning)
        {
            this.isRunning = isRunning;
            Text = "连接到Solidworks";
            lstVersion.Dock = DockStyle.Fill;
            lstVersion.DisplayMember = "DisPalyName";
            lstVersion.Items.AddRange(list.ToArray());
            lstVersion.SelectedIndex = 0;
            Button btnOK = new Button { Text = "确定", Dock = DockStyle.Bottom };
            btnOK.Click += btnOK_Click;
            Button btnCancel = new Button { Text = "取消", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            // Docking is laid out from the last control added, so Cancel takes the bottom edge, OK
            // sits above it and the list fills the rest.
            Controls.AddRange(new Control[] { lstVersion, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The first version is selected from the start, and a single-choice list can't be cleared.
            SwVersionInfo info = (SwVersionInfo)lstVersion.SelectedItem;
            if (isRunning)
                ConnectSW.iSwApp = Marshal.GetActiveObject(info.ProgID) as SldWorks;
            else
                ConnectSW.iSwApp = Activator.CreateInstance(Type.GetTypeFromProgID(info.ProgID)) as SldWorks;
            // Setting DialogResult closes the modal form, and this line is reached only when the
            // connect step did not throw.
            DialogResult = DialogResult.OK;
        }
    }
}
