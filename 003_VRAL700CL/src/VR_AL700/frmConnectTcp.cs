/*
 * TCP monitor window that runs one background thread per TCP or CES-monitored session in
 * frmSessionMain. Each thread repeatedly calls CTcpConn.prTcpConnect with that session's status
 * queue, then waits a fixed cycle time before the next call. Thread state and settings are static,
 * so they survive when Instance recreates a disposed form. prConnectOpen always stops existing
 * threads first, and prConnectClose joins them. A one-second UI timer redraws the session list
 * while the window is visible. Closing by the user only hides the window.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using VR_AL700CL;

namespace VR_AL700
{
    /// <summary>
    /// TCP通信モニタ
    /// frmSessionMain の TCP / CES監視セッションを、セッション毎の CTcpConn で1回ずつ繰り返しポーリングする
    /// </summary>
    public class frmConnectTcp : Form
    {
        private const string CLASS_NAME = "TCPMON";

        /// <summary>接続開始までの待ち(ms)</summary>
        private const int CONNECT_START_WAIT = 0;
        /// <summary>認証要求後、装置からの送信を受ける時間(ms)</summary>
        private const int CONNECT_STAY_TIME = 1000;
        /// <summary>CTcpConn が切断後に待つ時間(ms)と、ログ編集の余裕</summary>
        private const int CONNECT_END_WAIT = 1000 + 500;
        /// <summary>未接続から切断アラームまでのリトライ回数</summary>
        private const int CONNECT_NEW_RETRY_NUM = 2;
        /// <summary>接続中から切断アラームまでのリトライ回数</summary>
        private const int CONNECTED_ERR_RETRY_NUM = 2;

        private static frmConnectTcp _instance;
        private static int _RemotePort;
        private static int _SessionListCount;
        /// <summary>
        /// Volatile so each polling thread sees the stop request without a lock.
        /// </summary>
        private static volatile bool _Running;
        /// <summary>
        /// Indexed by session number. Entries for sessions that are not TCP-monitored stay null.
        /// </summary>
        private static Thread[] _PollThreads = new Thread[0];
        /// <summary>
        /// Time each session's last poll started. MinValue means never polled, which shows as
        /// blank.
        /// </summary>
        private static DateTime[] _LastPoll = new DateTime[0];

        private ListView lvSession = new ListView();
        private System.Windows.Forms.Timer tmrView = new System.Windows.Forms.Timer();

        public static frmConnectTcp Instance
        {
            get
            {
                // Creates a new form after the old one is disposed. Static threads and settings
                // carry over to it.
                if (_instance == null || _instance.IsDisposed)
                    _instance = new frmConnectTcp();
                return _instance;
            }
        }

        /// <summary>装置の接続先ポート</summary>
        public static int RemotePort
        {
            get { return _RemotePort; }
            set { _RemotePort = value; }
        }

        /// <summary>監視する台数(frmSessionMain.stSession の先頭から)</summary>
        public int SessionListCount
        {
            get { return _SessionListCount; }
            set { _SessionListCount = value; }
        }

        public frmConnectTcp()
        {
            Text = "TCP通信モニタ";
            ClientSize = new Size(640, 240);
            lvSession.Dock = DockStyle.Fill;
            lvSession.View = View.Details;
            lvSession.FullRowSelect = true;
            foreach (string col in new string[] { "ID", "装置名", "IPアドレス", "ポート", "接続状態", "製品名", "最終ポーリング" })
            {
                lvSession.Columns.Add(col, 90);
            }
            Controls.Add(lvSession);
            tmrView.Interval = 1000;
            tmrView.Tick += delegate { if (Visible) prViewSession(); };
            tmrView.Enabled = true;
        }

        /// <summary>
        /// ポーリング開始
        /// </summary>
        public void prConnectOpen()
        {
            // Stops any earlier set of threads before arrays are resized, so two threads never
            // poll the same session.
            prConnectClose();
            _Running = true;
            _PollThreads = new Thread[_SessionListCount];
            // Sized to SessionListCount, which must not exceed the length of
            // frmSessionMain.stSession or tStatusQ.
            _LastPoll = new DateTime[_SessionListCount];
            for (int session = 0; session < _SessionListCount; session++)
            {
                WatchStatus watch = frmSessionMain.Instance.stSession[session].watchStatus;
                if (watch != WatchStatus.Tcp && watch != WatchStatus.CESCL)
                {
                    continue;
                }
                CTcpConn conn = new CTcpConn();
                conn.SessionID = session;
                conn.RemoteIP = frmSessionMain.Instance.stSession[session].RemoteIPAddress.ToString();
                conn.RemotePort = _RemotePort;
                conn.ConnectStartWait = CONNECT_START_WAIT;
                conn.ConnectStayTime = CONNECT_STAY_TIME;
                conn.ConnectNewRetryNum = CONNECT_NEW_RETRY_NUM;
                conn.ConnectedErrRetryNum = CONNECTED_ERR_RETRY_NUM;
                // The for-loop variable is shared by every iteration's closure, so each thread
                // gets its own copy of the index. conn is declared inside the loop, so it is
                // already per iteration.
                int id = session;
                _PollThreads[session] = new Thread(delegate () { prPolling(id, conn); });
                _PollThreads[session].IsBackground = true;
                _PollThreads[session].Start();
            }
            Program.WriteDebugLogForce(LogWriteTo.TRC, CLASS_NAME, "", string.Format("prConnectOpen({0}台, port:{1})", _SessionListCount, _RemotePort));
        }

        /// <summary>
        /// ポーリング停止(実行中のポーリングの終了を待つ)
        /// </summary>
        public void prConnectClose()
        {
            _Running = false;
            foreach (Thread th in _PollThreads)
            {
                // Blocks the calling thread, which may be the UI thread, until each poller
                // finishes its current prTcpConnect call. The wait after that call ends within one
                // 50 ms step.
                if (th != null) th.Join();
            }
            // _LastPoll is not reset, so the last poll times stay displayed after stopping.
            _PollThreads = new Thread[0];
        }

        /// <summary>
        /// 1セッションのポーリング: 前回のポーリングが終わる時間を待ってから次を始める
        /// </summary>
        private void prPolling(int session, CTcpConn conn)
        {
            while (_Running)
            {
                _LastPoll[session] = DateTime.Now;
                conn.prTcpConnect(frmSessionMain.Instance.tStatusQ[session]);
                // With a TcpPollingInterval of 5000, the wait is 7500 ms, checked in 150 steps of
                // 50 ms.
                int wait = CONNECT_START_WAIT + CONNECT_STAY_TIME + CONNECT_END_WAIT + Program.TcpPollingInterval;
                // Short sleeps let a stop request end the wait within about 50 ms instead of the
                // whole cycle.
                for (int elapsed = 0; elapsed < wait && _Running; elapsed += 50)
                {
                    Thread.Sleep(50);
                }
            }
        }

        private void prViewSession()
        {
            lvSession.BeginUpdate();
            lvSession.Items.Clear();
            for (int session = 0; session < _SessionListCount; session++)
            {
                frmSessionMain.stSessionInfo st = frmSessionMain.Instance.stSession[session];
                ListViewItem item = new ListViewItem(session.ToString());
                item.SubItems.Add(st.VRName);
                item.SubItems.Add(st.RemoteIPAddress == null ? "" : st.RemoteIPAddress.ToString());
                item.SubItems.Add(_RemotePort.ToString());
                item.SubItems.Add(frmSessionMain.Instance.fcSessionConnectStatus(st.connectStatus));
                item.SubItems.Add(st.ProductHeader);
                // The length check covers the time before the first prConnectOpen, when _LastPoll
                // is empty.
                item.SubItems.Add(session < _LastPoll.Length && _LastPoll[session] != DateTime.MinValue ? _LastPoll[session].ToString("HH:mm:ss") : "");
                lvSession.Items.Add(item);
            }
            lvSession.EndUpdate();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // 閉じても監視は続けるため、画面を隠すだけにする
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
