/*
 * Maps each MessageString value to Japanese text, a button set, a default button and an icon, then
 * shows one modal box titled システムメッセージ and returns the user's choice. Every EXCLAMATION_ value
 * produces an OK box with an exclamation icon. Every QUESTION_ value produces a Yes/No box with a
 * question icon and No as the default button. A caller proceeds only when the result is
 * DialogResult.Yes.
 */
using System.Windows.Forms;

namespace VR_CM700CL
{
    /// <summary>
    /// No access modifier, so the class is internal and can be used only from within its own
    /// assembly.
    /// </summary>
    class CMessage
    {
        #region 列挙定義
        #region MessageString
        /// <summary>
        /// Values are implicit from 0, so EXCLAMATION_SETTING_RETRY_NOTHING is the default. Adding
        /// a member without adding a case in ShowMessage routes it to the fallback text.
        /// </summary>
        public enum MessageString
        {
            EXCLAMATION_SETTING_RETRY_NOTHING,              // 再試行間隔の入力がない
            EXCLAMATION_SETTING_RETRY_NOT_CORRECT,          // 再試行間隔の入力が間違っている

            EXCLAMATION_SETTING_SAVEDAY_NOTHING,            // 保存期間の入力がない
            EXCLAMATION_SETTING_SAVEDAY_NOT_CORRECT,        // 保存期間の入力が間違っている

            EXCLAMATION_SETTING_PORT_NOTHING,               // ポートの入力がない
            EXCLAMATION_SETTING_PORT_NOT_CORRECT,           // ポートの入力が間違っている

            EXCLAMATION_SETTING_SAVEPATH_NOT_EXIST,         // データ保存先が違う

            EXCLAMATION_VRNAME_NOTHING,                     // 装置名の入力がない
            EXCLAMATION_IP_NOTHING,                         // IPアドレスの入力がない
            EXCLAMATION_IP_NOT_CORRECT,                     // IPアドレスの入力が間違っている

            EXCLAMATION_VRNAME_OR_IP_EXISTS,                // 装置名またはIPアドレスが存在する

            EXCLAMATION_VR_NOSELECT,                        // リストが選択されていない

            EXCLAMATION_SETTINGFILE_SAVE_FAILURE,           // 設定ファイルの保存に失敗した
            EXCLAMATION_SETTINGFILE_LOAD_FAILURE,           // 設定ファイルの読み込みに失敗した

            EXCLAMATION_SETTING_CHENGE_ERROR,               // 登録値の変更に失敗した

            QUESTION_SETTING_INIT,                          // 初期化時に現在の接続が全て切断されます
            QUESTION_SETTING_CHANGED,                       // 接続設定変更されているが、全て切断されます

            QUESTION_VRLIST_CHANGED,                        // VR一覧変更されているが、全て切断されます

            QUESTION_APPLICATION_EXIT,                      // アプリケーションを終了するが良いか
        }
        #endregion MessageString
        #endregion 列挙定義

        #region グローバル関数
        /// <summary>
        /// Blocks until the user closes the box. For OK-only messages the result is
        /// DialogResult.OK; for questions it is Yes or No.
        /// </summary>
        public static DialogResult ShowMessage(MessageString Msg)
        {
            string message;
            MessageBoxButtons buttons;
            MessageBoxDefaultButton detaultbotton;
            MessageBoxIcon icon;

            // The switch must assign all four locals in every branch, including default, so that
            // they are definitely assigned at the Show call.
            switch (Msg)
            {
                // Shown when the retry-interval field is empty; the next case covers an entered
                // but invalid interval.
                case MessageString.EXCLAMATION_SETTING_RETRY_NOTHING:
                    message = "再試行間隔を入力してください。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;
                case MessageString.EXCLAMATION_SETTING_RETRY_NOT_CORRECT:
                    message = "有効な再試行間隔を入力してください。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break; 

                // Empty versus invalid retention period, following the same pattern as the retry
                // interval.
                case MessageString.EXCLAMATION_SETTING_SAVEDAY_NOTHING:
                    message = "保存期間を入力してください。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;
                case MessageString.EXCLAMATION_SETTING_SAVEDAY_NOT_CORRECT:
                    message = "有効な保存期間を入力してください。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;

                // Empty versus invalid port number, again as two separate messages.
                case MessageString.EXCLAMATION_SETTING_PORT_NOTHING:
                    message = "ポート番号を入力してください。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;
                case MessageString.EXCLAMATION_SETTING_PORT_NOT_CORRECT:
                    message = "有効なポート番号を入力してください。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;
                case MessageString.EXCLAMATION_SETTING_SAVEPATH_NOT_EXIST:
                    // The \n breaks the text into two lines: the folder does not exist, then a
                    // request to choose it again.
                    message = "保存先のディレクトリは存在しません。\n保存先を指定し直してください。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;

                // The device-name and IP checks each have their own message, so the user is told
                // which field is missing or invalid.
                case MessageString.EXCLAMATION_VRNAME_NOTHING:
                    message = "装置名が入力されていません。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;
                case MessageString.EXCLAMATION_IP_NOTHING:
                    message = "IPアドレスが入力されていません。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;
                case MessageString.EXCLAMATION_IP_NOT_CORRECT:
                    message = "有効なIPアドレスを入力してください。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;

                // One message covers a clash on either field, so it does not say whether the name
                // or the IP address is already in use.
                case MessageString.EXCLAMATION_VRNAME_OR_IP_EXISTS:
                    message = "装置名またはIPアドレスは使用されています。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;

                case MessageString.EXCLAMATION_VR_NOSELECT:
                    message = "装置が選択されていません。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;

                // Save and load failures use separate texts, so the message tells the user which
                // direction failed.
                case MessageString.EXCLAMATION_SETTINGFILE_SAVE_FAILURE:
                    message = "設定ファイルが保存できませんでした。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;
                case MessageString.EXCLAMATION_SETTINGFILE_LOAD_FAILURE:
                    message = "設定ファイルが読み込めませんでした。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;

                // Reports that updating the registered values failed.
                case MessageString.EXCLAMATION_SETTING_CHENGE_ERROR:
                    message = "登録値の更新に失敗しました。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;


                // Button2 is No, so pressing Enter without choosing keeps the current connections
                // instead of resetting the registrations.
                case MessageString.QUESTION_SETTING_INIT:
                    message = "初期化すると、現在の接続は全て切断されます。\n登録を初期化しますか？";
                    buttons = MessageBoxButtons.YesNo;
                    detaultbotton = MessageBoxDefaultButton.Button2;
                    icon = MessageBoxIcon.Question;
                    break;
                // Confirms that a change to the network registration will drop every current
                // connection.
                case MessageString.QUESTION_SETTING_CHANGED:
                    message = "ネットワークの登録が変更されているため、\n現在の接続は全て切断されます。\n登録を変更しますか？";
                    buttons = MessageBoxButtons.YesNo;
                    detaultbotton = MessageBoxDefaultButton.Button2;
                    icon = MessageBoxIcon.Question;
                    break;

                // The same confirmation, worded for a change to the list of recording devices.
                case MessageString.QUESTION_VRLIST_CHANGED:
                    message = "通話録音装置の登録が変更されているため、\n現在の接続は全て切断されます。\n登録を変更しますか？";
                    buttons = MessageBoxButtons.YesNo;
                    detaultbotton = MessageBoxDefaultButton.Button2;
                    icon = MessageBoxIcon.Question;
                    break;

                // Warns that data can no longer be received after exit. No is the default, so an
                // accidental Enter does not close the application.
                case MessageString.QUESTION_APPLICATION_EXIT:
                    message = "終了するとデータを受信することができなくなります。\nアプリケーションを終了しますか？";
                    buttons = MessageBoxButtons.YesNo;
                    detaultbotton = MessageBoxDefaultButton.Button2;
                    icon = MessageBoxIcon.Question;
                    break;

                // Reached only for an integer cast to MessageString that matches no case; it shows
                // a generic "undefined message" OK box instead of throwing.
                default:
                    message = "定義されていないメッセージです。";
                    buttons = MessageBoxButtons.OK;
                    detaultbotton = MessageBoxDefaultButton.Button1;
                    icon = MessageBoxIcon.Exclamation;
                    break;
            }
            // The title text is the same for every message; only the text, buttons, icon and
            // default button vary.
            return MessageBox.Show(message, "システムメッセージ", buttons, icon, detaultbotton);
        }
        #endregion グローバル関数
    }
}
