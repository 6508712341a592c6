/*
 * Turns strings into DES ciphertext and back, with one key built from DES_KEY for both directions.
 * EncryptString encodes the text as UTF-8, pads it with zero bytes to whole 8-byte blocks and
 * returns the ciphertext. DecryptBytes reverses these steps and strips the padding. Both methods
 * configure the cipher through InitDes, so they stay compatible only while they share it.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VR_Cryptography
{
    public class CCryptography
    {
        // DES暗号化キー（アプリに固有の値を設定）
        private const string DES_KEY = "CHANGEME";

        /// <summary>
        /// 文字列を暗号化する
        /// </summary>
        /// <param name="stringIn">暗号化する文字列</param>
        /// <returns>暗号化済みデータ</returns>
        public static byte[] EncryptString(string stringIn)
        {
            byte[] bytesOut = new byte[] { };
            byte[] bytesIn = Encoding.UTF8.GetBytes(stringIn);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            // 暗号キーを設定
            InitDes(ref des);

            using (MemoryStream ms = new MemoryStream())
            {
                // ここでパディングされる
                using (CryptoStream encStream = new CryptoStream(ms
                                                    , des.CreateEncryptor()
                                                    , CryptoStreamMode.Write))
                {
                    encStream.Write(bytesIn, 0, bytesIn.Length);
                    // The final block is padded with zeros: "abc" is 3 bytes, gets 5 zero bytes
                    // and comes out as one 8-byte block.
                    encStream.FlushFinalBlock();
                }

                bytesOut = ms.ToArray();
            }

            return bytesOut;
        }

        /// <summary>
        /// DESキーを使用して、暗号化されたデータを複合化する
        /// </summary>
        /// <param name="bytesIn">暗号化済みデータ</param>
        /// <returns>複合化済みデータ</returns>
        public static string DecryptBytes(byte[] bytesIn)
        {
            string stringOut = string.Empty;
            // DES_KEY has 8 characters, the DES block size, so valid input is a non-empty multiple
            // of 8 bytes; anything else returns an empty string without decrypting.
            if (bytesIn == null || bytesIn.Length == 0
                || bytesIn.Length % DES_KEY.Length != 0)
            {
                return string.Empty;
            }

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            InitDes(ref des);

            try
            {
                using (MemoryStream ms = new MemoryStream(bytesIn))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(ms
                                                              , des.CreateDecryptor()
                                                              , CryptoStreamMode.Read))
                    {
                        using (StreamReader stmReader = new StreamReader(cryptoStream, Encoding.UTF8))
                        {
                            // Removes the zero padding, and with it any NUL characters that were
                            // part of the original text.
                            stringOut = stmReader.ReadToEnd().Replace("\0", "");
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // A failure returns a message string instead of throwing, so the caller receives
                // it in place of the decrypted text.
                return string.Format("パスワードの複合化に失敗しました。パスワードを再設定してください。\n({0})", e.Message);
            }

            return stringOut;
        }

        /// <summary>
        /// DESクリプトサービスプロバイダーを初期化する
        /// </summary>
        /// <param name="des">DESクリプトサービスプロバイダー</param>
        private static void InitDes(ref DESCryptoServiceProvider des)
        {
            byte[] desKey = Encoding.UTF8.GetBytes(DES_KEY);

            // DES needs an 8-byte key, so DES_KEY must encode to exactly 8 UTF-8 bytes.
            des.Key = desKey;
            des.IV = desKey; // IVはKEYと同じでもいい

            // ECB mode does not use the IV; the IV would matter only under another cipher mode.
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.Zeros;
        }
    }
}
