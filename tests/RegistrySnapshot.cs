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
	Dictionary<RegistryKey, Dictionary<string, object>> saved = new Dictionary<RegistryKey, Dictionary<string, object>>();

	public RegistrySnapshot(string path)
	{
		this.path = path;
		foreach (RegistryKey hive in new[] { Registry.LocalMachine, Registry.CurrentUser })
			using (RegistryKey key = hive.OpenSubKey(path))
			{
				saved[hive] = key == null ? null : new Dictionary<string, object>();
				if (key != null)
					foreach (string name in key.GetValueNames())
						saved[hive][name] = key.GetValue(name);
			}
	}

	public void Dispose()
	{
		foreach (var hive in saved)
		{
			hive.Key.DeleteSubKeyTree(path, false);
			if (hive.Value != null)
				using (RegistryKey key = hive.Key.CreateSubKey(path))
					foreach (var value in hive.Value)
						key.SetValue(value.Key, value.Value);
		}
	}
}
