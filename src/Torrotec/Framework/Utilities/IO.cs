/*
 * Wraps System.IO calls so that writes first create the parent directory and the file. Reads of a
 * missing directory or file give an empty array instead of throwing. The private helpers all take
 * a file path and test or create either its parent directory or the file itself.
 */
using System.IO;

namespace Torrotec.Framework.Utilities
{
    /// <summary>
    /// A dumb File handler to avoid having to copy the ApplicationFramework IO class.
    /// Important: this is not meant to be used for Unity specific things, like reading Resources.
    /// </summary>
    public static class IO
	{
		/// <summary>
		/// Returns a zero-length array when the parent directory or the file is absent; other I/O
		/// errors from File.ReadAllBytes still throw.
		/// </summary>
		public static byte[] ReadAllBytes(string filePath)
		{
			if (!DirectoryExists(filePath))
			{
				return new byte[0];
			}

			if (!FileExists(filePath))
			{
				return new byte[0];
			}

			return File.ReadAllBytes(filePath);
		}

		public static void WriteAllBytes(string filePath, byte[] bytes)
		{
			if (!DirectoryExists(filePath))
			{
				CreateDirectory(filePath);
			}

			if (!FileExists(filePath))
			{
				CreateFile(filePath);
			}

			File.WriteAllBytes(filePath, bytes);
		}

		public static void WriteAllText(string filePath, string text)
		{
			if (!DirectoryExists(filePath))
			{
				CreateDirectory(filePath);
			}

			if (!FileExists(filePath))
			{
				CreateFile(filePath);
			}

			File.WriteAllText(filePath, text);
		}

		public static void CopyFile(string source, string dest)
		{
			if (!DirectoryExists(dest))
			{
				CreateDirectory(dest);
			}

			// Only the destination's directory is prepared; an existing destination file is
			// overwritten.
			File.Copy(source, dest, true);
		}

		/// <summary>
		/// Checks the directory that contains the path, not the path itself.
		/// </summary>
		private static bool DirectoryExists(string filePath)
		{
			FileInfo fileInfo = new FileInfo(filePath);
			return fileInfo.Directory.Exists;
		}

		private static bool FileExists(string filePath)
		{
			FileInfo fileInfo = new FileInfo(filePath);
			return fileInfo.Exists;
		}

		private static void CreateDirectory(string filePath)
		{
			FileInfo fileInfo = new FileInfo(filePath);
			if (!fileInfo.Directory.Exists)
			{
				Directory.CreateDirectory(fileInfo.Directory.FullName);
			}
		}

		private static void CreateFile(string filePath)
		{
			FileInfo fileInfo = new FileInfo(filePath);
			if (!fileInfo.Exists)
			{
				FileStream fileStream = File.Create(filePath);
				fileStream.Close();
			}
		}
    }
}
