/*
 * A WinForms text box that filters its own text each time it changes, using a mode number set
 * through TextBox_Type_State. Mode 2 keeps single-byte characters, mode 3 then keeps only digits,
 * and mode 4 also caps the number at 255, or at 223 when IPAddressState is true; other modes leave
 * the text unchanged. After filtering, the caret moves left by the number of removed characters.
 * Paste messages are dropped while TextBox_EnablePaste is false, and two public helpers move focus
 * to a neighbouring box when an arrow key is pressed at the edge of the text.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace VR_AL700
{
    public class CTextBox : TextBox
    {
        #region private宣言
        private bool EnablePaste;
        private int TextBox_Type;//0:制限なし　1:全角 2:半角 3:数字 4:IPアドレス
        /// <summary>
        /// When true, mode 4 caps the value at 223 instead of 255.
        /// </summary>
        private bool FirstIPAddress;
        private const int WM_PASTE = 0x0302;
        #endregion

        public CTextBox()
        {
            TextBox_Type = 0;
            FirstIPAddress = false;
            EnablePaste = true;
        }

        #region Overrideメソッド
        /// <summary>
        /// 文字列変更時に発生
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            // The caret and length are captured before filtering, so the caret can be moved back
            // by however many characters the filter removed.
            int selStart = this.SelectionStart;
            int length = this.Text.Length;
            switch (TextBox_Type)
            {
                //全角文字の禁止
                case 2:
                    this.Text = TextBoxZenCheck();
                    break;
                case 3:
                    this.Text = TextBoxNumCheck();
                    break;
                case 4:
                    this.Text = TextBoxIPCheck();
                    break;
            }
            // 除いた文字の分だけ戻した位置にキャレットを戻す
            if (this.Text.Length != length)
            {
                // Example: the text "12a3" with the caret at 3 in mode 3 becomes "123", so the
                // length drops from 4 to 3 and the caret goes to 3 - 1 = 2, just after "12".
                // Math.Max keeps the position from going below 0.
                this.SelectionStart = Math.Max(0, selStart - (length - this.Text.Length));
            }

            // The base call raises TextChanged for this change only after the filtered text is in
            // place.
            base.OnTextChanged(e);
        }

        /// <summary>
        /// メッセージ処理のプロシージャを追加
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            //"貼り付け"ができないようにする
            if (m.Msg == WM_PASTE && !EnablePaste)
            {
                // Returning without calling base drops the message, so the edit control never
                // performs the paste.
                return;
            }
            base.WndProc(ref m);

        }

        #endregion


        #region プロパティ
        public bool IPAddressState
        {
            set { this.FirstIPAddress = value; }
        }
        public int TextBox_Type_State
        {
            set { this.TextBox_Type = value; }
        }

        public bool TextBox_EnablePaste
        {
            set { this.EnablePaste = value; }
        }
        #endregion


        #region メソッド
        /// <summary>
        /// 文字数オーバー時の処理
        /// </summary>
        private void TextBoxCheck()
        {
            string Str = Text;

            //maxLengthで指定された数以上入力できないようにする
            int byteLen = Encoding.GetEncoding(932).GetByteCount(Str);
            if (byteLen > this.MaxLength)
            {
                int selStart = this.SelectionStart;
                if (selStart > 0)
                {
                    //空文字を除去
                    this.Text = Str.Substring(0, selStart - 1) + Str.Substring(selStart, Str.Length - selStart);
                    this.SelectionStart = selStart - 1;
                }
                else
                {
                    if (Str.Length > 0)
                    {
                        //空文字を除去
                        this.Text = Str.Substring(0, Str.Length - 1);
                    }
                    this.SelectionStart = selStart;
                }
            }
        }



        /// <summary>
        /// 全角文字の禁止
        /// </summary>
        /// <returns></returns>
        private String TextBoxZenCheck()
        {
            string ch;
            string Str = "";
            ch = this.Text;

            if (ch.Length > 0)
            {
                //一文字ずつ分解してチェックとけす
                for (int i = 0; i < ch.Length; i++)
                {
                    //全角チェック
                    if (Encoding.GetEncoding(932).GetByteCount(ch[i].ToString()) == 1)
                    {
                        Str = string.Format("{0}{1}", Str, ch[i].ToString());
                    }
                }
            }
            return Str;
        }

        /// <summary>
        /// 全角・半角記号禁止かつ数字のみ入力可
        /// </summary>
        /// <returns></returns>
        private String TextBoxNumCheck()
        {
            string ch;
            string Str = "";
            // Starting from the single-byte result means mode 3 first applies the mode 2 filter
            // and then keeps digits only.
            ch = TextBoxZenCheck();
            if (ch.Length > 0)
            {
                for (int i = 0; i < ch.Length; i++)
                {
                    if (char.IsDigit(ch[i]))
                    {
                        Str = string.Format("{0}{1}", Str, ch[i].ToString());

                    }
                }
            }

            return Str;
        }
        private String TextBoxIPCheck()
        {
            // Only digits get this far; a number too large for an int counts as past every cap.
            string Str = TextBoxNumCheck();

            if (Str.Length > 0)
            {
                int iStr;
                if (!int.TryParse(Str, out iStr)) { iStr = int.MaxValue; }

                if(iStr < 0)
                {
                    iStr = 0;
                    Str = iStr.ToString();
                }

                // Example: "300" becomes "223" when FirstIPAddress is true and "255" otherwise,
                // while "200" passes in both cases.
                if (iStr > 223 && FirstIPAddress == true)
                {
                    iStr = 223;
                    Str = iStr.ToString();
                }
                else if (iStr > 255 && FirstIPAddress == false)
                {
                    iStr = 255;
                    Str = iStr.ToString();
                }

                // The digit string is returned unchanged when it is within the cap, so leading
                // zeros such as "08" are kept.
                return Str;
            }

            // An empty digit string returns null instead of "", and OnTextChanged assigns that
            // null to Text.
            return null;
        }

        /// <summary>
        /// カーソルが文字列の左端にある際に左キーを押したとき前のテキストボックスに移動する
        /// </summary>
        /// <param name="MoveTextBox"></param>
        /// <param name="KeyCode"></param>
        public void LeftPositionMove(TextBox MoveTextBox, System.Windows.Forms.Keys KeyCode)
        {
            // Nothing happens unless the caret is at the start of the text and the key is Left.
            if (this.SelectionStart == 0)
            {
                if (KeyCode == System.Windows.Forms.Keys.Left)
                {
                    MoveTextBox.Focus();
                    // Putting the caret at the end of the target lets the next Left press keep
                    // moving through its text.
                    MoveTextBox.SelectionStart = MoveTextBox.Text.Length;
                }
            }

        }

        /// <summary>
        /// カーソルが文字列の右端にある際に右キーを押したとき次のテキストボックスに移動する
        /// </summary>
        /// <param name="MoveTextBox"></param>
        /// <param name="KeyCode"></param>
        public void RightPositionMove(TextBox MoveTextBox, System.Windows.Forms.Keys KeyCode)
        {
            // Nothing happens unless the caret is at the end of the text and the key is Right.
            if (this.SelectionStart == this.Text.Length)
            {
                if (KeyCode == System.Windows.Forms.Keys.Right)
                {
                    MoveTextBox.Focus();
                    // Putting the caret at the start of the target lets the next Right press keep
                    // moving through its text.
                    MoveTextBox.SelectionStart = 0;
                }
            }

        }
        #endregion
    }
}
