/*
 * Adds a K'Alert preview button to an Outlook item window and removes its own hooks when that
 * window closes. The constructor adds the button to the window's "Standard" command bar and hooks
 * the click and close events. A click builds the reminder text for the item open in the window and
 * shows it through the Connect instance. On close, the wrapper unhooks both handlers, leaves
 * Connect's OutlookItemSink list and asks Connect to check whether Outlook is closing.
 */
using System;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;

namespace KAlert
{
	/// <summary>
	/// Gives an item's window the K'Alert preview button, which shows the text K'Alert would send
	/// for the item.
	/// </summary>
	public class InspectorWrapper
	{
		private Connect _connect_instance;
		private Outlook.Inspector Inspector;
		private Office.CommandBarButton buttonReminderPreview;

		public InspectorWrapper(Connect connect_instance, Outlook.Inspector inspector)
		{
			_connect_instance = connect_instance;
			Inspector = inspector;

			// The last argument makes the button temporary, so Office does not keep it on the
			// command bar after the session ends.
			buttonReminderPreview = (Office.CommandBarButton) Inspector.CommandBars["Standard"].Controls.Add(
				Office.MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
			buttonReminderPreview.Style = Office.MsoButtonStyle.msoButtonIconAndCaption;
			buttonReminderPreview.Caption = "K'Alert Preview";
			buttonReminderPreview.TooltipText = "Preview the K'Alert for this item";
			buttonReminderPreview.FaceId = (int) FACE_ID.Binocular;
			buttonReminderPreview.Click += new Office._CommandBarButtonEvents_ClickEventHandler(buttonReminderPreview_Click);
			((Outlook.InspectorEvents_10_Event) Inspector).Close += new Outlook.InspectorEvents_10_CloseEventHandler(Inspector_Close);

			// Visibility is set once here from the activation flag; later changes reach this
			// window only when UpdateReminderPreviewStatus is called again.
			UpdateReminderPreviewStatus();
		}

		public void UpdateReminderPreviewStatus()
		{
			// The preview is offered only while K'Alert is activated.
			buttonReminderPreview.Visible = _connect_instance.bKAlertActivated;
		}

		private void buttonReminderPreview_Click(Office.CommandBarButton Ctrl, ref bool CancelDefault)
		{
			// PhoneCall gives the spoken text and any other action option gives the e-mail text,
			// both built from the window's current item at the moment of the click.
			string message = _connect_instance.KAlertActionOption == KAlertActionEnum.PhoneCall
				? _connect_instance.SpeechReminderText(Inspector.CurrentItem)
				: _connect_instance.EmailReminderText(Inspector.CurrentItem);
			_connect_instance.DisplayAssisstantMessage("K'Alert Preview", message);
		}

		private void Inspector_Close()
		{
			((Outlook.InspectorEvents_10_Event) Inspector).Close -= new Outlook.InspectorEvents_10_CloseEventHandler(Inspector_Close);
			buttonReminderPreview.Click -= new Office._CommandBarButtonEvents_ClickEventHandler(buttonReminderPreview_Click);
			// Both handlers are unhooked and the list's reference dropped before the closing check
			// runs, so that check sees the list without this window.
			_connect_instance.OutlookItemSink.Remove(this);
			_connect_instance.CheckOutlookClosing();
		}
	}
}
