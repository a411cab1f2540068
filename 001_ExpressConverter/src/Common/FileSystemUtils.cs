using System;
using System.IO;

namespace ExpressConverter.Common;

/// <summary>
/// File system helpers shared by the licence parser, the editor files and the shell.
/// </summary>
public static class FileSystemUtils
{
	/// <summary>
	/// The user's Documents folder.
	/// </summary>
	public static string GetUserDocuments()
		=> Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

	public static void RemoveFileReadOnly(string path)
	{
		var attributes = File.GetAttributes(path);
		if ((attributes & FileAttributes.ReadOnly) != 0)
			File.SetAttributes(path, attributes & ~FileAttributes.ReadOnly);
	}

	/// <summary>
	/// True when the file can be opened exclusively, that is, no other process holds it.
	/// </summary>
	public static bool IsFileReady(string path)
	{
		try
		{
			using var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.None);
			return true;
		}
		catch (IOException)
		{
			return false;
		}
	}
}
