using System;

namespace KAlert
{
	/// <summary>
	///   The add-in's start-up and shutdown.
	/// </summary>
	public partial class Connect
	{
		/// <summary>
		///      Implements the OnStartupComplete method of the IDTExtensibility2 interface.
		///      Receives notification that the host application has completed loading.
		/// </summary>
		/// <param term='custom'>
		///      Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnStartupComplete(ref System.Array custom)
		{
			Soldevio.Utility.SetupLogFileName();

			// The licence and trial check decides whether the add-in goes on at all.
			if (!CanProgramStart())
			{
				Soldevio.Utility.LogWritingOperation("KAlert is not started: the licence check refused it");
				return;
			}

			LoadKonvertReminderProfile();
			OutlookItemSink = new System.Collections.ArrayList();
			ReminderFiredTime_table = new System.Collections.Hashtable();

			MyInspectorCollection = OutlookApp.Inspectors;
			MyInspectorCollection.NewInspector += new Microsoft.Office.Interop.Outlook.InspectorsEvents_NewInspectorEventHandler(Inspectors_NewInspector);
			MyExplorerCollection = OutlookApp.Explorers;
			MyExplorerCollection.NewExplorer += new Microsoft.Office.Interop.Outlook.ExplorersEvents_NewExplorerEventHandler(Explorers_NewExplorer);
			// The explorers opened before the add-in was loaded get their button here.
			foreach (Microsoft.Office.Interop.Outlook.Explorer explorer in MyExplorerCollection)
				Explorers_NewExplorer(explorer);

			MyRemindersCollection = OutlookApp.Reminders;
			MyRemindersCollection.ReminderFire += new Microsoft.Office.Interop.Outlook.ReminderCollectionEvents_ReminderFireEventHandler(MyRemindersCollection_ReminderFire);
			MyRemindersCollection.ReminderRemove += new Microsoft.Office.Interop.Outlook.ReminderCollectionEvents_ReminderRemoveEventHandler(MyRemindersCollection_ReminderRemove);
			MyRemindersCollection.ReminderChange += new Microsoft.Office.Interop.Outlook.ReminderCollectionEvents_ReminderChangeEventHandler(MyRemindersCollection_ReminderChange);
			MyRemindersCollection.Snooze += new Microsoft.Office.Interop.Outlook.ReminderCollectionEvents_SnoozeEventHandler(MyRemindersCollection_Snooze);

			lastTimeCheckKAlert = DateTime.Now;
			update_timer = new System.Timers.Timer(1000);
			update_timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerEvent);
			update_timer.Start();

			Soldevio.Utility.LogWritingOperation("KAlert is loaded");
		}

		/// <summary>
		/// Stops the timer, unhooks Outlook's events and lets go of Outlook. It runs when the last
		/// window closes and again when Outlook unloads the add-in, so each step runs only once.
		/// </summary>
		private void ShutDownAddIn()
		{
			if (update_timer != null)
			{
				update_timer.Stop();
				update_timer.Elapsed -= new System.Timers.ElapsedEventHandler(OnTimerEvent);
				update_timer.Dispose();
				update_timer = null;
			}
			if (MyRemindersCollection != null)
			{
				MyRemindersCollection.ReminderFire -= new Microsoft.Office.Interop.Outlook.ReminderCollectionEvents_ReminderFireEventHandler(MyRemindersCollection_ReminderFire);
				MyRemindersCollection.ReminderRemove -= new Microsoft.Office.Interop.Outlook.ReminderCollectionEvents_ReminderRemoveEventHandler(MyRemindersCollection_ReminderRemove);
				MyRemindersCollection.ReminderChange -= new Microsoft.Office.Interop.Outlook.ReminderCollectionEvents_ReminderChangeEventHandler(MyRemindersCollection_ReminderChange);
				MyRemindersCollection.Snooze -= new Microsoft.Office.Interop.Outlook.ReminderCollectionEvents_SnoozeEventHandler(MyRemindersCollection_Snooze);
				MyRemindersCollection = null;
			}
			if (MyInspectorCollection != null)
			{
				MyInspectorCollection.NewInspector -= new Microsoft.Office.Interop.Outlook.InspectorsEvents_NewInspectorEventHandler(Inspectors_NewInspector);
				MyInspectorCollection = null;
			}
			if (MyExplorerCollection != null)
			{
				MyExplorerCollection.NewExplorer -= new Microsoft.Office.Interop.Outlook.ExplorersEvents_NewExplorerEventHandler(Explorers_NewExplorer);
				MyExplorerCollection = null;
			}
			if (OutlookItemSink != null)
				OutlookItemSink.Clear();
			OutlookApp = null;
		}
	}
}
