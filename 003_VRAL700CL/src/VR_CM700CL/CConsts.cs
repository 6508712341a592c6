/*
 * Holds application-wide constants, a serializable name/address pair, and helpers that build file
 * paths under the per-user or all-users application data folders and report administrator rights.
 * GetSettingFilePath builds the settings path from the folder-name and file-name constants through
 * the private all-users helper. MakeParentDirectory creates the folder such a path needs before a
 * file can be written there.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace VR_CM700CL
{
    public class CConsts
    {
        #region 列挙定義
        #region AppType
        public enum AppType
        {
            DataReceive = 0,
            Alarm,
        }
        #endregion AppType
        #endregion 列挙定義

        #region 定数定義

        public const int MAX_VRCOUNT = 10;

        public const int MAX_VRNAME_BYTECOUNT = 32;

        public const int DEF_SETTING_LOGFILE_SAVE = 3;

        public const string DIRECTORYNAME_APP_ALARM = "VR-AL900CL";
        /// <summary>
        /// Evaluates to "VR-AL900CL.ini".
        /// </summary>
        public const string FILENAME_SETTING_ALARM  = DIRECTORYNAME_APP_ALARM + ".ini";
        public const int MAX_LOGFILE_CYCLICNUMBER = 9;
        #endregion 定数定義

        #region 構造体定義
        #region VRInfo
        /// <summary>
        /// Serializable lets binary serialization store a VRInfo with its Name and IP strings.
        /// </summary>
        [Serializable]
        public struct VRInfo
        {
            public string Name;
            public string IP;
        }
        #endregion VRInfo
        #endregion 構造体定義

        #region グローバル関数

        [DllImport("shell32.dll", EntryPoint = "#680", CharSet = CharSet.Unicode)]
        public static extern bool IsUserAnAdmin();

        public static string GetUserAppDirectryPath(string FolderName, string FileName)
        {
            // No separator is inserted between DIRECTORYNAME_APP_ALARM and FolderName, so
            // FolderName must start with a backslash: "\Log" with "a.txt" gives
            // ...\VR-AL900CL\Log\a.txt, while "" puts the file directly in VR-AL900CL.
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Takacom\" + DIRECTORYNAME_APP_ALARM + FolderName + @"\" + FileName;
        }
        private static string GetAllUserAppDirectryPath(string FolderName, string FileName)
        {
            // Unlike the per-user version, this adds backslashes around FolderName and does not
            // prepend DIRECTORYNAME_APP_ALARM.
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Takacom\" + FolderName + @"\" + FileName;
        }
        public static void MakeParentDirectory(string path)
        {
            // The folder is created only when missing, and CreateDirectory also creates any
            // missing ancestor folders.
            if (!System.IO.Directory.GetParent(path).Exists)
            {
                System.IO.Directory.CreateDirectory(System.IO.Directory.GetParent(path).FullName);
            }

        }
        #region ファイルパス
        public static string GetSettingFilePath(AppType AppTypeValue)
        {
            // Resolves to CommonApplicationData, the fixed vendor folder,
            // VR-AL900CL\VR-AL900CL.ini, for either AppType.
            return GetAllUserAppDirectryPath(DIRECTORYNAME_APP_ALARM, FILENAME_SETTING_ALARM);
        }
        #endregion ファイルパス

        public static bool IsAdmin()
        {

            try
            {
                return IsUserAnAdmin();

            }
            catch
            {
                // If the shell32 export cannot be called and throws, the user is treated as an
                // administrator.
                return true;
            }
        }

        #endregion グローバル関数
    }
}
