/*
 * Runs SimpleExecute.exe under mono as a child process and checks its exit code and what it
 * starts. One test passes a script path split at its spaces and waits for the script to write a
 * marker file. The other passes no argument, then a path that does not exist, and expects exit
 * code 0 both times.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

public class SimpleExecuteTests
{
	static int RunSimpleExecute(string arguments)
	{
		string exe = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "SimpleExecute.exe");
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments);
		start.UseShellExecute = false;
		using (Process process = Process.Start(start))
		{
			process.WaitForExit();
			return process.ExitCode;
		}
	}

	[Fact]
	public void JoinsTheArgumentsIntoOneFileNameAndStartsIt()
	{
		// The folder name holds a space and the process id, so the joined path must keep its
		// space, and parallel runs get separate folders.
		string folder = Path.Combine(Path.GetTempPath(), "Simple Execute " + Process.GetCurrentProcess().Id);
		Directory.CreateDirectory(folder);
		string script = Path.Combine(folder, "touch it.sh");
		string marker = Path.Combine(folder, "ran");
		File.WriteAllText(script, "#!/bin/sh\necho ran > \"" + marker + "\"\n");
		Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
		try
		{
			// The path is given in pieces, split at its spaces, as a shell passes it unquoted.
			Assert.Equal(0, RunSimpleExecute(script.Replace(" ", "\" \"").Insert(0, "\"") + "\""));
			// The script may finish after the exe exits, so the marker is polled for about five
			// seconds.
			for (int i = 0; i < 50 && !File.Exists(marker); i++)
				System.Threading.Thread.Sleep(100);
			Assert.True(File.Exists(marker));
		}
		finally
		{
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void NoArgumentsAndAMissingFileDoNothingAndExitCleanly()
	{
		Assert.Equal(0, RunSimpleExecute(""));
		Assert.Equal(0, RunSimpleExecute("/no/such/file"));
	}
}
