using System.Windows.Forms;

namespace VR_AL700CL
{
    /// <summary>
    /// 接続先の設定
    /// </summary>
    public class frmVRList : Form
    {
        public frmVRList()
        {
            Text = "接続先";
        }
    }
}
