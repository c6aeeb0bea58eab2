// Stand-in for the Skype desktop client, which can't be had here: it serves the client's text
// command API on the session bus (com.Skype.API) from the state in a data file, and sends each
// line typed on its standard input as a notification. It is not the client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Tmds.DBus.Protocol;

namespace SkypeClient
{
	class Program : IPathMethodHandler
	{
		private static readonly String[] masActiveStatus = { "ROUTING", "RINGING", "INPROGRESS", "ONHOLD" };

		private DBusConnection mobjConnection;
		// State lines "OBJECT [ID] PROPERTY VALUE", keyed by all but the value
		private readonly Dictionary<String, String> mdicState = new Dictionary<String, String>();
		// The bus name that sent NAME, and the notifications sent to it one after another
		private String msClient;
		private Task mtskSend = Task.CompletedTask;

		static void Main(String[] args)
		{
			Program objClient = new Program();
			foreach(String strLine in File.ReadAllLines(args[0]))
				if(strLine.Trim() != "")	objClient.Store(strLine.Trim());

			objClient.mobjConnection = new DBusConnection(DBusAddress.Session);
			objClient.mobjConnection.ConnectAsync().AsTask().Wait();
			objClient.mobjConnection.AddMethodHandler(objClient);
			objClient.mobjConnection.RequestNameAsync("com.Skype.API", RequestNameOptions.Default).Wait();
			Console.WriteLine("Stand-in client ready on com.Skype.API; each line typed here is sent as a notification");

			String strInput;
			while((strInput = Console.ReadLine()) != null)
				if(strInput.Trim() != "")	objClient.Notify(strInput.Trim());
			// Without input it serves on until the bus goes away
			objClient.mobjConnection.DisconnectedAsync().Wait();
		}

		// OBJECT ID PROPERTY for objects with an ID, PROFILE PROPERTY, else OBJECT alone
		private static Int32 KeyWords(String strObject)
		{
			switch(strObject)
			{
				case "CALL":
				case "USER":
				case "VOICEMAIL":
					return 3;
				case "PROFILE":
					return 2;
				default:
					return 1;
			}
		}

		private void Store(String strLine)
		{
			Int32 iKeyWords = KeyWords(strLine.Split(' ')[0]);
			String[] asParts = strLine.Split(new Char[] { ' ' }, iKeyWords + 1);
			lock(mdicState)	mdicState[String.Join(" ", asParts.Take(iKeyWords))] = asParts.Length > iKeyWords ? asParts[iKeyWords] : "";
		}

		private String Value(String strKey)
		{
			String strValue;
			lock(mdicState)	return mdicState.TryGetValue(strKey, out strValue) ? strValue : "";
		}

		// The IDs of one kind of object that pass the test, in number order
		private List<String> Ids(String strObject, Func<String, Boolean> test)
		{
			lock(mdicState)
				return mdicState.Keys.Where(k => k.StartsWith(strObject + " ")).Select(k => k.Split(' ')[1]).Distinct().Where(test)
					.OrderBy(id => { Int32 i; return Int32.TryParse(id, out i) ? i : 0; }).ToList();
		}

		private void Remove(String strObject, Func<String, Boolean> test)
		{
			foreach(String strId in Ids(strObject, test))
				lock(mdicState)
					foreach(String strKey in mdicState.Keys.Where(k => k.StartsWith(strObject + " " + strId + " ")).ToList())
						mdicState.Remove(strKey);
		}

		// Stores the line and sends it to the client that named itself
		private void Notify(String strLine)
		{
			Store(strLine);
			lock(this)
				if(msClient != null)	mtskSend = mtskSend.ContinueWith(t => Send(strLine), TaskScheduler.Default);
		}

		private void Send(String strLine)
		{
			using(MessageWriter writer = mobjConnection.GetMessageWriter())
			{
				writer.WriteMethodCallHeader(msClient, "/com/Skype/Client", "com.Skype.API.Client", "Notify", "s");
				writer.WriteString(strLine);
				mobjConnection.CallMethodAsync(writer.CreateMessage()).Wait();
			}
		}

		// The reply to one command; the notifications it causes go into lstNotify
		private String Answer(String strCommand, String strSender, List<String> lstNotify)
		{
			// Two empty words at the end, so that a short command reads "" where a word is missing
			String[] asWords = (strCommand + "  ").Split(' ');
			String strRest = strCommand.Length > asWords[0].Length ? strCommand.Substring(asWords[0].Length + 1) : "";
			switch(asWords[0])
			{
				case "NAME":
					lock(this)	msClient = strSender;
					return "OK";
				case "PROTOCOL":
					lstNotify.Add("CONNSTATUS ONLINE");
					lstNotify.Add("CURRENTUSERHANDLE " + Value("CURRENTUSERHANDLE"));
					lstNotify.Add("USERSTATUS " + Value("USERSTATUS"));
					return strCommand;
				case "GET":
					String strValue;
					lock(mdicState)
						if(mdicState.TryGetValue(strRest, out strValue))	return strRest + " " + strValue;
					// A property that a known object does not hold is empty
					String strObject = KeyWords(asWords[1]) > 1 ? strRest.Substring(0, Math.Max(0, strRest.LastIndexOf(' '))) : strRest;
					lock(mdicState)
						if(strObject != "" && mdicState.Keys.Any(k => k.StartsWith(strObject + " ")))	return strRest + " ";
					return "ERROR 7 GET: unknown object or ID: " + strRest;
				case "SET":
					Store(strRest);
					return strRest;
				case "SEARCH":
					switch(asWords[1])
					{
						case "FRIENDS":
							return "USERS " + String.Join(", ", Ids("USER", id => true));
						case "CALLS":
							return "CALLS " + String.Join(", ", Ids("CALL", id => true));
						case "MISSEDCALLS":
							return "CALLS " + String.Join(", ", Ids("CALL", id => Value("CALL " + id + " STATUS") == "MISSED"));
						case "ACTIVECALLS":
							return "CALLS " + String.Join(", ", Ids("CALL", id => masActiveStatus.Contains(Value("CALL " + id + " STATUS"))));
						case "VOICEMAILS":
							return "VOICEMAILS " + String.Join(", ", Ids("VOICEMAIL", id => true));
					}
					break;
				case "CALL":
					if(strRest.Trim() == "")	return "ERROR 34 CALL: no target given";
					// Calls and voicemails share their numbers
					String strId = (Ids("CALL", id => true).Concat(Ids("VOICEMAIL", id => true)).Select(Int32.Parse).DefaultIfEmpty(0).Max() + 1).ToString();
					Store("CALL " + strId + " TYPE " + (strRest.StartsWith("+") ? "OUTGOING_PSTN" : "OUTGOING_P2P"));
					Store("CALL " + strId + " PARTNER_HANDLE " + strRest.Trim());
					Store("CALL " + strId + " TIMESTAMP " + DateTimeOffset.UtcNow.ToUnixTimeSeconds());
					Store("CALL " + strId + " STATUS ROUTING");
					lstNotify.Add("CALL " + strId + " STATUS RINGING");
					lstNotify.Add("CALL " + strId + " STATUS INPROGRESS");
					return "CALL " + strId + " STATUS ROUTING";
				case "CLEAR":
					if(asWords[1] == "VOICEMAILHISTORY")
						Remove("VOICEMAIL", id => true);
					else if(asWords[1] == "CALLHISTORY")
						// ALL, MISSED (the status) or INCOMING and OUTGOING (the start of the type)
						Remove("CALL", id => asWords[2] == "ALL" || Value("CALL " + id + " STATUS") == asWords[2] || Value("CALL " + id + " TYPE").StartsWith(asWords[2] + "_"));
					else
						break;
					lstNotify.Add("CALLHISTORYCHANGED");
					return strCommand;
				case "MINIMIZE":
					return strCommand;
			}
			return "ERROR 2 Unknown command: " + strCommand;
		}

		//==============================================
		// Invoke(s) on /com/Skype, interface com.Skype.API
		//==============================================

		public String Path {	get	{	return "/com/Skype";	} }

		public Boolean HandlesChildPaths {	get	{	return false;	} }

		public ValueTask HandleMethodAsync(MethodContext context)
		{
			if(context.Request.InterfaceAsString != "com.Skype.API" || context.Request.MemberAsString != "Invoke")
			{
				context.ReplyUnknownMethodError();
				return default;
			}
			List<String> lstNotify = new List<String>();
			String strReply = Answer(context.Request.GetBodyReader().ReadString(), context.Request.SenderAsString, lstNotify);
			using(MessageWriter writer = context.CreateReplyWriter("s"))
			{
				writer.WriteString(strReply);
				context.Reply(writer.CreateMessage());
			}
			// Sent after the reply, never waited for here
			foreach(String strLine in lstNotify)	Notify(strLine);
			return default;
		}
	}
}
