/*
 * Saves and loads a settings object through CSerialize, either at the path CConsts gives for an
 * application type or at a path the caller names. Every method catches any exception, shows a
 * warning box and writes an error log entry, so callers never see a failure and cannot tell it
 * apart from success. Loading from a named path also copies the object to the application type's
 * own settings path.
 */
using VR_CM700CL;
using VR_AL700;
using System;
using System.IO;
using System.Windows.Forms;

namespace VR_AL700CL
{
    /// <summary>
    /// 設定ファイルセーブ・ロードクラス
    /// </summary>
    class CSettingFile
    {
        #region 宣言
        // クラス名
        private const string CLASS_NAME = "SETFILE";
        #endregion

        #region セーブ処理

        /// <summary>
        /// 保存セーブ処理
        /// </summary>
        /// <param name="Setting"></param>
        public static void Save(CConsts.AppType AppTypeValue, object Setting)
        {
            string FileName = "";

            try
            {
                // The path is looked up inside the try, so a failed lookup is reported too, with
                // an empty file name in the log.
                FileName = CConsts.GetSettingFilePath(AppTypeValue);

                CSerialize.SaveToBinaryFile(Setting, FileName);

            }
            catch (Exception e)
            {
                MessageBox.Show("登録値の保存に失敗しました。", CLASS_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME,"",
					string.Format("Save[ 099 ] ({0})_FileName:{1})",e.Message,FileName));
			}
        }

        public static void Save(string Path, object Setting)
        {
            try
            {
                CSerialize.SaveToBinaryFile(Setting, Path);

            }
            catch (Exception e)
            {
                MessageBox.Show("登録値の保存に失敗しました。", CLASS_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME,"",
					string.Format("Save[ 099 ] ({0})_Path:{1}",e.Message,Path));
			}
        }
        #endregion

        #region ロード処理

        public static void Load(CConsts.AppType AppTypeValue, ref object Setting)
        {
            string FileName = "";

            try
            {
                FileName = CConsts.GetSettingFilePath(AppTypeValue);

                // A missing file is not an error: Setting keeps whatever the caller passed in,
                // such as a fresh default object, and on any failure it is likewise left
                // unchanged.
                if (File.Exists(FileName))
                {
                    Setting = CSerialize.LoadFromBinaryFile(FileName);

                }

            }
            catch (Exception e)
            {
                MessageBox.Show("登録値の取得に失敗しました。", CLASS_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME,"",
					string.Format("Load[ 099 ] ({0})_FileName:{1})",e.Message,FileName));
			}


        }

        public static void Load(CConsts.AppType AppTypeValue, string Path, ref object Setting)
        {

            try
            {
                if (File.Exists(Path))
                {
                    // If the following save fails, Save shows its own warning and the loaded
                    // object is still returned, so the caller gets the settings even though they
                    // were not stored at the type's path.
                    Setting = CSerialize.LoadFromBinaryFile(Path);

                    //読み込んだ設定ファイルを出力先に保存
                    Save(AppTypeValue, Setting);
                }

            }
            catch (Exception e)
            {
                MessageBox.Show("登録値の取得に失敗しました。", CLASS_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME,"",
					string.Format("Load[ 099 ] ({0})_Path:{1}",e.Message,Path));
			}


        }
        #endregion


    }
}
