/*
 * Each Outlook explorer window gets a button on its "Standard" toolbar that shows and edits the
 * alert-forwarding settings held on the shared Connect object. The constructor adds the button,
 * hooks its Click and the explorer's Close event, then paints the button from the current
 * settings. A click copies the settings into a ReminderOptionsForm dialog and writes them back
 * only on OK, then notifies, saves and repaints. On close the handlers are unhooked, the wrapper
 * drops out of Connect's OutlookItemSink, and Connect checks whether Outlook is closing.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;

namespace KAlert
{
	public class ExplorerWrapper
	{
		private Connect _connect_instance;
		private Outlook.Explorer Explorer;
		private Office.CommandBarButton buttonReminderForwarding;

		public ExplorerWrapper(Connect connect_instance, Outlook.Explorer explorer)
		{
			_connect_instance = connect_instance;
			Explorer = explorer;

			// Passing true as the Temporary argument means Office discards the button when the
			// application closes, so a new one is added for each explorer.
			buttonReminderForwarding = (Office.CommandBarButton) Explorer.CommandBars["Standard"].Controls.Add(
				Office.MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
			buttonReminderForwarding.Style = Office.MsoButtonStyle.msoButtonIconAndCaption;
			buttonReminderForwarding.Click += new Office._CommandBarButtonEvents_ClickEventHandler(buttonReminderForwarding_Click);
			((Outlook.ExplorerEvents_10_Event) Explorer).Close += new Outlook.ExplorerEvents_10_CloseEventHandler(Explorer_Close);

			// Paints caption, tooltip and icon before the window is shown, so the button never
			// appears blank.
			UpdateReminderForwardingStatus();
		}

		private void Explorer_Close()
		{
			((Outlook.ExplorerEvents_10_Event) Explorer).Close -= new Outlook.ExplorerEvents_10_CloseEventHandler(Explorer_Close);
			buttonReminderForwarding.Click -= new Office._CommandBarButtonEvents_ClickEventHandler(buttonReminderForwarding_Click);
			// The wrapper is removed before CheckOutlookClosing runs, so that check sees the sink
			// without this window.
			_connect_instance.OutlookItemSink.Remove(this);
			_connect_instance.CheckOutlookClosing();
		}

		/// <summary>
		/// Called by the constructor and after every dialog. The caption, tooltip and icon follow
		/// the settings: when alerts are active, the action option picks the target text.
		/// </summary>
		public void UpdateReminderForwardingStatus()
		{
			if (_connect_instance.bKAlertActivated)
			{
				buttonReminderForwarding.FaceId = (int) FACE_ID.Lightning;
			
				switch (_connect_instance.KAlertActionOption)
				{
					case KAlertActionEnum.TextMessage:
						buttonReminderForwarding.Caption = "K'Alert Message";
						buttonReminderForwarding.TooltipText = "Send K'Alert Text Message to " + _connect_instance.strKAlertMobileServiceCarrier + " - "
						                                     + Soldevio.Utility.FormattedPhoneNumber(_connect_instance.strKAlertMobilePhoneNumber);
						break;
					case KAlertActionEnum.EMail:
						buttonReminderForwarding.Caption = "K'Alert Email";
						buttonReminderForwarding.TooltipText = "Send K'Alert Email to " + _connect_instance.strKAlertEmailAddress;
						break;
					case KAlertActionEnum.PhoneCall:
						buttonReminderForwarding.Caption = "K'Alert Call";
						buttonReminderForwarding.TooltipText = "Make K'Alert Call to " + Soldevio.Utility.FormattedPhoneNumber(_connect_instance.strReminderPhoneNumber);
						break; 
				}
			}
			else
			{
				buttonReminderForwarding.Caption = "No K'Alert";
				buttonReminderForwarding.TooltipText = "Setting K'Alert Options";
				buttonReminderForwarding.FaceId = (int) FACE_ID.Stop;
			}
		}

		private void buttonReminderForwarding_Click(Office.CommandBarButton Ctrl, ref bool CancelDefault)
		{
			ReminderOptionsForm form = new ReminderOptionsForm();
			form.bKAlertActivated            = _connect_instance.bKAlertActivated;
			form.TriggerDelaySeconds         = _connect_instance.nReminderTriggerDelaySeconds.ToString();
			form.ForwardingActionOption      = _connect_instance.KAlertActionOption;
			form.MobileServiceCarrier        = _connect_instance.strKAlertMobileServiceCarrier;
			form.MobilePhoneNumber           = _connect_instance.strKAlertMobilePhoneNumber;
			form.EmailAddress                = _connect_instance.strKAlertEmailAddress;
			form.IsReminderDismissedAfterwards = _connect_instance.bReminderDismissedAfterKAlert;
			form.MoreInfo_LinkURL            = _connect_instance.strApplicationDirectory + "features.html";
			form.bSoftwareActivated = _connect_instance.bSoftwareActivated;

			if (form.ShowDialog() == DialogResult.OK)
			{
				_connect_instance.bKAlertActivated = form.bKAlertActivated;
				// Convert.ToInt32 turns null into 0 and throws FormatException on non-numeric text
				// such as "5s".
				_connect_instance.nReminderTriggerDelaySeconds = Convert.ToInt32(form.TriggerDelaySeconds);
				_connect_instance.KAlertActionOption = form.ForwardingActionOption;
				// Only the fields for the chosen action are copied back. The stored values for the
				// other actions stay untouched, so they reappear if the user switches back.
				switch (form.ForwardingActionOption)
				{
					case KAlertActionEnum.TextMessage:
						_connect_instance.strKAlertMobileServiceCarrier = form.MobileServiceCarrier;
						_connect_instance.strKAlertMobilePhoneNumber = form.MobilePhoneNumber;
						break;
					case KAlertActionEnum.EMail:
						_connect_instance.strKAlertEmailAddress = form.EmailAddress;
						break;
				}
				_connect_instance.bReminderDismissedAfterKAlert = form.IsReminderDismissedAfterwards;

				// Listeners are notified before the profile is saved.
				_connect_instance.NotifyReminderOptions();
				_connect_instance.SaveKonvertReminderProfile();
			}
			// The form is disposed whether the dialog ended with OK or was cancelled. The repaint
			// then reflects the settings that were kept.
			form.Dispose();
			UpdateReminderForwardingStatus();
		}
	}
}
