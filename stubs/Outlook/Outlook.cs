// STAND-IN for Outlook: the Outlook object model that K'Alert uses (Microsoft.Office.Interop.Outlook),
// with only the members it calls. The console in OutlookHost.cs plays the user; this file does what
// Outlook does in answer: windows, reminders and their events, and mail that it "sends" by printing
// it. It is not Microsoft's assembly.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlItemType { olMailItem = 0, olAppointmentItem = 1, olContactItem = 2, olTaskItem = 3 }
	public enum OlImportance { olImportanceLow = 0, olImportanceNormal = 1, olImportanceHigh = 2 }
	public enum OlTaskStatus { olTaskNotStarted = 0, olTaskInProgress = 1, olTaskComplete = 2, olTaskWaiting = 3, olTaskDeferred = 4 }

	public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
	public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);
	public delegate void InspectorEvents_10_CloseEventHandler();
	public delegate void ExplorerEvents_10_CloseEventHandler();
	public delegate void ReminderCollectionEvents_ReminderFireEventHandler(Reminder ReminderObject);
	public delegate void ReminderCollectionEvents_ReminderRemoveEventHandler();
	public delegate void ReminderCollectionEvents_ReminderChangeEventHandler(Reminder ReminderObject);
	public delegate void ReminderCollectionEvents_SnoozeEventHandler(Reminder ReminderObject);

	public class Application
	{
		public Inspectors Inspectors = new Inspectors();
		public Explorers Explorers = new Explorers();
		public Reminders Reminders = new Reminders();
		public Assistant Assistant = new Assistant();

		public NameSpace GetNamespace(string Type)
		{
			return new NameSpace();
		}

		public object CreateItem(OlItemType ItemType)
		{
			switch (ItemType)
			{
				case OlItemType.olMailItem: return new MailItem();
				case OlItemType.olAppointmentItem: return new AppointmentItem();
				case OlItemType.olContactItem: return new ContactItem();
				default: return new TaskItem();
			}
		}
	}

	public class NameSpace
	{
	}

	/// <summary>
	/// A window: it has command bars with a "Standard" bar, and raises Close when it closes.
	/// </summary>
	public abstract class Window
	{
		public CommandBars CommandBars = new CommandBars();

		protected Window()
		{
			CommandBars.bars.Add(new CommandBar { Name = "Standard" });
		}

		internal abstract void RaiseClose();
	}

	public interface ExplorerEvents_10_Event
	{
		event ExplorerEvents_10_CloseEventHandler Close;
	}

	public class Explorer : Window, ExplorerEvents_10_Event
	{
		event ExplorerEvents_10_CloseEventHandler close;
		event ExplorerEvents_10_CloseEventHandler ExplorerEvents_10_Event.Close { add { close += value; } remove { close -= value; } }
		internal override void RaiseClose() { if (close != null) close(); }
	}

	public interface InspectorEvents_10_Event
	{
		event InspectorEvents_10_CloseEventHandler Close;
	}

	public class Inspector : Window, InspectorEvents_10_Event
	{
		public object CurrentItem;
		event InspectorEvents_10_CloseEventHandler close;
		event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close { add { close += value; } remove { close -= value; } }
		internal override void RaiseClose() { if (close != null) close(); }
	}

	public class Explorers : IEnumerable
	{
		internal List<Explorer> windows = new List<Explorer>();
		public event ExplorersEvents_NewExplorerEventHandler NewExplorer;
		public int Count { get { return windows.Count; } }
		public IEnumerator GetEnumerator() { return windows.ToArray().GetEnumerator(); }

		internal void Add(Explorer explorer)
		{
			windows.Add(explorer);
			if (NewExplorer != null) NewExplorer(explorer);
		}
	}

	public class Inspectors : IEnumerable
	{
		internal List<Inspector> windows = new List<Inspector>();
		public event InspectorsEvents_NewInspectorEventHandler NewInspector;
		public int Count { get { return windows.Count; } }
		public IEnumerator GetEnumerator() { return windows.ToArray().GetEnumerator(); }

		internal void Add(Inspector inspector)
		{
			windows.Add(inspector);
			if (NewInspector != null) NewInspector(inspector);
		}
	}

	public class Reminders
	{
		public event ReminderCollectionEvents_ReminderFireEventHandler ReminderFire;
		public event ReminderCollectionEvents_ReminderRemoveEventHandler ReminderRemove;
		public event ReminderCollectionEvents_ReminderChangeEventHandler ReminderChange;
		public event ReminderCollectionEvents_SnoozeEventHandler Snooze;

		internal void Fire(Reminder reminder) { reminder.SetItemReminder(true); if (ReminderFire != null) ReminderFire(reminder); }
		internal void Remove() { if (ReminderRemove != null) ReminderRemove(); }
		internal void Change(Reminder reminder) { if (ReminderChange != null) ReminderChange(reminder); }
		internal void SnoozeReminder(Reminder reminder) { reminder.IsVisible = false; if (Snooze != null) Snooze(reminder); }
	}

	public class Reminder
	{
		public object Item;
		/// <summary>
		/// True while the reminder is shown in the reminder window.
		/// </summary>
		public bool IsVisible;
		internal Reminders reminders;
		internal string name;

		/// <summary>
		/// Turns the item's reminder off and takes it out of the reminder window, as Outlook does.
		/// </summary>
		public void Dismiss()
		{
			SetItemReminder(false);
			Console.WriteLine("--- Reminder dismissed: " + name + " ---");
			reminders.Remove();
		}

		/// <summary>
		/// A reminder is shown while its item's reminder is set.
		/// </summary>
		internal void SetItemReminder(bool bSet)
		{
			IsVisible = bSet;
			System.Reflection.FieldInfo reminder_set = Item.GetType().GetField("ReminderSet");
			if (reminder_set != null) reminder_set.SetValue(Item, bSet);
		}
	}

	/// <summary>
	/// Outlook's date for "None", as an unset task date.
	/// </summary>
	static class OutlookDate
	{
		internal static readonly DateTime None = new DateTime(4501, 1, 1);
	}

	public class TaskItem
	{
		public string Subject;
		public OlTaskStatus Status = OlTaskStatus.olTaskNotStarted;
		public DateTime StartDate = OutlookDate.None;
		public DateTime DueDate = OutlookDate.None;
		public OlImportance Importance = OlImportance.olImportanceNormal;
		public bool ReminderSet;
	}

	public class AppointmentItem
	{
		public string Subject;
		public string Location;
		public bool AllDayEvent;
		public DateTime Start = DateTime.Today;
		public DateTime End = DateTime.Today;
		public OlImportance Importance = OlImportance.olImportanceNormal;
		public bool ReminderSet;
	}

	public class MailItem
	{
		public string Subject;
		public string SenderName;
		public DateTime ReceivedTime = DateTime.Now;
		public OlImportance Importance = OlImportance.olImportanceNormal;
		public string FlagRequest;
		public bool ReminderSet;
		public string To;
		public string Body;

		/// <summary>
		/// The stand-in's mail goes nowhere: it is printed.
		/// </summary>
		public void Send()
		{
			Console.WriteLine("--- Mail sent ---\nTo: " + To + "\nSubject: " + Subject + "\n" + Body + "\n---");
		}
	}

	public class ContactItem
	{
		public string FullName;
		public string CompanyName;
		public OlImportance Importance = OlImportance.olImportanceNormal;
	}
}
