/*
 * File-system helpers for rename-based delete checks, attribute edits, shared-read byte loading,
 * timestamp setting and a write-lock probe. MoveFile, DeleteFile and IsFileFree catch exceptions
 * and report the outcome as a return value. CanFileBeDeleted builds on MoveFile, and DeleteFile
 * builds on IsFileReadOnly and RemoveFileAttributes.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Permissions;

namespace Dorvero.Core.Constants
{
    public static class IO
    {
        /// <summary>
        /// Returns -1 if the file is missing and 1 if it can be renamed to name.tmp and back.
        /// Returns 0 if that rename hits an IOException, such as when name.tmp already exists. The
        /// result of moving it back is not checked.
        /// </summary>
        public static int CanFileBeDeleted(string fileName)
        {
            string sTempName = fileName + ".tmp";
            if (!File.Exists(fileName))
            {
                return -1;
            }
            if (MoveFile(fileName, sTempName))
            {
                MoveFile(sTempName, fileName);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Only IOException becomes false. Other exceptions, such as access denied, reach the
        /// caller.
        /// </summary>
        public static bool MoveFile(string sourceFileName, string destFileName)
        {
            try
            {
                File.Move(sourceFileName, destFileName);
            }
            catch (IOException)
            {
                return false;
            }

            return true;
        }

        public static bool DeleteFile(string path)
        {
            try
            {
                // File.Delete refuses read-only files, so the flag is cleared first. A missing
                // file makes GetAttributes throw, and the catch turns that into false.
                if (IsFileReadOnly(path))
                {
                    RemoveFileAttributes(path, FileAttributes.ReadOnly);
                }

                File.Delete(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void SetFileAttributes(string path, FileAttributes key)
        {
            // key & key equals key, so this replaces the whole attribute set rather than adding to
            // it.
            File.SetAttributes(path, key & key);
        }

        public static void RemoveFileAttributes(string path, FileAttributes key)
        {            
            // Clears only the bits set in key and keeps the rest.
            File.SetAttributes(path, (File.GetAttributes(path) & ~key));
        }

        public static bool IsFileReadOnly(string path)
        {
            return (File.GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        }

        public static byte[] ReadAllBytes(string path)
        {
            // FileShare.ReadWrite lets this read files that other processes hold open for writing.
            using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (BinaryReader binaryReader = new BinaryReader(fs))
                {
                    int fileLength = (int)(binaryReader.BaseStream.Length);
                    return binaryReader.ReadBytes(fileLength);
                }
            }
        }

        /// <summary>
        /// Does nothing if the file is missing. Otherwise it sets all three timestamps to the same
        /// value.
        /// </summary>
        public static void SetTime(string sourceFileName, DateTime dateTime)
        {
            if (!File.Exists(sourceFileName))
            {
                return;
            }

            File.SetCreationTime(sourceFileName, dateTime);
            File.SetLastAccessTime(sourceFileName, dateTime);
            File.SetLastWriteTime(sourceFileName, dateTime);
        }

        public static bool IsFileFree(string fullName)
        {
            try
            {
                // Append mode needs write access, so a file another process has locked fails to
                // open and yields false. Append creates a missing file, which is then reported
                // free.
                using (var inputStream = File.Open(fullName, FileMode.Append))
                {
                    inputStream.Close();
                    return true;
                }               
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
