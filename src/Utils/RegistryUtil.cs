using System;
using Microsoft.Win32;

namespace RalroLia.Utils
{
	public class RegistryUtil
	{
		private RegistryUtil()
		{
		}

		public static void WriteToRegistry(RegistryKey RegHive, String RegPath, String KeyName, string KeyValue)
		{
			// Every backslash-separated segment is opened or created in turn, so a path like
			// "A\B\C" fills three slots after the hive.
			string[] RegFolders = RegPath.Split('\\');
			RegistryKey[] OpenedKeys = new RegistryKey[RegFolders.Length + 1];
			OpenedKeys[0] = RegHive;

			// Open all keys (create if needed)
			for(int i = 0; i < RegFolders.Length; i++)
			{
				OpenedKeys[i+1] = OpenedKeys[i].OpenSubKey(RegFolders[i], true);
				// Opened writable first; a missing segment is created, so the value can always be
				// written at any depth.
				if(OpenedKeys[i+1] == null) OpenedKeys[i+1] = OpenedKeys[i].CreateSubKey(RegFolders[i]);
			}

			try
			{
				// The last slot holds the deepest key; the value is always stored as a string.
				OpenedKeys[RegFolders.Length].SetValue(KeyName, KeyValue);
			}
			catch(NullReferenceException)
			{
				// The last key returned null... this should not happen
				throw new Exception("Null Reference");
			}
			catch(System.UnauthorizedAccessException)
			{
				throw new Exception("Unauthorized Access");
			}
			finally
			{
				// Every key opened or created here is closed; the hive is the caller's
				for(int i = 1; i < OpenedKeys.Length; i++)	OpenedKeys[i]?.Close();
			}
		}

		public static string ReadFromRegistry(RegistryKey RegHive, string RegPath, string KeyName, string DefaultValue)
		{
			// Unlike the write path, nothing is created here: one missing segment makes the whole
			// read fall back to DefaultValue.
			string[] RegFolders = RegPath.Split('\\');
			string strResult = "";
			RegistryKey[] OpenedKeys = new RegistryKey[RegFolders.Length + 1];
			OpenedKeys[0] = RegHive;

			// Open all keys
			for(int i = 0; i < RegFolders.Length; i++)
			{
				OpenedKeys[i + 1] = OpenedKeys[i].OpenSubKey(RegFolders[i]);
				// Each key is closed once its child is open; the hive is the caller's
				if(i > 0)	OpenedKeys[i].Close();
				if(OpenedKeys[i + 1] == null) return DefaultValue;
				// The value is read only once the loop reaches the last segment, so intermediate
				// keys are just walked through.
				if(i == RegFolders.Length - 1)	strResult = (String)OpenedKeys[i+1].GetValue(KeyName, DefaultValue);
			}
			OpenedKeys[RegFolders.Length].Close();
			return strResult;
		}

	}
}
