/*
 * Reads, writes, checks and deletes files under Unity's persistentDataPath. Every named path goes
 * through ResolvePath. Readers and existence checks turn any failure into null or false, while
 * writers let exceptions through.
 */
using System;
using System.IO;
using UnityEngine;

namespace OBRONEX.BundleManager
{
    public class BundleFileUtils
    {
        public const string UPDATEMD5_FILE = "updateMD5";
        public const string ASSETLIST_FILE = "assetList";
        public const string FILE_SEPERATOR = "/";

        private static string ResolvePath(string path)
        {
            // Joins the data folder and the relative path, then rejects results outside it:
            // assetList resolves inside, while ../x resolves to the parent folder and throws
            // IOException.
            string root = Path.GetFullPath(Application.persistentDataPath + FILE_SEPERATOR);
            string full = Path.GetFullPath(root + path);
            if (!full.StartsWith(root, StringComparison.Ordinal))
                throw new IOException("Path outside of data folder: " + path);
            return full;
        }

        public static void writeFile(string path, string content)
        {
            FileInfo t = new FileInfo(ResolvePath(path));
            // CreateText creates the file or truncates an existing one, so both branches replace
            // the content; WriteLine adds a line break after it.
            if (!t.Exists)
            {
                StreamWriter fs1 = null;
                fs1 = t.CreateText();
                fs1.WriteLine(content);
                fs1.Close();
                fs1.Dispose();
            }
            else
            {
				StreamWriter fs2 =  t.CreateText();
                fs2.WriteLine(content);
                fs2.Close();
                fs2.Dispose();
            }
        }

        public static string loadFile(string path)
        {
            StreamReader sr = null;
            try
            {
                sr = File.OpenText(ResolvePath(path));
            }
            catch (Exception e)
            {
                // Any failure to open, including a rejected path, gives null.
                return null;
            }
            string line;
            string total = string.Empty;
            // Joins lines with no separator, so text written by writeFile comes back without its
            // trailing line break; an empty file gives an empty string.
            while ((line = sr.ReadLine()) != null)
            {
                total += line;
            }
            sr.Close();
            sr.Dispose();
            return total;
        }


        public static void writeFileByByte(string path, byte[] bytes)
        {
            File.WriteAllBytes(ResolvePath(path), bytes);
        }

        public static byte[] loadFileByByte(string path)
        {
            byte[] byteSource = null;
            try
            {
                byteSource = File.ReadAllBytes(ResolvePath(path));
            }
            catch (Exception e)
            {
                return null;
            }
            return byteSource;
        }

        public static bool checkFileExist(string path)
        {
            try
            {
                return File.Exists(ResolvePath(path));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void deleteFile(string path)
        {
            // A path that does not exist or is rejected is skipped without error.
            if (checkFileExist(path))
                File.Delete(ResolvePath(path));
        }


        public static void DeleteAllAssetbundle(string suffix)
        {
            // Looks only at files directly in the data folder, not in subfolders, and deletes
            // those whose names end with the suffix.
            DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath);
            FileInfo[] finfo = dir.GetFiles();

            foreach (FileInfo f in finfo)
            {
                if (f.Name.EndsWith(suffix))
                {
                    f.Delete();
                }
            }
        }
    }
}
