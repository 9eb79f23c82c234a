using System;
using System.IO;
using raksha;
using UnityEngine;

/// <summary>
/// Saves records to files in the persistent data folder and reads them back, raksha-encoded.
/// </summary>
public static class ProtobufPersistence
{
	private static string PathOf(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	public static bool HasFile(string fileName)
	{
		return File.Exists(PathOf(fileName));
	}

	/// <summary>
	/// Writes to a temporary file first, so a failed write leaves the last save whole.
	/// </summary>
	public static void Save<T>(T item, string fileName) where T : ProtoItem
	{
		string path = PathOf(fileName);
		string temp = path + ".tmp";
		File.WriteAllBytes(temp, item.ToBytes());
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		File.Move(temp, path);
		Logger.InfoCh(LogChannels.Persistence, "Saved " + fileName);
	}

	/// <summary>
	/// Null when there is no such file or it cannot be read.
	/// </summary>
	public static T Load<T>(string fileName, RakshaRoot root) where T : ProtoItem
	{
		string path = PathOf(fileName);
		if (!File.Exists(path))
		{
			return null;
		}
		try
		{
			return ProtoInput.FromBytes<T>(File.ReadAllBytes(path), root);
		}
		catch (Exception e)
		{
			Logger.WarnCh(LogChannels.Persistence, "Could not read " + fileName + ": " + e.Message);
			return null;
		}
	}

	public static void Delete(string fileName)
	{
		string path = PathOf(fileName);
		if (File.Exists(path))
		{
			File.Delete(path);
			Logger.InfoCh(LogChannels.Persistence, "Deleted " + fileName);
		}
	}
}
