using System;
using System.Threading.Tasks;
using RalroLia.Utils;
using Tmds.DBus.Protocol;

namespace RalroLia
{
	/// <summary>
	/// The one connection to the client in a process: D-Bus on the session bus, where the client
	/// serves com.Skype.API and notifies /com/Skype/Client.
	/// </summary>
	public class SkypeCom : IPathMethodHandler
	{
		private static SkypeCom mobjInstance;
		private static readonly object mobjInstanceLock = new object();

		private DBusConnection mobjConnection;
		// Notifications are raised one after another, off the bus's receiving thread
		private Task mtskNotifications = Task.CompletedTask;

		public SkypeAPIAttachmentStatus apiStatus = SkypeAPIAttachmentStatus.apiAttachUnknown;

		public delegate void APIStatusChangedHandler();
		public delegate void DataFromSkypeHandler(String sData);
		public delegate void SendDataToSkypeHandler(String sData);

		public event APIStatusChangedHandler OnAPIStatusChanged;
		public event DataFromSkypeHandler OnDataFromSkype;
		public event SendDataToSkypeHandler OnSendDataToSkype;

		private SkypeCom()
		{
		}

		public static SkypeCom GetInstance()
		{
			lock(mobjInstanceLock)
			{
				if(mobjInstance == null)	mobjInstance = new SkypeCom();
				return mobjInstance;
			}
		}

		public Boolean Connect()
		{
			try
			{
				if(mobjConnection == null)
				{
					// The address is null when there is no session bus
					DBusConnection objConnection = new DBusConnection(DBusAddress.Session);
					objConnection.ConnectAsync().AsTask().Wait();
					objConnection.AddMethodHandler(this);
					mobjConnection = objConnection;
				}
				SetStatus(Invoke("NAME " + typeof(SkypeCom).Assembly.GetName().Name) == "OK" ? SkypeAPIAttachmentStatus.apiAttachSuccess : SkypeAPIAttachmentStatus.apiAttachRefused);
			}
			catch(Exception ex)
			{
				ToolsLib.OutputDebugString("Connect: " + ex.Message);
				SetStatus(SkypeAPIAttachmentStatus.apiAttachNotAvailable);
			}
			if(apiStatus != SkypeAPIAttachmentStatus.apiAttachSuccess)	return false;

			ExecuteCommand("PROTOCOL 5");
			return true;
		}

		private void SetStatus(SkypeAPIAttachmentStatus status)
		{
			if(apiStatus == status)	return;
			apiStatus = status;
			if(OnAPIStatusChanged != null)	OnAPIStatusChanged();
		}

		// Sends one command to the client and returns its reply
		private String Invoke(String strCommand)
		{
			using(MessageWriter writer = mobjConnection.GetMessageWriter())
			{
				writer.WriteMethodCallHeader("com.Skype.API", "/com/Skype", "com.Skype.API", "Invoke", "s");
				writer.WriteString(strCommand);
				return mobjConnection.CallMethodAsync(writer.CreateMessage(), (Message m, object s) => m.GetBodyReader().ReadString()).Result;
			}
		}

		/// <summary>
		/// Returns what follows replyWord in the reply ("CALLS 3, 5" gives "3, 5"); any other reply is
		/// raised through OnDataFromSkype and "" returned.
		/// </summary>
		public String ExecuteCommand(String command, String replyWord)
		{
			if(OnSendDataToSkype != null)	OnSendDataToSkype(command);
			String strReply = Invoke(command);
			if(replyWord != null && (strReply + " ").StartsWith(replyWord + " "))
				return strReply.Length > replyWord.Length ? strReply.Substring(replyWord.Length + 1) : "";

			if(OnDataFromSkype != null)	OnDataFromSkype(strReply);
			return "";
		}

		// Waits for no word: the reply is raised through OnDataFromSkype
		public void ExecuteCommand(String command)
		{
			ExecuteCommand(command, null);
		}

		public String GetProperty(String obj, String id, String prop)
		{
			// GET PROFILE FULLNAME is echoed as PROFILE FULLNAME <value>
			String strWhat = Words(obj, id, prop);
			return ExecuteCommand("GET " + strWhat, strWhat);
		}

		public void SetProperty(String obj, String id, String prop, String value)
		{
			ExecuteCommand(Words("SET", obj, id, prop, value));
		}

		// Joins the parts with single spaces, leaving out the empty ones
		private static String Words(params String[] asParts)
		{
			return String.Join(" ", Array.FindAll(asParts, s => s != ""));
		}

		//==============================================
		// The client's notifications: Notify(s) on /com/Skype/Client
		//==============================================

		public String Path {	get	{	return "/com/Skype/Client";	} }

		public Boolean HandlesChildPaths {	get	{	return false;	} }

		public ValueTask HandleMethodAsync(MethodContext context)
		{
			if(context.Request.InterfaceAsString != "com.Skype.API.Client" || context.Request.MemberAsString != "Notify")
			{
				context.ReplyUnknownMethodError();
				return default;
			}
			String strData = context.Request.GetBodyReader().ReadString();
			lock(this)	mtskNotifications = mtskNotifications.ContinueWith(t => { if(OnDataFromSkype != null) OnDataFromSkype(strData); }, TaskScheduler.Default);
			using(MessageWriter writer = context.CreateReplyWriter(null))	context.Reply(writer.CreateMessage());
			return default;
		}
	}
}
