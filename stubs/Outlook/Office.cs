// STAND-IN for Outlook: the Office types that K'Alert uses (Microsoft.Office.Core), with only the
// members it calls. Command bars hold their buttons for the stand-in's window; the Assistant prints
// its alerts. It is not Microsoft's assembly.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
	public enum MsoControlType { msoControlButton = 1 }
	public enum MsoButtonStyle { msoButtonAutomatic = 0, msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3 }
	public enum MsoAlertButtonType { msoAlertButtonOK = 0 }
	public enum MsoAlertIconType { msoAlertIconNoIcon = 0, msoAlertIconInfo = 2 }
	public enum MsoAlertDefaultType { msoAlertDefaultFirst = 0 }
	public enum MsoAlertCancelType { msoAlertCancelDefault = -1, msoAlertCancelFirst = 0 }

	public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

	public class CommandBars
	{
		internal List<CommandBar> bars = new List<CommandBar>();

		/// <summary>
		/// The bar of that name; an unknown name throws, as in Office.
		/// </summary>
		public CommandBar this[object Index]
		{
			get { return bars.Find(bar => bar.Name == (string)Index) ?? throw new ArgumentException("No command bar " + Index); }
		}
	}

	public class CommandBar
	{
		public string Name;
		public CommandBarControls Controls = new CommandBarControls();
	}

	public class CommandBarControls
	{
		internal List<CommandBarControl> controls = new List<CommandBarControl>();

		public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
		{
			CommandBarControl control = new CommandBarButton();
			controls.Add(control);
			return control;
		}
	}

	public class CommandBarControl
	{
		public string Caption = "";
		public string TooltipText = "";
		public bool Visible = true;
	}

	public class CommandBarButton : CommandBarControl
	{
		public int FaceId;
		public MsoButtonStyle Style;
		public event _CommandBarButtonEvents_ClickEventHandler Click;

		/// <summary>
		/// What Office does when the user clicks the button.
		/// </summary>
		internal void OnClick()
		{
			bool CancelDefault = false;
			if (Click != null)
				Click(this, ref CancelDefault);
		}
	}

	public class Assistant
	{
		public bool Visible;
		public bool On;
		public bool AssistWithAlerts;
		public bool AssistWithHelp;

		public int DoAlert(object bstrAlertTitle, object bstrAlertText, MsoAlertButtonType alb, MsoAlertIconType alc,
			MsoAlertDefaultType ald, MsoAlertCancelType alq, bool varfSysAlert)
		{
			Console.WriteLine("--- Assistant: " + bstrAlertTitle + " ---\n" + bstrAlertText);
			return 1;	// msoAlertReturnOK
		}
	}
}
