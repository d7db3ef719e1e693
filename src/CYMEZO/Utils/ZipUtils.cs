/*
 * Unpacks zip data with SharpZipLib. The byte-array overload returns the first entry's contents as
 * UTF-8 text, or an empty string when the archive has no entries. The parameterless overload logs
 * every entry of a fixed local zip file.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

namespace CYMEZO.Utils
{
   public static class ZipUtils
   {
       public static string ZipDecompress(byte[] data)
       {
           using (ZipInputStream s = new ZipInputStream(new MemoryStream(data)))
           {
               ZipEntry theEntry;
               // Returns inside the first iteration, so only the first entry is read.
               while ((theEntry = s.GetNextEntry()) != null)
               {
                   int size = 2048;
                   byte[] bytesCache = new byte[2048];
                   byte[] zipByte = new byte[0];
                   int currentTotal = 0;
                   while (true)
                   {
                       // Reads the current entry in chunks of up to 2048 bytes until Read returns
                       // 0.
                       size = s.Read(bytesCache, 0, bytesCache.Length);
                       if (size > 0)
                       {
                           int before = currentTotal;
                           currentTotal += size;
                           // Grows the result to the new total and copies the chunk at the old
                           // end: reads of 2048 then 500 bytes give 2548 bytes, with the second
                           // chunk copied at offset 2048.
                           Array.Resize(ref zipByte, currentTotal);
                           Array.Copy(bytesCache, 0, zipByte, before, size);
                       }
                       else
                       {
                           break;
                       }
                   }
                   string info = Encoding.UTF8.GetString(zipByte);
                   return info;
               }

           }
           return string.Empty;
       }

       public static void ZipDecompress()
       {

           using (ZipInputStream s = new ZipInputStream(File.OpenRead("D:\\miao\\miao.zip")))
           {

               ZipEntry theEntry;
               while ((theEntry = s.GetNextEntry()) != null)
               {
                   int size = 2048;
                   byte[] data = new byte[2048];
                   MemoryStream content = new MemoryStream();
                   while (true)
                   {
                       size = s.Read(data, 0, data.Length);
                       if (size > 0)
                       {
                           content.Write(data, 0, size);
                       }
                       else
                           break;
                   }
                   // Decodes with Encoding.Default, which depends on the platform, unlike the
                   // UTF-8 overload.
                   Debug.Log(Encoding.Default.GetString(content.ToArray()));
               }
           }
       }
   }
}
