/*
 * UDP monitor window that lists sessions from frmSessionMain with the static receive and send
 * ports and each session's watch status. It creates no connections. prConnectOpen only refreshes
 * the list, and the list is also refreshed each time the window becomes visible. As with the TCP
 * monitor, Instance recreates the form after disposal, and a user close only hides it.
 */
using System.Drawing;
using System.Windows.Forms;
using VR_AL700CL;

namespace VR_AL700
{
    /// <summary>
    /// UDP通信モニタ
    /// UDP監視のセッションは作られないため、渡された台数とポートの一覧を表示するだけ
    /// </summary>
    public class frmConnectUdp : Form
    {
        private static frmConnectUdp _instance;
        private static int _ReceivePort;
        private static int _SendPort;
        private static int _RetryInterval;
        /// <summary>
        /// Unlike the ports, this is per instance. A form recreated by Instance starts at 0 and
        /// lists no rows until the count is set again.
        /// </summary>
        private int _SessionListCount;

        private ListView lvSession = new ListView();

        public static frmConnectUdp Instance
        {
            get
            {
                if (_instance == null || _instance.IsDisposed)
                    _instance = new frmConnectUdp();
                return _instance;
            }
        }

        public static int ReceivePort { get { return _ReceivePort; } set { _ReceivePort = value; } }
        public static int SendPort { get { return _SendPort; } set { _SendPort = value; } }
        public static int RetryInterval { get { return _RetryInterval; } set { _RetryInterval = value; } }

        public int SessionListCount
        {
            get { return _SessionListCount; }
            set { _SessionListCount = value; }
        }

        public frmConnectUdp()
        {
            Text = "UDP通信モニタ";
            ClientSize = new Size(480, 200);
            lvSession.Dock = DockStyle.Fill;
            lvSession.View = View.Details;
            foreach (string col in new string[] { "ID", "装置名", "IPアドレス", "受信ポート", "送信ポート", "監視状態" })
            {
                lvSession.Columns.Add(col, 80);
            }
            Controls.Add(lvSession);
            // Refreshes only when the window is shown. Changes in session status while it stays
            // open are not redrawn.
            VisibleChanged += delegate { if (Visible) prViewSession(); };
        }

        public void prConnectOpen()
        {
            prViewSession();
        }

        public void prConnectClose()
        {
        }

        /// <summary>
        /// 切断理由コードの表示文字列(コード 0 は理由なし)
        /// </summary>
        public string fcCloseReasonCodeToText(string code)
        {
            // Only the exact string "0" becomes empty. Any other code, such as "12", is returned
            // unchanged, and null stays null.
            return code == "0" ? "" : code;
        }

        private void prViewSession()
        {
            lvSession.Items.Clear();
            for (int session = 0; session < _SessionListCount; session++)
            {
                frmSessionMain.stSessionInfo st = frmSessionMain.Instance.stSession[session];
                ListViewItem item = new ListViewItem(session.ToString());
                item.SubItems.Add(st.VRName);
                item.SubItems.Add(st.RemoteIPAddress == null ? "" : st.RemoteIPAddress.ToString());
                item.SubItems.Add(_ReceivePort.ToString());
                item.SubItems.Add(_SendPort.ToString());
                item.SubItems.Add(st.watchStatus.ToString());
                lvSession.Items.Add(item);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A user close only hides the form. Other close reasons let it be disposed, after
            // which Instance creates a new one.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
