// Example: connects to the client with Access and does each job of the library once
using System;
using System.Threading;
using Microsoft.Win32;
using RalroLia;
using RalroLia.Utils;

namespace Example
{
	class Program
	{
		/// <summary>
		/// Handlers are attached before Connect, so anything raised while connecting already
		/// reaches them; each handler prints a line, except OnSendDataToSkype, which counts.
		/// </summary>
		static void Main(String[] args)
		{
			Access objAccess = new Access();
			Int32 iSent = 0;
			// The lambda captures the local iSent, so the count printed near the end includes
			// every raise of OnSendDataToSkype up to then.
			objAccess.OnSendDataToSkype += strData => iSent++;
			objAccess.OnDataFromSkype += strData => Console.WriteLine("  < " + strData);
			objAccess.OnCallStatusChanged += (objCall, status) => Console.WriteLine("Call " + objCall.CallID + " with " + objCall.PartnerHandle + ": " + status);
			objAccess.OnUserStatusChanged += (objUser, status) => Console.WriteLine("User " + objUser.Handle + " is " + status);
			objAccess.OnUserChanged += (objUser, status) => Console.WriteLine("User " + objUser.Handle + " buddy status " + status);
			objAccess.OnVoiceMailStatusChanged += (objVoiceMail, status) => Console.WriteLine("Voicemail " + objVoiceMail.VoiceMailID + " is " + status);
			objAccess.OnError += strMessage => Console.WriteLine("Error: " + strMessage);
			objAccess.OnMuteChanged += bMute => Console.WriteLine("Mute changed: " + bMute);
			objAccess.OnCallHistoryChanged += () => Console.WriteLine("Call history changed");

			// Connect
			Boolean bConnected = objAccess.Connect();
			Console.WriteLine("Connect: " + bConnected + ", " + objAccess.APIStatus + ", protocol " + objAccess.ProtocolVersion);
			// When Connect returns false, Main ends here after printing the attach status and
			// protocol.
			if(!bConnected)	return;
			Console.WriteLine("Client version: " + objAccess.SkypeVersion);

			// Current user
			Console.WriteLine("Current user: " + objAccess.CurrentUserHandle + " (" + objAccess.CurrentUserFullname + "), " + objAccess.CurrentUserStatus);
			// The status is set, then read back through the same property on the next line.
			objAccess.CurrentUserStatus = SkypeOnlineStatus.olsAway;
			Console.WriteLine("Status now: " + objAccess.CurrentUserStatus);

			// Contacts
			PrintUsers("Contacts", objAccess.Contacts);
			PrintUsers("SkypeOut contacts", objAccess.SkypeOutContacts);
			PrintUsers("Online contacts", objAccess.OnlineContacts);
			Console.WriteLine("anna by handle: " + objAccess.GetUserByHandle("anna").OnlineStatus);

			// SkypeOut account
			Console.WriteLine("SkypeOut balance: " + objAccess.SkypeOutBalance + " " + objAccess.SkypeOutCurrency);

			// A call; its status notifications come in meanwhile
			Call objPlaced = objAccess.PlaceCall("anna");
			// The pause gives call status notifications time to arrive and print through
			// OnCallStatusChanged before the call's own properties are read.
			Thread.Sleep(1000);
			Console.WriteLine("Call " + objPlaced.CallID + ": " + objPlaced.Type + ", " + objPlaced.Status + ", " + objPlaced.TimeStampText + ", " + objPlaced.Duration + " s");
			Console.WriteLine("Call by ID: " + objAccess.GetCallByID(objPlaced.CallID).PartnerHandle);
			objPlaced.Status = SkypeCallProgress.prgOnHold;
			objPlaced.Status = SkypeCallProgress.prgFinished;

			// Call lists
			PrintCalls("Call history", objAccess.CallHistory);
			PrintCalls("Incoming", objAccess.IncomingCalls);
			PrintCalls("Outgoing", objAccess.OutgoingCalls);
			PrintCalls("Active", objAccess.ActiveCalls);
			// Kept in a local so the lookup below searches the same collection that was printed.
			CallCollection objMissed = objAccess.MissedCalls;
			PrintCalls("Missed", objMissed);
			// GetCallByID gets the first entry's own ID, so it finds that entry; the Count check
			// keeps index 0 from being read on an empty list.
			if(objMissed.Count > 0)	Console.WriteLine("Missed call by ID: " + objMissed.GetCallByID(objMissed[0].CallID).PartnerHandle);

			// Voicemails
			VoiceMailsCollection objVoiceMails = objAccess.VoiceMails;
			for(Int32 i = 0; i < objVoiceMails.Count; i++)
				Console.WriteLine("Voicemail " + objVoiceMails.GetVoiceMailByID(objVoiceMails[i].VoiceMailID).VoiceMailID);

			// Mute
			objAccess.Mute = true;
			objAccess.Mute = false;

			// Clearing
			objAccess.ClearCallHistory(SkypeClearCallHistory.clrMissedCalls);
			// The pause lets the client apply the clear before the missed calls are fetched again.
			Thread.Sleep(500);
			PrintCalls("Missed after clearing", objAccess.MissedCalls);

			objAccess.MinimizeSkype();

			// Registry
			RegistryUtil.WriteToRegistry(Registry.CurrentUser, @"Software\RalroLia\Example", "LastRun", DateTime.Now.ToString());
			// The second read names a key this code never writes, so it prints the default none
			// unless that key already exists.
			Console.WriteLine("Registry: " + RegistryUtil.ReadFromRegistry(Registry.CurrentUser, @"Software\RalroLia\Example", "LastRun", "none")
				+ "; missing: " + RegistryUtil.ReadFromRegistry(Registry.CurrentUser, @"Software\RalroLia\Missing", "LastRun", "none"));

			// Events: lines typed into the stand-in show up here
			Int32 iSeconds = args.Length > 0 ? Int32.Parse(args[0]) : 30;
			// The first argument, if any, is the wait in seconds, else 30; Int32.Parse throws on
			// text that is not a whole number.
			Console.WriteLine(iSent + " commands sent; waiting " + iSeconds + " s for notifications");
			Thread.Sleep(iSeconds * 1000);
		}

		/// <summary>
		/// Prints the title, then each user's handle and online status on the same line, for
		/// positions 0 to Count minus 1; an empty collection prints the title alone.
		/// </summary>
		static void PrintUsers(String strTitle, UserCollection objUsers)
		{
			Console.Write(strTitle + ":");
			for(Int32 i = 0; i < objUsers.Count; i++)	Console.Write(" " + objUsers[i].Handle + " (" + objUsers[i].OnlineStatus + ")");
			Console.WriteLine();
		}

		/// <summary>
		/// Same layout as PrintUsers, with each call's ID and partner handle.
		/// </summary>
		static void PrintCalls(String strTitle, CallCollection objCalls)
		{
			Console.Write(strTitle + ":");
			for(Int32 i = 0; i < objCalls.Count; i++)	Console.Write(" " + objCalls[i].CallID + " (" + objCalls[i].PartnerHandle + ")");
			Console.WriteLine();
		}
	}
}
