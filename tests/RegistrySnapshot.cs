using System;
using System.Collections.Generic;
using Microsoft.Win32;

/// <summary>
/// Records a registry key in both hives and puts it back as it was on Dispose, so that a test
/// leaves the registry as it found it.
/// </summary>
class RegistrySnapshot : IDisposable
{
	string path;
	/// <summary>
	/// The longest part of the path that existed, in each hive.
	/// </summary>
	Dictionary<RegistryKey, string> existing = new Dictionary<RegistryKey, string>();
	Dictionary<RegistryKey, Dictionary<string, object>> saved = new Dictionary<RegistryKey, Dictionary<string, object>>();

	public RegistrySnapshot(string path)
	{
		this.path = path;
		foreach (RegistryKey hive in new[] { Registry.LocalMachine, Registry.CurrentUser })
		{
			existing[hive] = path;
			while (existing[hive] != "" && hive.OpenSubKey(existing[hive]) == null)
				existing[hive] = Parent(existing[hive]);
			using (RegistryKey key = hive.OpenSubKey(path))
			{
				saved[hive] = key == null ? null : new Dictionary<string, object>();
				if (key != null)
					foreach (string name in key.GetValueNames())
						saved[hive][name] = key.GetValue(name);
			}
		}
	}

	static string Parent(string key)
	{
		return key.Substring(0, Math.Max(0, key.LastIndexOf('\\')));
	}

	public void Dispose()
	{
		foreach (var hive in saved)
		{
			hive.Key.DeleteSubKeyTree(path, false);
			// The parents that the test made go too, while nothing else is in them.
			for (string parent = Parent(path); parent.Length > existing[hive.Key].Length; parent = Parent(parent))
				using (RegistryKey key = hive.Key.OpenSubKey(parent))
					if (key != null && key.SubKeyCount + key.ValueCount == 0)
						hive.Key.DeleteSubKey(parent, false);
			if (hive.Value != null)
				using (RegistryKey key = hive.Key.CreateSubKey(path))
					foreach (var value in hive.Value)
						key.SetValue(value.Key, value.Value);
		}
	}
}
