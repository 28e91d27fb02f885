using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs code that opens modal windows on a thread of its own and answers each window that
/// opens, on that window's thread, as a user would.
/// </summary>
static class Dialogs
{
	public static List<string> Run(Action action, Action<Form> answer)
	{
		List<string> seen = new List<string>();
		Exception error = null;
		Thread thread = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		List<Form> answered = new List<Form>();
		while (!thread.Join(100))
		{
			List<Form> open = new List<Form>();
			try
			{
				foreach (Form form in Application.OpenForms)
					open.Add(form);
			}
			catch (InvalidOperationException)
			{
				continue;	// a window opened or closed meanwhile: look again
			}
			foreach (Form form in open)
			{
				if (answered.Contains(form) || !form.Visible) continue;
				answered.Add(form);
				seen.Add(form.Text);
				form.BeginInvoke((MethodInvoker)(() => answer(form)));
			}
		}
		if (error != null) throw new Exception("Failed in the dialog thread", error);
		return seen;
	}
}
