/*
 * A wait dialog with no control box that shows a title and two message lines, then acts on a
 * one-second timer according to the ActionWaitType it was given. In Setting mode the first tick
 * closes the form and then, if a SettingForm was assigned, calls its RegUpdate(1). In SetFormStart
 * mode the first tick calls the SettingForm's GetSetting and then closes. The constructor clears
 * the SettingForm, so fSetting must be assigned after construction and before the first tick for
 * either call to happen.
 */
using System;
using System.Windows.Forms;

using VR_AL700;

namespace VR_AL700CL
{
    public partial class PleaseWaitForm : Form
    {
        #region 定数、変数宣言
        private const string CLASS_NAME = "FP_WAIT";
        /// <summary>
        /// Timer interval in milliseconds, so the first tick comes about one second after
        /// construction.
        /// </summary>
        private const int TIMER_WATCH = 1000;
        private const byte REGUPDATE_WATCH_COUNT = 60;
        private const byte FREE_UPDATE_COUNT = 5;

        private int _WatchCount;                                                                    // ウォッチ回数
        private byte _Count;                                                                        // 定数保存用
        private ActionWaitType _WaitMode;                                                           // 待つ動作
        private SettingForm _fSetting = null;                                                       // 設定フォーム情報
        #endregion

        // 設定フォーム情報
        public SettingForm fSetting
        {
            set
            {
                _fSetting = value;
            }
        }

        public PleaseWaitForm(ActionWaitType WaitMode, string stTitle, string stMsg, string stMsg2)
        {
            InitializeComponent();

            // 待つ動作取得
            _WaitMode = WaitMode;

            // 設定フォーム情報
            _fSetting = null;

            // タイトル
            this.Text = stTitle;

            // 通信待ちメッセージ
            this.PleaseWaitMes.Text = stMsg;
            this.PleaseWaitMes2.Text = stMsg2;

            // ウォッチ回数
            _WatchCount = 0;

            // 定数保存用
            _Count = 0;

            // タイマ動作
            WatchTimer.Enabled = true;
            WatchTimer.Interval = TIMER_WATCH;
            WatchTimer.Start();
        }

        // 登録ウェイトウォッチ
        private void RegWaitWatch()
        {
            try
            {
                // _Count goes back to 0 once it has passed FREE_UPDATE_COUNT, i.e. at 6.
                if (_Count > FREE_UPDATE_COUNT)
                {
                    _Count = 0;
                }

                // 最大ウォッチ回数超えた？
                if (_WatchCount >= REGUPDATE_WATCH_COUNT)
                {
                    // タイマー停止
                    WatchTimer.Stop();
                    WatchTimer.Enabled = false;

                    // 自動消滅
                    this.Close();
                }
                else
                {
                    // タイマー停止
                    WatchTimer.Stop();
                    WatchTimer.Enabled = false;

                    // 自動消滅
                    this.Close();
                }
                // The counters rise after Close is requested, so after the first tick both are 1,
                // which is what WatchTimer_Tick tests.
                _WatchCount++;
                _Count++;
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("RegWaitWatch[ 099 ] ({0})", ex.Message));
            }
        }

        private void GetSetFormStart()
        {
            if (_fSetting != null)
            {
                // タイマー停止
                WatchTimer.Stop();
                WatchTimer.Enabled = false;

                // GetSetting runs inside the tick on the UI thread, and the form closes only after
                // it returns.
                _fSetting.GetSetting();
            }
            // The form closes even when no SettingForm was assigned.
            this.Close();
        }

        private void WatchTimer_Tick(object sender, EventArgs e)
        {
            switch (_WaitMode)
            {
                case ActionWaitType.Setting:
                    // 登録ウェイトウォッチ
                    RegWaitWatch();

                    // True only after the first tick, when RegWaitWatch has just raised both
                    // counters from 0 to 1, so RegUpdate(1) runs once, after this form has been
                    // asked to close.
                    if (_Count <= 1 && _WatchCount <= 1 && (_fSetting != null))
                    {
                        _fSetting.RegUpdate(1);
                    }
                    break;

                case ActionWaitType.SetFormStart:
                    // タイマー停止
                    GetSetFormStart();
                    break;
            }
        }
    }
}
