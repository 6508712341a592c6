/*
 * NumericUpDown restricted to integers, with access to the length limit of its inner text box.
 */
using System.Windows.Forms;

namespace VR_AL700
{
    /// <summary>
    /// 整数値のアップダウン入力
    /// </summary>
    public class UCUpDown : NumericUpDown
    {
        /// <summary>
        /// 入力できる桁数
        /// </summary>
        public int MaxLength
        {
            // The edit box is found by scanning child controls for the first TextBox. When there
            // is none, the getter returns 0 and the setter does nothing.
            get { return EditBox == null ? 0 : EditBox.MaxLength; }
            set { if (EditBox != null) EditBox.MaxLength = value; }
        }

        public new int Value
        {
            // The cast truncates any fractional part toward zero. The setter goes through
            // NumericUpDown, which throws ArgumentOutOfRangeException for values outside Minimum
            // to Maximum.
            get { return (int)base.Value; }
            set { base.Value = value; }
        }

        private TextBox EditBox
        {
            get
            {
                foreach (Control c in Controls)
                {
                    if (c is TextBox) return (TextBox)c;
                }
                return null;
            }
        }
    }
}
