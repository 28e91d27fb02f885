// STAND-IN for Outlook: the host's part. It starts Outlook's side with one explorer window, creates
// the add-in registered under a ProgId and connects it as Outlook does at start-up, then reads typed
// commands, one a line, for what a user does in Outlook. It is not Outlook.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
	public class OutlookHost
	{
		public const string Commands =
			"add task|appointment|mail|contact NAME [Field=value|Field=\"value\" ...]   fire|snooze|dismiss NAME   change NAME [Field=value ...]\n" +
			"open NAME   explorer   buttons   click CAPTION   close WINDOW   wait SECONDS   quit";

		public Application Application = new Application();
		public IDTExtensibility2 AddIn;
		Dictionary<string, object> items = new Dictionary<string, object>();
		Dictionary<string, Reminder> reminders = new Dictionary<string, Reminder>();
		List<Window> windows = new List<Window>();
		Array custom = new object[0];

		[STAThread]
		static void Main(string[] args)
		{
			// An error in a dialog is reported and the dialog goes on, as WinForms does on Windows.
			System.Windows.Forms.Application.ThreadException += (sender, e) => Console.WriteLine("Error: " + e.Exception.Message);
			OutlookHost host = new OutlookHost();
			host.Start(args.Length > 0 ? args[0] : "KAlert.Connect");
			Console.WriteLine("Outlook stand-in: one explorer window is open. Commands:\n" + Commands);
			string line;
			while ((line = Console.ReadLine()) != null && host.Execute(line))
			{
			}
			host.Quit();
		}

		/// <summary>
		/// Opens the first explorer, creates the add-in of that ProgId from the assemblies beside the
		/// host, and connects it as Outlook does at start-up.
		/// </summary>
		public void Start(string progId)
		{
			OpenWindow(new Explorer());
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
			{
				try
				{
					foreach (Type type in Assembly.Load(AssemblyName.GetAssemblyName(file)).GetExportedTypes())
						foreach (ProgIdAttribute attribute in type.GetCustomAttributes(typeof(ProgIdAttribute), false))
							if (attribute.Value == progId)
								AddIn = (IDTExtensibility2)Activator.CreateInstance(type);
				}
				catch (System.Exception e) when (!(e is TargetInvocationException))
				{
					// not an assembly that holds add-ins
				}
				if (AddIn != null) break;
			}
			if (AddIn == null)
				throw new ArgumentException("No add-in is registered as " + progId);
			AddIn.OnConnection(Application, ext_ConnectMode.ext_cm_Startup, AddIn, ref custom);
			AddIn.OnStartupComplete(ref custom);
		}

		/// <summary>
		/// Does what one command line says; false once the user quits.
		/// </summary>
		public bool Execute(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				return true;
			try
			{
				switch (words[0])
				{
					case "add":
						object item = Application.CreateItem((OlItemType)Enum.Parse(typeof(OlItemType), "ol" + words[1] + "Item", true));
						string[] name = words[2].Split(new[] { ' ' }, 2);
						SetFields(item, name.Length > 1 ? name[1] : "");
						items[name[0]] = item;
						break;
					case "fire":
						Reminder reminder;
						if (!reminders.TryGetValue(words[1], out reminder))
							reminders[words[1]] = reminder = new Reminder { Item = items[words[1]], reminders = Application.Reminders, name = words[1] };
						Application.Reminders.Fire(reminder);
						break;
					case "snooze":
						Application.Reminders.SnoozeReminder(reminders[words[1]]);
						break;
					case "dismiss":
						reminders[words[1]].Dismiss();
						break;
					case "change":
						SetFields(items[words[1]], words.Length > 2 ? words[2] : "");
						Application.Reminders.Change(reminders[words[1]]);
						break;
					case "open":
						OpenWindow(new Inspector { CurrentItem = items[words[1]] });
						break;
					case "explorer":
						OpenWindow(new Explorer());
						break;
					case "buttons":
						for (int i = 0; i < windows.Count; i++)
							foreach (CommandBar bar in windows[i].CommandBars.bars)
								foreach (CommandBarButton button in bar.Controls.controls)
									if (button.Visible)
										Console.WriteLine((i + 1) + " " + windows[i].GetType().Name + ": [" + button.Caption + "] " + button.TooltipText + " (face " + button.FaceId + ")");
						break;
					case "click":
						string caption = line.Trim().Substring(6).Trim();
						foreach (Window window in windows)
							foreach (CommandBar bar in window.CommandBars.bars)
								foreach (CommandBarButton button in bar.Controls.controls)
									if (button.Visible && button.Caption == caption)
									{
										button.OnClick();
										return true;
									}
						Console.WriteLine("No button " + caption);
						break;
					case "close":
						CloseWindow(windows[Convert.ToInt32(words[1]) - 1]);
						break;
					case "wait":
						System.Threading.Thread.Sleep(TimeSpan.FromSeconds(Convert.ToDouble(words[1])));
						break;
					case "quit":
						return false;
					default:
						Console.WriteLine("Commands:\n" + Commands);
						break;
				}
			}
			catch (System.Exception e)
			{
				Console.WriteLine("Can't do \"" + line.Trim() + "\": " + e.Message);
			}
			return true;
		}

		/// <summary>
		/// Closes every window, then unloads the add-in as Outlook does when it shuts down.
		/// </summary>
		public void Quit()
		{
			while (windows.Count > 0)
				CloseWindow(windows[windows.Count - 1]);
			if (AddIn == null)
				return;
			AddIn.OnBeginShutdown(ref custom);
			AddIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
			AddIn = null;
		}

		void OpenWindow(Window window)
		{
			windows.Add(window);
			if (window is Explorer)
				Application.Explorers.Add((Explorer)window);
			else
				Application.Inspectors.Add((Inspector)window);
		}

		/// <summary>
		/// The window leaves its collection before it raises Close, as in Outlook.
		/// </summary>
		void CloseWindow(Window window)
		{
			windows.Remove(window);
			Application.Explorers.windows.Remove(window as Explorer);
			Application.Inspectors.windows.Remove(window as Inspector);
			window.RaiseClose();
		}

		/// <summary>
		/// Sets the item's fields from Field=value pairs; a value with spaces is given in quotes.
		/// </summary>
		static void SetFields(object item, string assignments)
		{
			foreach (Match match in Regex.Matches(assignments, "(\\w+)=(\"[^\"]*\"|\\S+)"))
			{
				FieldInfo field = item.GetType().GetField(match.Groups[1].Value);
				if (field == null)
					throw new ArgumentException(item.GetType().Name + " has no field " + match.Groups[1].Value);
				string value = match.Groups[2].Value.Trim('"');
				field.SetValue(item, TypeDescriptor.GetConverter(field.FieldType).ConvertFromInvariantString(value));
			}
		}
	}
}
