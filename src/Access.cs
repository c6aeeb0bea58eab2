/*
 * Wraps the connection object returned by SkypeCom.GetInstance, turning its raw text traffic into
 * typed events and its property and command calls into typed properties. Connect subscribes to
 * that object's status, incoming-data and outgoing-data events and then connects it. Each incoming
 * line is split on spaces, and its first word either updates cached state or raises one specific
 * event, with status text converted by a Conversion object; the whole line is then re-raised
 * through OnDataFromSkype. Connect must run before any property or command, because the SkypeCom
 * field is assigned only there.
 */
using RalroLia.Utils;
using System;

namespace RalroLia
{
	public class Access
	{
		/// <summary>
		/// Null until Connect runs; every property and command below goes through it.
		/// </summary>
		private SkypeCom mobjSkypeCom;
		private Conversion mobjSkypeConversion;
		/// <summary>
		/// Cached handle where an empty string means not yet known. It is filled either by an
		/// incoming CURRENTUSERHANDLE line or lazily by the CurrentUserHandle getter.
		/// </summary>
		private String msCurrentUserHandle;

		/// <summary>
		/// Stays 0 until a PROTOCOL line arrives.
		/// </summary>
		public Int32 ProtocolVersion = 0;

		public delegate void SendDataToSkypeHandler(String sData);
		public delegate void DataFromSkypeHandler(String sData);
		public delegate void APIStatusChangedHandler();
		public delegate void CallStatusChangedHandler(Call ChangedCall, SkypeCallProgress Status);
		public delegate void ErrorHandler(String message);
		public delegate void UserStatusChangedHandler(User user, SkypeOnlineStatus userstatus);
		public delegate void VoiceMailStatusChangedHandler(VoiceMail voicemail, SkypeVoiceMailStatus vmstatus);
		public delegate void MuteChangedHandler(Boolean mute);
		public delegate void CallHistoryChangedHandler();
		public delegate void UserChangedHandler(User user, SkypeBuddyStatus userstatus);

		public event SendDataToSkypeHandler OnSendDataToSkype;
		public event DataFromSkypeHandler OnDataFromSkype;
		public event APIStatusChangedHandler OnAPIStatusChanged;
		public event CallStatusChangedHandler OnCallStatusChanged;
		public event ErrorHandler OnError;
		public event UserStatusChangedHandler OnUserStatusChanged;
		public event VoiceMailStatusChangedHandler OnVoiceMailStatusChanged;
		public event MuteChangedHandler OnMuteChanged;
		public event CallHistoryChangedHandler OnCallHistoryChanged;
		public event UserChangedHandler OnUserChanged;

		public Access()
		{
			mobjSkypeConversion = new Conversion();
			msCurrentUserHandle = "";
		}

		public Boolean Connect()
		{
			mobjSkypeCom = SkypeCom.GetInstance();
			// Another Connect on this Access must not subscribe it twice
			mobjSkypeCom.OnAPIStatusChanged -= new SkypeCom.APIStatusChangedHandler(APIStatusChange);
			mobjSkypeCom.OnDataFromSkype -= new SkypeCom.DataFromSkypeHandler(DataFromSkype);
			mobjSkypeCom.OnSendDataToSkype -= new SkypeCom.SendDataToSkypeHandler(SendDataToSkype);
			// Removing a handler that was never added does nothing, so on the first Connect the
			// removals above change nothing, and each event ends up with exactly one subscription.
			mobjSkypeCom.OnAPIStatusChanged += new SkypeCom.APIStatusChangedHandler(APIStatusChange);
			mobjSkypeCom.OnDataFromSkype += new SkypeCom.DataFromSkypeHandler(DataFromSkype);
			mobjSkypeCom.OnSendDataToSkype += new SkypeCom.SendDataToSkypeHandler(SendDataToSkype);
			// The handlers stay subscribed even when the connection fails and false is returned.
			if(!this.mobjSkypeCom.Connect()) return false;

			return true;
		}

		private void RunMessageSink()
		{
		}

		/// <summary>
		/// Forwards outgoing command text to outside listeners.
		/// </summary>
		private void SendDataToSkype(String strData)
		{
			if(OnSendDataToSkype != null)	OnSendDataToSkype(strData);
		}
		
		/// <summary>
		/// Each case reads the word positions it needs. For example, "CALL 17 STATUS RINGING"
		/// splits into CALL, 17, STATUS and RINGING, giving call 17 and status text RINGING. A line
		/// with fewer words than its case indexes throws before the raw event is raised.
		/// </summary>
		private void DataFromSkype(String strData)
		{
			ToolsLib.OutputDebugString("DataFromSkype: '"+strData+"'");
			String[] sSplitData = strData.Split(' ');

			// Unknown first words fall to default, which raises no specific event.
			switch(sSplitData[0])
			{
				case "PROTOCOL":
					// Int32.Parse throws on a version that is not a number.
					this.ProtocolVersion = Int32.Parse(sSplitData[1]);
					break;
				case "CURRENTUSERHANDLE":
					// Storing the handle here spares CurrentUserHandle a round trip later.
					msCurrentUserHandle = sSplitData[1];
					break;
				case "CONNSTATUS":
					break;
				case "CALL":
					// Only the STATUS property raises a call event; other CALL lines reach
					// listeners only through the raw event.
					switch (sSplitData[2])
					{
						case "STATUS":
							if(OnCallStatusChanged != null)	OnCallStatusChanged(new Call(Int32.Parse(sSplitData[1])), this.mobjSkypeConversion.TextToSkypeCallProgress(sSplitData[3]));
							break;
					}
					break;
				case "ERROR":
					// The 7 covers "ERROR" plus two spaces. For "ERROR 5 Unknown command" the code
					// "5" has length 1, so Substring(8) yields "Unknown command". A line with no
					// text after the code is too short for this offset.
					Error(strData.Substring(sSplitData[1].Length + 7));
					break;
				case "USER":
					switch (sSplitData[2])
					{
						// ONLINESTATUS and BUDDYSTATUS feed different events through different
						// converters.
						case "ONLINESTATUS":
							if(OnUserStatusChanged != null)
							{
								OnUserStatusChanged(new User(sSplitData[1]), this.mobjSkypeConversion.TextToSkypeOnlineStatus(sSplitData[3]));
							}
							break;
						case "BUDDYSTATUS":
							if(OnUserChanged != null)
							{
								OnUserChanged(new User(sSplitData[1]), this.mobjSkypeConversion.TextToSkypeBuddyStatus(sSplitData[3]));
							}
							break;
					}
					break;
				case "USERSTATUS":
					break;
				case "VOICEMAIL":
					switch (sSplitData[2])
					{
						case "STATUS":
							if(OnVoiceMailStatusChanged != null)	OnVoiceMailStatusChanged(new VoiceMail(Int32.Parse(sSplitData[1])), this.mobjSkypeConversion.TextToSkypeVoiceMailStatus(sSplitData[3]));
							break;
					}
					break;
				case "MUTE":
					// Only the exact word ON counts as muted; any other word reports false.
					if(OnMuteChanged != null)	OnMuteChanged(sSplitData[1]=="ON");
					break;
				case "CALLHISTORYCHANGED":
					if(OnCallHistoryChanged != null)	OnCallHistoryChanged();
					break;
				// Unknown don't raise
				default:
					break;
			}

			// Raised after any specific event, for every line, including unknown ones.
			if(OnDataFromSkype != null)	OnDataFromSkype(strData);	//Raise the event for any listeners
		}

		private void APIStatusChange()
		{
			// Pass API Status Change to listener.
			if(OnAPIStatusChanged != null)	OnAPIStatusChanged();
		}

		private void Error(String message)
		{
			if(OnError != null)	OnError(message);
		}

		//====================
		// Basic Properties...
		//====================

		public String SkypeVersion
		{
			// Queried on each read, with nothing cached.
			get	{	return this.mobjSkypeCom.GetProperty("SKYPEVERSION", "", "");	}
		}

		public SkypeAPIAttachmentStatus APIStatus
		{
			// Read straight from the connection object's field, without a query.
			get	{	return mobjSkypeCom.apiStatus;	}
		}

		/// <summary>
		/// Each getter below issues its own SEARCH FRIENDS query. For a reply "alice, bob, carol",
		/// splitting on spaces gives "alice,", "bob," and "carol", and the trailing commas are
		/// stripped. Contacts keeps every user whose OnlineStatus is not SkypeOut.
		/// </summary>
		public UserCollection Contacts
		{
			get
			{
				UserCollection users = new UserCollection();
				String strData = mobjSkypeCom.ExecuteCommand("SEARCH FRIENDS", "USERS");
				// No friends gives an empty reply, which would split into one empty handle
				if(strData.Trim() == "")	return users;
				foreach(String entry in strData.Split(' '))
				{
					var userHandle = entry;
					if(userHandle.Trim().EndsWith( ","))
						userHandle = userHandle.Substring(0, userHandle.Length - 1);
					User user = new User();
					user.SetHandle(userHandle);
					if(user.OnlineStatus != SkypeOnlineStatus.olsSkypeOut)
						users.Add(user);
				}
				return users;
			}
		}
		
		/// <summary>
		/// Same search and parsing as Contacts, keeping only SkypeOut users.
		/// </summary>
		public UserCollection SkypeOutContacts
		{
			get
			{
				UserCollection users = new UserCollection();
				String strData = mobjSkypeCom.ExecuteCommand("SEARCH FRIENDS", "USERS");
				if(strData.Trim() == "")	return users;
				foreach(String entry in strData.Split(' '))
				{
					var userHandle = entry;
					if(userHandle.Trim().EndsWith( ","))
						userHandle = userHandle.Substring(0, userHandle.Length - 1);
					User user = new User();
					user.SetHandle(userHandle);
					if(user.OnlineStatus == SkypeOnlineStatus.olsSkypeOut)
						users.Add(user);
				}
				return users;
			}
		}

		/// <summary>
		/// Keeps users whose status is online or SkypeMe, and drops every other status.
		/// </summary>
		public UserCollection OnlineContacts
		{
			get
			{
				UserCollection users = new UserCollection();
				String strData = mobjSkypeCom.ExecuteCommand("SEARCH FRIENDS", "USERS");
				if(strData.Trim() == "")	return users;
				foreach(String entry in strData.Split(' '))
				{
					var userHandle = entry;
					if(userHandle.Trim().EndsWith( ","))
						userHandle = userHandle.Substring(0, userHandle.Length - 1);
					User user = new User();
					user.SetHandle(userHandle);
					if(user.OnlineStatus == SkypeOnlineStatus.olsOnline || user.OnlineStatus == SkypeOnlineStatus.olsSkypeMe)
						users.Add(user);
				}
				return users;
			}
		}

		public float SkypeOutBalance
		{
			// float.Parse uses the current culture and throws on an empty or non-numeric reply.
			get	{	return float.Parse(mobjSkypeCom.GetProperty("PROFILE", "", "PSTN_BALANCE"));	}
		}

		public String SkypeOutCurrency
		{
			get	{	return mobjSkypeCom.GetProperty("PROFILE", "", "PSTN_BALANCE_CURRENCY");	}
		}

		public String CurrentUserHandle
		{
			get
			{
				// If the query itself returns an empty string, the cache stays empty and the query
				// repeats on the next read.
				if(msCurrentUserHandle == "")
					msCurrentUserHandle = mobjSkypeCom.GetProperty("CURRENTUSERHANDLE", "", "");
				return msCurrentUserHandle;
			}
		}

		public String CurrentUserFullname
		{
			get	{	return mobjSkypeCom.GetProperty("PROFILE", "", "FULLNAME");	}
		}

		public SkypeOnlineStatus CurrentUserStatus
		{
			get{	return mobjSkypeConversion.TextToSkypeOnlineStatus(mobjSkypeCom.GetProperty("USERSTATUS", "", ""));	}
			// The enum value is converted to command text before it is sent.
			set{mobjSkypeCom.SetProperty("USERSTATUS", "", "", mobjSkypeConversion.SkypeOnlineStatusAsCommand(value));	}
		}

		/// <summary>
		/// Sends no query, so the handle is wrapped whether or not such a user exists.
		/// </summary>
		public User GetUserByHandle(String userhandle)
		{
			User objUser = new User();
			objUser.SetHandle(userhandle);
			return objUser;
		}

		public Call GetCallByID(Int32 callID)
		{
			Call objCall = new Call();
			objCall.SetCallID(callID);
			return objCall;
		}

		public VoiceMail GetVoiceMailByID(Int32 vmID)
		{
			VoiceMail objVoiceMail = new VoiceMail();
			objVoiceMail.SetVoiceMailID(vmID);
			return objVoiceMail;
		}

		/// <summary>
		/// The first space-separated word of the reply is converted with ToolsLib.Val and used as
		/// the new call's ID.
		/// </summary>
		public Call PlaceCall(String tocall)
		{
			Call objCall = new Call();
			String strData = mobjSkypeCom.ExecuteCommand("CALL " + tocall, "CALL");
			
			String[] parts = strData.Split(' ');

			if (parts.Length >= 1) objCall.SetCallID(ToolsLib.Val(parts[0]));

			return objCall;
		}

		/// <summary>
		/// For the trimmed reply "12, 15, 20", calls 12, 15 and 20 are added in reply order. An
		/// empty reply gives an empty collection, and Int32.Parse throws on any non-numeric ID.
		/// </summary>
		public CallCollection CallHistory 
		{
			get { 
				var cc = new CallCollection(); 
				var resp = mobjSkypeCom.ExecuteCommand("SEARCH CALLS", "CALLS").Trim(); 
				if(resp == "") return cc;
				foreach(string sCall in resp.Split(' '))
				{
					var sCallId = sCall.Trim();
					if (sCallId.Trim().EndsWith(","))  
						sCallId = sCallId.Substring(0, sCallId.Length - 1);
					var call = new Call();
					call.SetCallID(Int32.Parse(sCallId));
					cc.Add(call);
				}
				return cc;
			}
		}
        /// <summary>
        /// Builds the full history first, then reads each call's Type, one property query per call,
        /// and keeps the incoming PSTN and P2P calls.
        /// </summary>
        public CallCollection IncomingCalls 
        {
            get
            {
                var ccResult = new CallCollection();
                var cc = this.CallHistory;
                for(var i=0;i<cc.Count;i++)
                {
                    var call = cc[i];
                    var type = call.Type;
                    if(type == SkypeCallType.ctypIncomingPSTN ||type == SkypeCallType.ctypIncomingP2P)
                        ccResult.Add(call);
                }                
                return ccResult;
            }
        }
        /// <summary>
        /// Mirrors IncomingCalls, keeping the outgoing PSTN and P2P types.
        /// </summary>
        public CallCollection OutgoingCalls 
        {
            get
            {
                var ccResult = new CallCollection();
                var cc = this.CallHistory;
                for(var i=0;i<cc.Count;i++)
                {
                    var call = cc[i];
                    var type = call.Type;
                    if(type == SkypeCallType.ctypOutgoingPSTN ||type == SkypeCallType.ctypOutgoingP2P)
                        ccResult.Add(call);
                }                
                return ccResult;
            }
        }        
		/// <summary>
		/// Uses its own search rather than filtering CallHistory, but parses IDs the same way.
		/// </summary>
		public CallCollection MissedCalls 
		{
			get { 
				var cc = new CallCollection(); 
                var resp = mobjSkypeCom.ExecuteCommand("SEARCH MISSEDCALLS", "CALLS").Trim(); 
                if(resp == "") return cc;
                foreach(string sCall in resp.Split(' '))
                {
                    var sCallId = sCall.Trim();
                    if (sCallId.Trim().EndsWith(","))  
                        sCallId = sCallId.Substring(0, sCallId.Length - 1);
                    var call = new Call();
                    call.SetCallID(Int32.Parse(sCallId));
                    cc.Add(call);
                }
                return cc;
			}
		}

		/// <summary>
		/// Same ID-list parsing as CallHistory, producing VoiceMail wrappers.
		/// </summary>
		public VoiceMailsCollection VoiceMails 
		{
			get { 
				var vmc = new VoiceMailsCollection(); 
                var resp = mobjSkypeCom.ExecuteCommand("SEARCH VOICEMAILS", "VOICEMAILS").Trim(); 
                if(resp == "") return vmc;
                foreach(string sVoiceMail in resp.Split(' '))
                {
                    var sVoiceMailId = sVoiceMail.Trim();
                    if (sVoiceMailId.Trim().EndsWith(","))  
                        sVoiceMailId = sVoiceMailId.Substring(0, sVoiceMailId.Length - 1);
                    var voiceMail = new VoiceMail();
                    voiceMail.SetVoiceMailID(Int32.Parse(sVoiceMailId));
                    vmc.Add(voiceMail);
                }
                return vmc;    
			}
		}

		/// <summary>
		/// Same parsing as CallHistory, over the active-calls search.
		/// </summary>
		public CallCollection ActiveCalls
		{
			get { 
				var cc = new CallCollection(); 
                var resp = mobjSkypeCom.ExecuteCommand("SEARCH ACTIVECALLS", "CALLS").Trim(); 
                if(resp == "") return cc;
                foreach(string sCall in resp.Split(' '))
                {
                    var sCallId = sCall.Trim();
                    if (sCallId.Trim().EndsWith(","))  
                        sCallId = sCallId.Substring(0, sCallId.Length - 1);
                    var call = new Call();
                    call.SetCallID(Int32.Parse(sCallId));
                    cc.Add(call);
                }
                return cc;
			}
		}
		/// <summary>
		/// Voicemails replace the whole command rather than appending to it. A value matching no
		/// case sends "CLEAR CALLHISTORY " with nothing after it.
		/// </summary>
		public void ClearCallHistory(SkypeClearCallHistory CallType)
		{
			var strCmd= "CLEAR CALLHISTORY ";
			switch(CallType)
			{
				case SkypeClearCallHistory.clrAllCalls:
					strCmd += "ALL";
					break;
				case SkypeClearCallHistory.clrMissedCalls:
					strCmd += "MISSED";
					break;
				case SkypeClearCallHistory.clrIncomingCalls:
					strCmd += "INCOMING";
					break;
				case SkypeClearCallHistory.clrOutgoingCalls:
					strCmd += "OUTGOING";
					break;
				case SkypeClearCallHistory.clrVoiceMails:
					strCmd = "CLEAR VOICEMAILHISTORY";
					break;
			}
			// Any reply is ignored.
			mobjSkypeCom.ExecuteCommand(strCmd);
		}

		public void MinimizeSkype()
		{
			mobjSkypeCom.ExecuteCommand("MINIMIZE");
		}

		public Boolean Mute
		{
			// Reads true only for the exact reply ON.
			get	{	return mobjSkypeCom.GetProperty("MUTE", "", "") == "ON";	}
			set	{	mobjSkypeCom.SetProperty("MUTE", "", "", value ? "ON" : "OFF");	}
		}
	}
}
