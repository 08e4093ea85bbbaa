/*
 * File helpers for compressed data. UnzipFile and UnzipData decompress a single gzip stream into
 * memory. ExtractFiles writes the entries of a zip archive into a folder through SharpZipLib,
 * using IsInsideFolder to keep each entry's path under that folder.
 */
using System;
using System.IO;
using UnityEngine;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;

namespace Evrerel
{
    public class Zip
    {
        public static void UnzipFile(string srcFile, string dstFile)
        {
            // A missing source file is skipped silently, and the destination's directory is
            // created before writing.
            if (!File.Exists(srcFile))
                return;

            var uncompressedData = new byte[1];

            UnzipData(Utils.ReadAllBytes(srcFile), ref uncompressedData);

			Directory.CreateDirectory(Path.GetDirectoryName(dstFile));
            Utils.WriteAllBytes(dstFile, uncompressedData);
        }

        public static void UnzipData(byte[] compressedData, ref byte[] uncompressedData)
        {
            
            var stream = new MemoryStream(compressedData);

            using (var decompressionStream = new GZipStream(stream, CompressionMode.Decompress))
            using (var memory = new MemoryStream())
            {
                var buffer = new byte[4096];
                var readBytes = 0;

                // Reads in 4096-byte chunks until Read returns 0, so the output size need not be
                // known in advance.
                while ((readBytes = decompressionStream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    memory.Write(buffer, 0, readBytes);
                }

                uncompressedData = memory.ToArray();
            }
        }

		public static void ExtractFiles(string zipPathAndFile, string outputFolder)
		{		
			using ZipInputStream s = new ZipInputStream(File.OpenRead(zipPathAndFile));
			
			ZipEntry theEntry;
			byte[] data = new byte[2048];
			while ((theEntry = s.GetNextEntry()) != null)
			{	
				string directoryName = outputFolder;
				string fileName = Path.GetFileName(theEntry.Name);
				
				// create directory
				if (directoryName != String.Empty)
				{
					Directory.CreateDirectory(directoryName);
				}
				// Directory entries have an empty file name and are skipped, as is any entry whose
				// name contains ".ini".
				if (fileName != String.Empty && theEntry.Name.IndexOf(".ini") < 0)
				{
					string fullPath = Path.Combine(directoryName, theEntry.Name);
					// An entry such as "../x" resolves outside the folder and is skipped.
					if (!IsInsideFolder(directoryName, fullPath))
						continue;
					string fullDirPath = Path.GetDirectoryName(fullPath);
					if (!Directory.Exists(fullDirPath)) Directory.CreateDirectory(fullDirPath);

					using FileStream streamWriter = File.Create(fullPath);
	
					int size = 2048;
					while (true)
					{
						size = s.Read(data, 0, data.Length);
						if (size > 0)
						{
							streamWriter.Write(data, 0, size);
						}
						else
						{
							break;
						}
					}
					streamWriter.Close();
				}
			}
			s.Close();
		}

		private static bool IsInsideFolder(string folder, string path)
		{
			string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			// The trailing separator keeps a folder "out" from matching a path inside "out2". The
			// ordinal comparison is case-sensitive.
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				root += Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
		}
    }
}
