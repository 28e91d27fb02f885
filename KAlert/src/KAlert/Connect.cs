/*
 * Forwards Outlook reminders by mail as an Outlook add-in, and it also decides through a licence
 * check whether the add-in may start. Reminder fire events stamp each reminder with its fire time
 * in a shared table, and snooze, change and remove events take entries out again. A timer pass
 * picks the entries older than the configured delay, sends one mail listing them to an email or
 * text-message address, and can then dismiss them. Settings are read from and written to a
 * registry key under LocalMachine. New inspector and explorer windows are wrapped and kept in a
 * list so that option changes can be pushed to each of them. The reminder events and the timer use
 * the table from different threads, so each change or enumeration of it takes the table's SyncRoot
 * lock.
 */
using System;
using Extensibility;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Win32;
using QUAVEVEX.Client;

namespace KAlert
{
	#region Read me for Add-in installation and setup information.
	// When run, the Add-in wizard prepared the registry for the Add-in.
	// At a later time, if the Add-in becomes unavailable for reasons such as:
	//   1) You moved this project to a computer other than which is was originally created on.
	//   2) You chose 'Yes' when presented with a message asking if you wish to remove the Add-in.
	//   3) Registry corruption.
	// you will need to re-register the Add-in by building the Connect
	//  project by right clicking the  project in the Solution Explorer,
	//  then choosing install.

	#endregion

	/// <summary>
	///   The object for implementing an Add-in.
	/// </summary>
	/// <seealso class='IDTExtensibility2' />
	[GuidAttribute("043040E1-FFE3-43DF-B80B-79A81E09CCC2"), ProgIdAttribute("KAlert.Connect")]
	public partial class Connect : Extensibility.IDTExtensibility2
	{
		/// <summary>
		/// Host root object given to OnConnection; OnDisconnection clears it.
		/// </summary>
		private object applicationObject; 
		private object addInInstance;
		/// <summary>
		/// The same host object cast to the Outlook application; it is used to create mail, count
		/// windows and show assistant alerts.
		/// </summary>
		public Microsoft.Office.Interop.Outlook.Application OutlookApp;
		/// <summary>
		/// Holds InspectorWrapper and ExplorerWrapper objects, one per window seen by the
		/// new-window handlers. Keeping them here keeps them reachable, and NotifyReminderOptions
		/// walks this list.
		/// </summary>
		public System.Collections.ArrayList OutlookItemSink;
		private Microsoft.Office.Interop.Outlook.Inspectors MyInspectorCollection;
		private Microsoft.Office.Interop.Outlook.Explorers MyExplorerCollection;
		/// <summary>
		/// Maps each fired Reminder to the local time it fired. Entries are added only while
		/// forwarding is on. They are removed on snooze, change or removal, or after they are
		/// forwarded.
		/// </summary>
		private System.Collections.Hashtable ReminderFiredTime_table;
		private Microsoft.Office.Interop.Outlook.Reminders MyRemindersCollection;
		/// <summary>
		/// End time of the last timer pass. A pass runs only when the current time is more than
		/// five seconds past it. While a pass runs, the value is pushed a day ahead.
		/// </summary>
		private DateTime lastTimeCheckKAlert;
		private System.Timers.Timer update_timer;
		/// <summary>
		/// Starts true. CanProgramStart lowers it only when the licence client reports that the
		/// product isn't activated.
		/// </summary>
		public bool bSoftwareActivated = true;
		public bool bKAlertActivated;
		/// <summary>
		/// Seconds a fired reminder must stay in the table, neither snoozed nor changed, before it
		/// is forwarded. The loader defaults it to 60.
		/// </summary>
		public int nReminderTriggerDelaySeconds;
		public KAlertActionEnum KAlertActionOption;
		public string strKAlertMobileServiceCarrier;
		public string strKAlertMobilePhoneNumber;
		public string strKAlertEmailAddress;
		public string strReminderPhoneNumber;
        /// <summary>
        /// When true, forwarded reminders that are still showing are dismissed after forwarding.
        /// </summary>
        public bool bReminderDismissedAfterKAlert;
		/// <summary>
		/// Read from the TargetDir registry value on load; SaveKonvertReminderProfile doesn't write
		/// it back.
		/// </summary>
		public string strApplicationDirectory = "";

		public Connect()
		{
		}

		/// <summary>
		///      Implements the OnConnection method of the IDTExtensibility2 interface.
		///      Receives notification that the Add-in is being loaded.
		/// </summary>
		/// <param term='application'>
		///      Root object of the host application.
		/// </param>
		/// <param term='connectMode'>
		///      Describes how the Add-in is being loaded.
		/// </param>
		/// <param term='addInInst'>
		///      Object representing this Add-in.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
		{
			applicationObject = application;
			addInInstance = addInInst;
			OutlookApp = (Microsoft.Office.Interop.Outlook.Application) application;

			// The host calls OnStartupComplete itself only when the add-in loads at host startup.
			// When the add-in loads later, the call is made here so setup still runs.
			if (connectMode != Extensibility.ext_ConnectMode.ext_cm_Startup)
			{
				this.OnStartupComplete(ref custom);
			}
		}

		/// <summary>
		///     Implements the OnDisconnection method of the IDTExtensibility2 interface.
		///     Receives notification that the Add-in is being unloaded.
		/// </summary>
		/// <param term='disconnectMode'>
		///      Describes how the Add-in is being unloaded.
		/// </param>
		/// <param term='custom'>
		///      Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
		{
			// On host shutdown the host raises OnBeginShutdown itself. For any other unload it is
			// called here, so ShutDownAddIn and the unload log still run.
			if (disconnectMode != Extensibility.ext_DisconnectMode.ext_dm_HostShutdown)
			{
				this.OnBeginShutdown(ref custom);
			}
			applicationObject = null;
		}
		
		/// <summary>
		///      Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
		///      Receives notification that the collection of Add-ins has changed.
		/// </summary>
		/// <param term='custom'>
		///       Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />		
		public void OnAddInsUpdate(ref System.Array custom)
		{
		}

		/// <summary>
		/// Returns true when the add-in may run: the product is activated, the trial hasn't
		/// expired, or the activation wizard ended with activation. It shows the wizard when one is
		/// due and refreshes bSoftwareActivated.
		/// </summary>
		private bool CanProgramStart()
		{
			string FullProductName = "K'Alert";
			string strProductName = "KAlert";
			string strProductVersion = "1.1";
			string strLicenseVendorID = "LICENSE_VENDOR_ID";
			string strQUAVEVEXWebSiteLink = "www.ixlarex.org";
			int nPortNumber = 12200;
			int nTrialDurationInDays = 30;
			int nReminderPeriodDuringTrial = 30;

			QUAVEVEX.Client.JalleLia quavevex = null;
			try
			{
				// A failure to create the client is shown to the user and counts as a refused
				// start.
				quavevex = new QUAVEVEX.Client.JalleLia(strProductName, strProductVersion, strLicenseVendorID, strQUAVEVEXWebSiteLink, nPortNumber);
			}
			catch (Exception e)
			{
				Soldevio.Utility.MessageBoxException("Exception in Creating QUAVEVEX Client : " + e.Message);
				return false;
			}

			bool bValidStart = true;
			if (!quavevex.IsProductActivated())
			{
				DateTime trial_start_date = quavevex.GetTrialStartDate();
				// Example: with a trial that started 35 days ago, start plus 30 days lies five
				// days in the past. The trial is then expired, and nDaysRemaining below becomes 30
				// - 35 = -5.
				bool bTrialExpired = trial_start_date.AddDays(nTrialDurationInDays) < DateTime.Now;
				bValidStart = !bTrialExpired;

				bool bReminderScreen = true;
				// Days counts whole elapsed days, so a start 10.5 days ago gives 30 - 10 = 20.
				int nDaysRemaining = nTrialDurationInDays - DateTime.Now.Subtract(trial_start_date).Days;
				if (!bTrialExpired)
				{
					DateTime datLastReminder = quavevex.GetLastReminderDate();
					// The wizard shows if the last reminder is over 30 days old, or the remaining
					// days are a multiple of 30 and none was shown today, or fewer than 30 days
					// remain. With both settings at 30, the last clause holds from the first full
					// day on, so each start during the trial shows the wizard. An expired trial
					// keeps bReminderScreen true.
					bReminderScreen = datLastReminder.AddDays(nReminderPeriodDuringTrial) < DateTime.Now ||
						(nDaysRemaining % nReminderPeriodDuringTrial == 0 && datLastReminder.Date != DateTime.Now.Date) ||
						(nDaysRemaining < nReminderPeriodDuringTrial);
				}

				if (bReminderScreen)
				{
					ActivationWizard_Form activationWizard = new ActivationWizard_Form();
					activationWizard.jallelia = quavevex;
					activationWizard.nTrialRemaining = nDaysRemaining;
					activationWizard.bTrialExpired = bTrialExpired;
					activationWizard.bRegistered = quavevex.IsProductRegistered();
					activationWizard.strProductName = strProductName;
					activationWizard.strFullProductName = FullProductName;
					activationWizard.strProductVersion = strProductVersion;
					activationWizard.ShowDialog();

					// After the wizard closes, its own fields decide the result: the start passes
					// when it reports the trial unexpired or the product activated.
					bValidStart = !activationWizard.bTrialExpired || activationWizard.bActivated;

					// The reminder date is stamped only while the trial is still running; that
					// date feeds the 30-day test above.
					if (!activationWizard.bTrialExpired)
						quavevex.SetLastReminderDate(DateTime.Now);
					activationWizard.Dispose();
				}

				// Read again after the wizard, because activation can happen inside it.
				bSoftwareActivated = quavevex.IsProductActivated();
			}

			return bValidStart;
		}


		/// <summary>
		///      Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
		///      Receives notification that the host application is being unloaded.
		/// </summary>
		/// <param term='custom'>
		///      Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnBeginShutdown(ref System.Array custom)
		{
			this.ShutDownAddIn();

			Soldevio.Utility.LogWritingOperation("KAlert is unloaded");
		}

		private void OnTimerEvent(object source, System.Timers.ElapsedEventArgs e)
		{
			// A pass needs forwarding switched on, at least one waiting reminder, and more than
			// five seconds since the last pass ended.
			if (bKAlertActivated && ReminderFiredTime_table.Count > 0 && DateTime.Now > lastTimeCheckKAlert.AddSeconds(5))
			{
				// Pushing the check time a day ahead makes any tick that arrives during this pass
				// fail the test above, so passes don't run over each other on the timer's threads.
				lastTimeCheckKAlert = DateTime.Now.AddDays(1);
				// If reading the reminders or forwarding throws, the due reminders stay in the
				// table and are tried again on a later pass.
				try
				{
					// Drops reminders whose item no longer has a reminder set, before the due ones
					// are chosen.
					RemoveAllObsoleteReminders();

					System.Collections.ArrayList triggered_reminders = new System.Collections.ArrayList();
					// Due reminders are gathered into a separate list first, because removing entries
					// from the table while enumerating its keys would throw. The host's reminder
					// events change the table on their own thread, so they wait for the lock.
					lock (ReminderFiredTime_table.SyncRoot)
						foreach(Microsoft.Office.Interop.Outlook.Reminder reminder in ReminderFiredTime_table.Keys)
						{
							// Example: a reminder that fired at 10:00:00 with a 60-second delay is
							// picked by the first pass after 10:01:00.
							if ( ((DateTime) ReminderFiredTime_table[reminder]).AddSeconds(nReminderTriggerDelaySeconds) < (DateTime.Now) )
							{
								triggered_reminders.Add(reminder);
							}
						}

					if (triggered_reminders.Count > 0)
					{
						// One mail covers every reminder that is due in this pass.
						TriggerReminderForwarding(triggered_reminders);

						// don't remove N times for N reminders
						lock (ReminderFiredTime_table.SyncRoot)
							foreach (Microsoft.Office.Interop.Outlook.Reminder reminder in triggered_reminders)
								ReminderFiredTime_table.Remove(reminder);
					}
				}
				catch (Exception ex)
				{
					Soldevio.Utility.MessageBoxException("Exception in Timer Event() : " + ex.Message);
				}
				// The check time is reset only after the pass ends, so the next pass comes at
				// least five seconds after this one finishes, whether or not it threw.
				lastTimeCheckKAlert = DateTime.Now;
			}
		}

		private void LoadKonvertReminderProfile()
		{
			// Same key path as SaveKonvertReminderProfile, under LocalMachine.
			string profile = @"Software\Ixlarex\Konvert\ReminderForwarding";

			try
			{
                // The key is opened for reading, so a user without write access to LocalMachine
                // still gets the settings. Only a missing key is created, which needs write access;
                // without it the catch logs the error and all settings keep their defaults.
                Microsoft.Win32.RegistryKey master_key = Registry.LocalMachine.OpenSubKey(profile) ?? Registry.LocalMachine.CreateSubKey(profile); 
				try
				{
					// Booleans are saved through SetValue(bool), which stores their text, so they
					// are read back by comparing with "True". A missing value falls back to
					// "False".
					bKAlertActivated = (master_key.GetValue("bKAlertActivated", "False").ToString() == "True");
					// A missing value gives 60. Convert.ToInt32 accepts both a stored DWORD and
					// the default string. A non-numeric string throws into the outer catch, and
					// the settings after it keep their earlier values.
					nReminderTriggerDelaySeconds = Convert.ToInt32(master_key.GetValue("nReminderTriggerDelaySeconds", "60"));
					// The stored number is cast without a range check. A value that is neither
					// EMail nor TextMessage sends no mail in TriggerReminderForwarding.
					KAlertActionOption = (KAlertActionEnum) Convert.ToInt32(master_key.GetValue("nKAlertActionOption", "0"));
					strKAlertMobileServiceCarrier = master_key.GetValue("strKAlertMobileServiceCarrier", "").ToString();
					strKAlertMobilePhoneNumber = master_key.GetValue("strKAlertMobilePhoneNumber", "").ToString();
					strKAlertEmailAddress = master_key.GetValue("strKAlertEmailAddress", "").ToString();
					strReminderPhoneNumber = master_key.GetValue("strReminderPhoneNumber", "").ToString();
                    bReminderDismissedAfterKAlert = master_key.GetValue("bReminderDismissedAfterKAlert", "False").ToString() == "True";
					strApplicationDirectory = master_key.GetValue("TargetDir", "").ToString();
				}
				finally
				{
					// Runs even when a read throws, so the key handle is released.
					master_key.Close();
				}
			}
			catch (Exception e)
			{
				Soldevio.Utility.LogWritingException("Exception: Error in opening registry " +
					profile + " to read : " + e.Message);
			}
		}

		public void SaveKonvertReminderProfile()
		{
			string profile = @"Software\Ixlarex\Konvert\ReminderForwarding";

			try
			{
				// CreateSubKey opens the key for writing, or creates it, and needs write access to
				// LocalMachine. A failure is logged, and any values set before it stay written.
				Microsoft.Win32.RegistryKey master_key = Registry.LocalMachine.CreateSubKey(profile);
				try
				{
					// A bool is stored as its text "True" or "False", which matches the string
					// compare in the loader; the int values are stored as DWORDs.
					master_key.SetValue("bKAlertActivated", bKAlertActivated);
					master_key.SetValue("nReminderTriggerDelaySeconds", nReminderTriggerDelaySeconds);
					master_key.SetValue("nKAlertActionOption", (int) KAlertActionOption);
					master_key.SetValue("strKAlertMobileServiceCarrier", strKAlertMobileServiceCarrier);
					master_key.SetValue("strKAlertMobilePhoneNumber", strKAlertMobilePhoneNumber);
					master_key.SetValue("strKAlertEmailAddress", strKAlertEmailAddress);
					master_key.SetValue("strReminderPhoneNumber", strReminderPhoneNumber);
					master_key.SetValue("bReminderDismissedAfterKAlert", bReminderDismissedAfterKAlert);
				}
				finally
				{
					master_key.Close();
				}
			}
			catch (Exception e)
			{
				Soldevio.Utility.LogWritingException("Exception: Error in opening registry " +
					profile + " to write : " + e.Message);
			}
		}

		// triggered when a reminder fires.
		private void MyRemindersCollection_ReminderFire(Microsoft.Office.Interop.Outlook.Reminder reminder)
		{
			// Nothing is recorded while forwarding is off.
			if (!bKAlertActivated) return;
			// A reminder that fires again overwrites its earlier time, which restarts its delay.
			lock (ReminderFiredTime_table.SyncRoot)
				ReminderFiredTime_table[reminder] = DateTime.Now;
		}

		// triggered when a reminder is dismissed or other similiar event.
		private void MyRemindersCollection_ReminderRemove()
		{
			// The removed reminder isn't passed in, so the whole table is searched for items whose
			// reminder is no longer set.
			RemoveAllObsoleteReminders();
		}

		private void RemoveAllObsoleteReminders()
		{
			if (!bKAlertActivated) return;
			System.Collections.ArrayList obsolete_reminder_list = new System.Collections.ArrayList();
			bool bReminderSet;

			// The host's reminder events and the timer's pass change the table on different
			// threads, so each holds the lock while it reads or changes it.
			lock (ReminderFiredTime_table.SyncRoot)
			{
				foreach (Microsoft.Office.Interop.Outlook.Reminder reminder in ReminderFiredTime_table.Keys)
				{
					bReminderSet = false;
					// An item whose reminder was cleared, or an item of any other type such as a
					// contact, leaves bReminderSet false and is dropped.
					if (reminder.Item is Microsoft.Office.Interop.Outlook.TaskItem)
					{
						bReminderSet = ((Microsoft.Office.Interop.Outlook.TaskItem) reminder.Item).ReminderSet;
					}
					else if (reminder.Item is Microsoft.Office.Interop.Outlook.AppointmentItem)
					{
						bReminderSet = ((Microsoft.Office.Interop.Outlook.AppointmentItem) reminder.Item).ReminderSet;
					}
					else if (reminder.Item is Microsoft.Office.Interop.Outlook.MailItem)
					{
						bReminderSet = ((Microsoft.Office.Interop.Outlook.MailItem) reminder.Item).ReminderSet;
					}
					if ( ! bReminderSet )
						obsolete_reminder_list.Add(reminder);
				}

				// Removal waits until the enumeration ends, because changing a Hashtable while
				// enumerating its keys throws.
				foreach (Microsoft.Office.Interop.Outlook.Reminder reminder in obsolete_reminder_list)
					ReminderFiredTime_table.Remove(reminder);
			}
		}

		// triggered when a reminder is snoozed
		private void MyRemindersCollection_Snooze(Microsoft.Office.Interop.Outlook.Reminder reminder)
		{
			// A snoozed reminder leaves the table, so it is forwarded only if it fires again and
			// then waits out the delay again.
			if (!bKAlertActivated) return;
			lock (ReminderFiredTime_table.SyncRoot)
				ReminderFiredTime_table.Remove(reminder);
		}

		// triggered when a reminder is changed and by any other similiar event
		private void MyRemindersCollection_ReminderChange(Microsoft.Office.Interop.Outlook.Reminder reminder)
		{
			// Any change to a reminder resets its tracking in the same way a snooze does.
			if (!bKAlertActivated) return;
			lock (ReminderFiredTime_table.SyncRoot)
				ReminderFiredTime_table.Remove(reminder);
		}

		private void TriggerReminderForwarding(System.Collections.ArrayList reminder_list)
		{
			if (!bKAlertActivated) return;

			// Only the EMail and TextMessage actions send mail; any other action goes straight to
			// the optional dismissal.
			if (KAlertActionOption == KAlertActionEnum.EMail || KAlertActionOption == KAlertActionEnum.TextMessage)
			{
				string to_address = "";
				switch (KAlertActionOption)
				{
					case KAlertActionEnum.EMail:
						to_address = strKAlertEmailAddress;
						break;
					case KAlertActionEnum.TextMessage:
						// The text-message address is built by the utility from the carrier and
						// the phone number.
						to_address = Soldevio.Utility.GetTextMessageEmail(
							strKAlertMobileServiceCarrier, strKAlertMobilePhoneNumber);
						break;
				}

				try
				{
					Microsoft.Office.Interop.Outlook.NameSpace mapiNameSpace =
						OutlookApp.GetNamespace("MAPI");
					Microsoft.Office.Interop.Outlook.MailItem email_item =
						(Microsoft.Office.Interop.Outlook.MailItem) OutlookApp.CreateItem(
						Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
					email_item.Subject = "Forwarded Reminder";
					email_item.To = to_address;
					// Item texts end their lines with \n, and the body gets \r\n line breaks
					// before it is sent.
					email_item.Body = EmailReminderText(reminder_list).Replace("\n", "\r\n");
					email_item.Send();
					email_item = null;
				}
				catch (Exception e)
				{
					Soldevio.Utility.MessageBoxException("Exception in Sending Reminder email to " + to_address +
						" : " + e.Message);
					// The timer's pass then keeps the reminders in its table, undismissed, and
					// tries them again.
					throw;
				}
			}

			// Dismissal happens only after the mail was sent, or for an action that sends none.
			if (bReminderDismissedAfterKAlert)

			// dismiss reminder after k'alert is triggered
			{ 
				foreach (Microsoft.Office.Interop.Outlook.Reminder reminder in reminder_list)
				{
					// Only reminders that are still showing are dismissed.
					if (reminder.IsVisible)
						reminder.Dismiss();
				}
			}
		}

		private string EmailReminderText(System.Collections.ArrayList reminder_list)
		{
			string EMAIL_TEXT_MESSAGE = "";

			// Example: three reminders give a first line of "3 K'Alert", while one gives just
			// "K'Alert". Each item then adds its own text ending in ".\n".
			EMAIL_TEXT_MESSAGE += (reminder_list.Count > 1 ? reminder_list.Count + " " : "") + "K'Alert\n";
			foreach (Microsoft.Office.Interop.Outlook.Reminder reminder in reminder_list)
			{
				EMAIL_TEXT_MESSAGE += EmailReminderText(reminder.Item);
			}

			return EMAIL_TEXT_MESSAGE;
		}

		/// <summary>
		/// Builds one entry for a task, appointment, mail or contact; any other item gives just
		/// ".\n". If reading a property throws, the error is shown and the text built so far is
		/// returned without its ending.
		/// </summary>
		public string EmailReminderText(object CurrentItem)
		{
			string EMAIL_TEXT_MESSAGE = "";
			try
			{
				if (CurrentItem is Microsoft.Office.Interop.Outlook.TaskItem)
				{
					Microsoft.Office.Interop.Outlook.TaskItem task = 
						(Microsoft.Office.Interop.Outlook.TaskItem) CurrentItem;
					EMAIL_TEXT_MESSAGE += "Task:";
					if (task.Subject != null && task.Subject.Trim() != "")
					{
						EMAIL_TEXT_MESSAGE += " " + task.Subject.Trim();
					}
					string task_status = "";
					switch(task.Status)
					{
						case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskComplete:
							task_status = "Completed";
							break;
						case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskDeferred:
							task_status = "Deferred";
							break;
						case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskInProgress:
							task_status = "In Progress";
							break;
						case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskNotStarted:
							task_status = "Not Started";
							break;
						case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskWaiting:
							task_status = "Waiting";
							break;
					}
					EMAIL_TEXT_MESSAGE += " (" + task_status + ")";
					// Only dates earlier than fifty years from now are printed, so far-future
					// values that stand for an empty date are left out of the text.
					if (task.StartDate < DateTime.Now.AddYears(50))
					{
						EMAIL_TEXT_MESSAGE += ", " + (DateTime.Now > task.StartDate ?
							"started" : "will start") + " on " + task.StartDate.ToString("MM/dd");
					}
					if (task.DueDate < DateTime.Now.AddYears(50))
					{
						EMAIL_TEXT_MESSAGE += ", due" + (DateTime.Now > task.DueDate ?
							"d" : "") + " on " + task.DueDate.ToString("MM/dd");
					}
					if (task.Importance == Microsoft.Office.Interop.Outlook.OlImportance.olImportanceHigh)
					{
						EMAIL_TEXT_MESSAGE += " (High Importance)";
					}

				}
				else if (CurrentItem is Microsoft.Office.Interop.Outlook.AppointmentItem)
				{
					Microsoft.Office.Interop.Outlook.AppointmentItem appointment =
						(Microsoft.Office.Interop.Outlook.AppointmentItem)CurrentItem;
					EMAIL_TEXT_MESSAGE += "Appointment:";
					if (appointment.Subject != null && appointment.Subject.Trim() != "")
					{
						EMAIL_TEXT_MESSAGE += " " + appointment.Subject.Trim();
					}
					if (appointment.Location != null && appointment.Location.Trim() != "")
					{
						EMAIL_TEXT_MESSAGE += "(" + appointment.Location.Trim() + ")";
					}
					if (!appointment.AllDayEvent)
					{
						// Example: a timed appointment from 09:00 to 10:30 on 03/04 gives ", 03/04
						// 09:00 - 10:30". One from 22:00 to 01:00 the next day gives ", 03/04
						// 22:00 - 03/05 01:00".
						EMAIL_TEXT_MESSAGE += ", " + appointment.Start.ToString("MM/dd HH:mm") + " - ";
						if (appointment.End.Date != appointment.Start.Date)
						{ // different day
							EMAIL_TEXT_MESSAGE += appointment.End.ToString("MM/dd") + " ";
						}
						EMAIL_TEXT_MESSAGE += appointment.End.ToString("HH:mm");
					}
					else
					{
						EMAIL_TEXT_MESSAGE += ", " + appointment.Start.ToString("MM/dd");
						// An all-day event ends at midnight after its last day, so a one-day event
						// has End.Date equal to Start.Date + 1 and prints a single date. An event
						// from 03/04 to 03/06 00:00 prints "03/04 - 03/05".
						if (appointment.End.Date != appointment.Start.Date.AddDays(1))
						{
							EMAIL_TEXT_MESSAGE += " - " + appointment.End.AddDays(-1).ToString("MM/dd");
						}
					}
					if (appointment.Importance == Microsoft.Office.Interop.Outlook.OlImportance.olImportanceHigh)
					{
						EMAIL_TEXT_MESSAGE += " (High Importance)";
					}
				}
				else if (CurrentItem is Microsoft.Office.Interop.Outlook.MailItem)
				{
					Microsoft.Office.Interop.Outlook.MailItem mail = 
						(Microsoft.Office.Interop.Outlook.MailItem) CurrentItem;
					EMAIL_TEXT_MESSAGE += "Mail:";
					if (mail.Subject != null && mail.Subject.Trim() != "")
					{
						EMAIL_TEXT_MESSAGE += " " + mail.Subject.Trim();
					}
					if (mail.SenderName != null && mail.SenderName.Trim() != "")
					{
						EMAIL_TEXT_MESSAGE += " from " + mail.SenderName.Trim();
					}
					EMAIL_TEXT_MESSAGE += " received at " + mail.ReceivedTime.ToString("MM/dd HH:mm") ;
					if (mail.Importance == Microsoft.Office.Interop.Outlook.OlImportance.olImportanceHigh)
					{
						EMAIL_TEXT_MESSAGE += " (High Importance)";
					}
					if (mail.FlagRequest != null)
					{
						// A flag request adds a second line to this item's text.
						EMAIL_TEXT_MESSAGE += ".\nFlagged for " + mail.FlagRequest;
					}
				}
				else if (CurrentItem is Microsoft.Office.Interop.Outlook.ContactItem)
				{
					Microsoft.Office.Interop.Outlook.ContactItem contact = 
						(Microsoft.Office.Interop.Outlook.ContactItem)CurrentItem;
					EMAIL_TEXT_MESSAGE += "Contact:";
					if (contact.FullName != null && contact.FullName.Trim() != "")
					{
						EMAIL_TEXT_MESSAGE += " " + contact.FullName.Trim();
					}
					if (contact.CompanyName != null && contact.CompanyName.Trim() != "")
					{
						EMAIL_TEXT_MESSAGE += " - " + contact.CompanyName.Trim();
					}
					if (contact.Importance == Microsoft.Office.Interop.Outlook.OlImportance.olImportanceHigh)
					{
						EMAIL_TEXT_MESSAGE += " (High Importance)";
					}
				}
				// Every entry ends with a period and a newline, which separates items in the list
				// text.
				EMAIL_TEXT_MESSAGE += ".\n";
			}
			catch (Exception e)
			{
				Soldevio.Utility.MessageBoxException("Exception in retrieving K'Alert Email Text : " + e.Message);
			}
			return EMAIL_TEXT_MESSAGE;
		}


		/// <summary>
		/// Same layout as the mail text, worded for speech: an opening line, a count line when
		/// there is more than one reminder, then one sentence per item.
		/// </summary>
		private string SpeechReminderText(System.Collections.ArrayList reminder_list)
		{
			string SPEECH_TEXT_MESSAGE = "";

			SPEECH_TEXT_MESSAGE += "This is K-Alert\n";
			if (reminder_list.Count > 1)
			{
				SPEECH_TEXT_MESSAGE += "You have " + reminder_list.Count + " reminders\n";
			}
			foreach (Microsoft.Office.Interop.Outlook.Reminder reminder in reminder_list)
			{
				SPEECH_TEXT_MESSAGE += SpeechReminderText(reminder.Item);
			}
			return SPEECH_TEXT_MESSAGE;
		}

		/// <summary>
		/// Follows the same branches as EmailReminderText(object), with spoken wording. Appointment
		/// parts go on separate lines, and dates are written with weekday and month names in the
		/// current culture.
		/// </summary>
		public string SpeechReminderText(object CurrentItem)
		{
			string SPEECH_TEXT_MESSAGE = "";
			try
			{
				if (CurrentItem is Microsoft.Office.Interop.Outlook.TaskItem)
				{
					Microsoft.Office.Interop.Outlook.TaskItem task = (Microsoft.Office.Interop.Outlook.TaskItem)CurrentItem;
					SPEECH_TEXT_MESSAGE += "You have a Task reminder";
					if (task.Subject != null && task.Subject.Trim() != "")
					{
						SPEECH_TEXT_MESSAGE += " " + task.Subject.Trim();
					}
					string task_status = "";
					switch(task.Status)
					{
						case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskComplete:
							task_status = "Completed";
							break;
						case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskDeferred:
							task_status = "Deferred";
							break;
						case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskInProgress:
							task_status = "In Progress";
							break;
						case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskNotStarted:
							task_status = "Not Started";
							break;
						case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskWaiting:
							task_status = "Waiting";
							break;
					}
					SPEECH_TEXT_MESSAGE += " " + task_status;
					if (task.StartDate < DateTime.Now.AddYears(50))
					{
						SPEECH_TEXT_MESSAGE += ", " + (DateTime.Now > task.StartDate ?
							"started" : "will start") + " on " + task.StartDate.ToString("MM/dd");
					}
					if (task.DueDate < DateTime.Now.AddYears(50))
					{
					SPEECH_TEXT_MESSAGE += ", due" + (DateTime.Now > task.DueDate ?
						"d" : "") + " on " + task.DueDate.ToString("MM/dd");
					}
					if (task.Importance == Microsoft.Office.Interop.Outlook.OlImportance.olImportanceHigh)
					{
						SPEECH_TEXT_MESSAGE += " (High Importance)";
					}

				}
				else if (CurrentItem is Microsoft.Office.Interop.Outlook.AppointmentItem)
				{
					Microsoft.Office.Interop.Outlook.AppointmentItem appointment = 
						(Microsoft.Office.Interop.Outlook.AppointmentItem)CurrentItem;
					SPEECH_TEXT_MESSAGE += "You have an Appointment";
					if (appointment.Subject != null && appointment.Subject.Trim() != "")
					{
						SPEECH_TEXT_MESSAGE += "\n" + appointment.Subject.Trim();
					}
					if (appointment.Location != null && appointment.Location.Trim() != "")
					{
						SPEECH_TEXT_MESSAGE += "\nat " + appointment.Location.Trim(); 
					}
					if (!appointment.AllDayEvent)
					{
						// Example: a same-day appointment on a Tuesday in March from 09:00 to
						// 10:30 gives the lines "on Tuesday March 04", "from 09:00" and "to
						// 10:30".
						if (appointment.End.Date == appointment.Start.Date)
						{ // same day
							SPEECH_TEXT_MESSAGE += "\non " + appointment.Start.ToString("dddd MMMM dd") + "\nfrom " + appointment.Start.ToString("HH:mm") + "\nto " + appointment.End.ToString("HH:mm");
						}
						else
						{
							SPEECH_TEXT_MESSAGE += "\nfrom " + appointment.Start.ToString("dddd MMMM dd, HH:mm") + " \nto " + appointment.End.ToString("dddd MMMM dd, HH:mm") + " ";
						}
					}
					else
					{
						// The same midnight-end rule as the mail text decides between a single day
						// and a range.
						if (appointment.End.Date == appointment.Start.Date.AddDays(1))
						{
							SPEECH_TEXT_MESSAGE += "\non " + appointment.Start.ToString("dddd MMMM dd");
						}
						else
						{
							SPEECH_TEXT_MESSAGE += "\nfrom " + appointment.Start.ToString("dddd MMMM dd") + " \nto " + appointment.End.AddDays(-1).ToString("dddd MMMM dd");
						}
					}
					if (appointment.Importance == Microsoft.Office.Interop.Outlook.OlImportance.olImportanceHigh)
					{
						SPEECH_TEXT_MESSAGE += " High Importance";
					}
				}
				else if (CurrentItem is Microsoft.Office.Interop.Outlook.MailItem)
				{
					Microsoft.Office.Interop.Outlook.MailItem mail = (Microsoft.Office.Interop.Outlook.MailItem)CurrentItem;
					SPEECH_TEXT_MESSAGE += "You have a Mail reminder";
					if (mail.Subject != null && mail.Subject.Trim() != "")
					{
						SPEECH_TEXT_MESSAGE += " " + mail.Subject.Trim();
					}
					if (mail.SenderName != null && mail.SenderName.Trim() != "")
					{
						SPEECH_TEXT_MESSAGE += " from " + mail.SenderName.Trim();
					}
					if (mail.Importance == Microsoft.Office.Interop.Outlook.OlImportance.olImportanceHigh)
					{
						SPEECH_TEXT_MESSAGE += " High Importance";
					}
				}
				else if (CurrentItem is Microsoft.Office.Interop.Outlook.ContactItem)
				{
					Microsoft.Office.Interop.Outlook.ContactItem contact = (Microsoft.Office.Interop.Outlook.ContactItem)CurrentItem;
					SPEECH_TEXT_MESSAGE += "You have a Contact reminder";
					if (contact.FullName != null && contact.FullName.Trim() != "")
					{
						SPEECH_TEXT_MESSAGE += " " + contact.FullName.Trim();
					}
					if (contact.CompanyName != null && contact.CompanyName.Trim() != "")
					{
						SPEECH_TEXT_MESSAGE += " - " + contact.CompanyName.Trim();
					}
					if (contact.Importance == Microsoft.Office.Interop.Outlook.OlImportance.olImportanceHigh)
					{
						SPEECH_TEXT_MESSAGE += " High Importance";
					}
				}
				// If a property read throws, this period is skipped and the partial sentence is
				// returned.
				SPEECH_TEXT_MESSAGE += ".";
			}
			catch (Exception e)
			{
				Soldevio.Utility.MessageBoxException("Exception in retrieving K'Alert Speech Text : " + e.Message);
			}
			return SPEECH_TEXT_MESSAGE;
		}


		private void Inspectors_NewInspector(Microsoft.Office.Interop.Outlook.Inspector Inspector)
		{
			try
			{
				// Each new inspector window is wrapped and tracked so NotifyReminderOptions can
				// reach it; on failure, the error is shown and the window goes untracked.
				InspectorWrapper wrappedInspector = new InspectorWrapper(this, Inspector);
				OutlookItemSink.Add(wrappedInspector);
			}
			catch (Exception e)
			{
				Soldevio.Utility.MessageBoxException("New Inspector Exception : " + e.Message);
			}
		}

		/// <summary>
		/// Pushes changed options to each tracked window. The inspector cast throws for an explorer
		/// wrapper, so control falls through to the explorer call. Errors in either update are
		/// swallowed, so one window doesn't stop the rest.
		/// </summary>
		public void NotifyReminderOptions()
		{
			foreach (object outlookObject in OutlookItemSink)
			{
				try
				{
					InspectorWrapper outlookInspector = (InspectorWrapper)outlookObject;
					outlookInspector.UpdateReminderPreviewStatus();
				}
				catch 
				{
					try
					{
						ExplorerWrapper outlookExplorer = (ExplorerWrapper)outlookObject;
						outlookExplorer.UpdateReminderForwardingStatus();
					}
					catch 
					{}
				}
			}
		}

		
		private void Explorers_NewExplorer(Microsoft.Office.Interop.Outlook.Explorer Explorer)
		{
			try
			{
				// Tracked in the same list as inspectors; on failure, the error is shown and the
				// window goes untracked.
				ExplorerWrapper wrappedExplorer = new ExplorerWrapper(this, Explorer);
				OutlookItemSink.Add(wrappedExplorer);
			}
			catch (Exception e)
			{
				Soldevio.Utility.MessageBoxException("New Explorer Exception : " + e.Message);
			}
		}

		/// <summary>
		/// Shuts the add-in down once no inspector or explorer window remains open.
		/// </summary>
		public void CheckOutlookClosing()
		{
			if (OutlookApp.Inspectors.Count == 0 && OutlookApp.Explorers.Count == 0)
			{ 
				Soldevio.Utility.LogWritingDebug("No more active Inspector or Explorer.  Outlook should shutdown now");
				ShutDownAddIn();
				Soldevio.Utility.LogWritingDebug("End of ShutDownAddin()");
			}
		}

		/// <summary>
		/// Switches the Office Assistant on and shows a single alert with an OK button and an info
		/// icon. Nothing happens when no Outlook application is set.
		/// </summary>
		public void DisplayAssisstantMessage(string caption, string message)
		{
			if (OutlookApp != null)
			{
				OutlookApp.Assistant.Visible = true;
				OutlookApp.Assistant.On = true;
				OutlookApp.Assistant.AssistWithAlerts = true;
				OutlookApp.Assistant.AssistWithHelp = true;
				OutlookApp.Assistant.DoAlert(caption, message, 
					Microsoft.Office.Core.MsoAlertButtonType.msoAlertButtonOK, 
					Microsoft.Office.Core.MsoAlertIconType.msoAlertIconInfo, 
					Microsoft.Office.Core.MsoAlertDefaultType.msoAlertDefaultFirst, 
					Microsoft.Office.Core.MsoAlertCancelType.msoAlertCancelFirst, false);
			}
		}
	}
}
