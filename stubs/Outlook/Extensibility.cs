// STAND-IN for Outlook: the add-in interface that Outlook calls (Extensibility.dll), with only the
// members that K'Alert uses. It is not Microsoft's assembly.
namespace Extensibility
{
	public enum ext_ConnectMode
	{
		ext_cm_AfterStartup = 0,
		ext_cm_Startup = 1
	}

	public enum ext_DisconnectMode
	{
		ext_dm_HostShutdown = 0,
		ext_dm_UserClosed = 1
	}

	public interface IDTExtensibility2
	{
		void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref System.Array custom);
		void OnDisconnection(ext_DisconnectMode RemoveMode, ref System.Array custom);
		void OnAddInsUpdate(ref System.Array custom);
		void OnStartupComplete(ref System.Array custom);
		void OnBeginShutdown(ref System.Array custom);
	}
}
