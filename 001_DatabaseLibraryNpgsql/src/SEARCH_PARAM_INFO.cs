/*
 * Bundles search criteria into one mutable value type: a date range with its check flag, a numeric
 * minimum and maximum, flags, text for names, numbers and operators, memo terms and category
 * codes. Init is its only behavior. It allocates Memo and Category at the given lengths, so
 * entries start as null strings and zeros. Every other field keeps its default until assigned.
 */
using System;
using System.Data.OleDb;

namespace DatabaseLibrary_Npgsql
{
    /// <summary>
    /// 検索時に使用する任意のパラメータを保持する構造体
    /// </summary>
    public struct SEARCH_PARAM_INFO
    {
        public int CheckDateTime;
        public DateTime StartDateTime;
        public DateTime EndDateTime;
        public int RecTimeMin;
        public int RecTimeMax;
        public int PlayFlag;
        public int CallingCalled;

        public string DispName;
        public string ChargeName;
        public string NameDisplay;

        public string CallingNum;
        public string CallingSubAdr;
        public string CalledNum;
        public string CalledSubAdr;
        public string DialNum;

        public int CheckMemo;
        public string[] Memo;

        public int[] Category;

        public string ExtensionNumber;

        public string OperatorId;
        public string OperatorName;
        public string OperatorGroupID;

        public bool OnlyRecorded;
        public bool bPhoneGroupMode;

        public bool bGetData;

        /// <summary>
        /// 構造体のデータを初期化する
        /// </summary>
        /// <param name="MemoCnt">初期化するメモの数</param>
        /// <param name="CategoryCnt">初期化するカテゴリの数</param>
        public void Init(int MemoCnt, int CategoryCnt)
        {
            // Replaces any existing arrays. Because this is a struct, calling Init on a copy
            // leaves the original unchanged, and a negative count throws OverflowException.
            Memo = new string[MemoCnt];
            Category = new int[CategoryCnt];
        }
    }
}
