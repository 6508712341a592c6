/*
 * Singleton form that holds the monitoring server's status as nested structs. The data-collection
 * status text in downLoad.EditCesStatusInfo is read by the status-report mail.
 */
using System.Windows.Forms;

namespace VR_AL700CL
{
    /// <summary>
    /// 監視サーバの状態表示(状態報告メールがデータ収集の状態を読む)
    /// </summary>
    public class frmStatusView : Form
    {
        private static frmStatusView _instance;

        public static frmStatusView Instance
        {
            get
            {
                // Gives a fresh form after disposal. The fresh form starts with a default status,
                // so EditCesStatusInfo is null.
                if (_instance == null || _instance.IsDisposed)
                    _instance = new frmStatusView();
                return _instance;
            }
        }

        /// <summary>データ収集の状態</summary>
        public struct tDownLoad
        {
            public string EditCesStatusInfo;
        }

        /// <summary>監視サーバの状態</summary>
        public struct tCesStatusInfo
        {
            public tDownLoad downLoad;
        }

        private tCesStatusInfo _CesStatusInfo;

        public tCesStatusInfo CesStatusInfo
        {
            // Returns a copy because the type is a struct. Changing the returned value does not
            // change the form's status.
            get { return _CesStatusInfo; }
        }
    }
}
