/*
 * Saves any serializable object to a file with BinaryFormatter and loads it back, storing every
 * byte one lower than the formatter wrote it. SaveToBinaryFile serializes straight to the target,
 * then rereads the file and writes it back shifted. LoadFromBinaryFile reads the target, shifts
 * each byte back up into a temporary .tmp work file whose path comes from CConsts, deserializes
 * from there and deletes it. A file written by SaveToBinaryFile can therefore only be read through
 * LoadFromBinaryFile.
 */
using VR_CM700CL;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;

namespace VR_AL700CL
{
    /// <summary>
    /// シリアライズクラス
    /// </summary>
    class CSerialize
    {
        public static object LoadFromBinaryFile(string path)
        {
            CConsts.MakeParentDirectory(path);

            FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);

            //BinaryFormatterの作成
            BinaryFormatter f = new BinaryFormatter();

            byte[] bytes = new byte[stream.Length];

            stream.Read(bytes, 0, (int)stream.Length);

            stream.Close();

            // The work file name is fixed, so each load overwrites the file left by the one
            // before.
            string binaryFilePath = CConsts.GetUserAppDirectryPath("", "VR-AL900_INI") + ".tmp";

            CConsts.MakeParentDirectory(CConsts.GetUserAppDirectryPath("", ""));

            FileStream newStream = new FileStream(binaryFilePath, FileMode.Create, FileAccess.Write);

            for (int i = 0; i < bytes.Length; i++)
            {
                // Undoes the save shift; with default unchecked arithmetic a stored 255 wraps back
                // to 0, matching the 0 that became 255 on save.
                bytes[i]++;
            }

            newStream.Write(bytes, 0, bytes.Length);

            newStream.Close();

            object ret;
            // closed also when the file is not a settings file, so that the next load can write the work file again
            using (FileStream readStream = new FileStream(binaryFilePath, FileMode.Open, FileAccess.Read))
            {
                ret = f.Deserialize(readStream);
            }

            File.Delete(binaryFilePath);

            return ret;
        }

        public static void SaveToBinaryFile(object obj, string path)
        {
            CConsts.MakeParentDirectory(path);

            //保存先のBinaryFileを作成
            byte[] bytes;

            FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write);

            BinaryFormatter f = new BinaryFormatter();
            f.Serialize(stream, obj);
       
            // The length is taken while the stream is still open, so it is the size the formatter
            // has just written.
            bytes = new byte[stream.Length];

            stream.Close();
            
            stream = new FileStream(path, FileMode.Open,FileAccess.ReadWrite);

            stream.Read(bytes, 0, bytes.Length);

            for (int i = 0; i < stream.Length; i++)
            {
                bytes[i]--;
            }

            stream.Position = 0;
            stream.Write(bytes, 0, bytes.Length);
            stream.Close();
        }
    }
}
