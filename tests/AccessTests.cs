/*
 * Runs each library job through one shared Access against a SkypeClient.exe process that serves
 * state from client.txt on the session bus. ClientFixture starts that process and connects on the
 * first Access read, once for the test class. ClearCallHistory is ordered last because it removes
 * calls that CallLists reads. Tests that wait for notifications collect them from handlers into a
 * BlockingCollection and take them with a timeout.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace RalroLia.Tests
{
	// Starts the stand-in client from its data file on first use, once for the run, and connects
	public class ClientFixture : IDisposable
	{
		private Process mobjClient;
		private Access mobjAccess;
		public Boolean Connected;

		public Access Access
		{
			get
			{
				// Later reads return the same Access, with no second process and no further
				// Connect.
				if(mobjAccess != null)	return mobjAccess;
				mobjClient = StartClient("client.txt");
				mobjAccess = new Access();
				Connected = mobjAccess.Connect();
				return mobjAccess;
			}
		}

		/// <summary>
		/// Starts SkypeClient.exe under mono from the test output folder with the given data file,
		/// input and output redirected, and returns only after the client's first output line,
		/// which it writes once it holds its bus name.
		/// </summary>
		public static Process StartClient(String strDataFile)
		{
			Process objClient = Process.Start(new ProcessStartInfo("mono", "SkypeClient.exe " + strDataFile)
			{
				WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
				UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
			});
			objClient.StandardOutput.ReadLine();	// ready on the bus
			return objClient;
		}

		// A line typed into the stand-in, which sends it as a notification
		public void Feed(String strLine)
		{
			// mobjClient is set only by the first Access read, so Feed needs that read to have
			// happened; Flush sends the line now rather than leaving it in the writer's buffer.
			mobjClient.StandardInput.WriteLine(strLine);
			mobjClient.StandardInput.Flush();
		}

		public void Dispose()
		{
			if(mobjClient != null)	mobjClient.Kill();
		}
	}

	// The test without a client runs first, the one with a client of its own before the shared stand-in starts,
	// and clearing after all that read the calls
	public class JobOrder : ITestCaseOrderer
	{
		public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
		{
			// Keys 0, 1 and 3 for the three named tests and 2 for every other; OrderBy is stable,
			// so those others keep the order they came in.
			return testCases.OrderBy(c => c.TestMethod.Method.Name == nameof(AccessTests.ConnectWithoutClient) ? 0 : c.TestMethod.Method.Name == nameof(AccessTests.ContactsWithoutFriends) ? 1 : c.TestMethod.Method.Name == nameof(AccessTests.ClearCallHistory) ? 3 : 2);
		}
	}

	// Each job of the library through Access against the stand-in client
	[TestCaseOrderer("RalroLia.Tests.JobOrder", "RalroLia.Tests")]
	public class AccessTests : IClassFixture<ClientFixture>
	{
		private readonly ClientFixture mobjFixture;

		public AccessTests(ClientFixture fixture)
		{
			mobjFixture = fixture;
		}

		// Notifications come in on another thread
		private static T Next<T>(BlockingCollection<T> events)
		{
			T item;
			// Takes one item, or fails the test after 10 000 ms instead of waiting forever.
			Assert.True(events.TryTake(out item, 10000), "no event within 10 s");
			return item;
		}

		private static IEnumerable<Int32> Ids(CallCollection objCalls)
		{
			return Enumerable.Range(0, objCalls.Count).Select(i => objCalls[i].CallID);
		}

		private static IEnumerable<String> Handles(UserCollection objUsers)
		{
			return Enumerable.Range(0, objUsers.Count).Select(i => objUsers[i].Handle);
		}

		/// <summary>
		/// Ordered before any client process is started, so Connect must fail and change the status
		/// exactly once.
		/// </summary>
		[Fact]
		public void ConnectWithoutClient()
		{
			Access objAccess = new Access();
			Int32 iChanges = 0;
			objAccess.OnAPIStatusChanged += () => iChanges++;
			Assert.False(objAccess.Connect());
			Assert.Equal(SkypeAPIAttachmentStatus.apiAttachNotAvailable, objAccess.APIStatus);
			Assert.Equal(1, iChanges);
		}

		[Fact]
		public void Connect()
		{
			Access objAccess = mobjFixture.Access;
			Assert.True(mobjFixture.Connected);
			Assert.Equal(SkypeAPIAttachmentStatus.apiAttachSuccess, objAccess.APIStatus);
			// 5 is the protocol number Connect asks for once attached.
			Assert.Equal(5, objAccess.ProtocolVersion);
			Assert.Equal("8.150.0.125", objAccess.SkypeVersion);
		}

		[Fact]
		public void CurrentUser()
		{
			Access objAccess = mobjFixture.Access;
			Assert.Equal("jane.doe", objAccess.CurrentUserHandle);
			Assert.Equal("Jane Doe", objAccess.CurrentUserFullname);
			Assert.Equal(SkypeOnlineStatus.olsOnline, objAccess.CurrentUserStatus);
			// The client keeps its state for the whole run, so this change stays for later tests
			// that read the current status.
			objAccess.CurrentUserStatus = SkypeOnlineStatus.olsDoNotDisturb;
			Assert.Equal(SkypeOnlineStatus.olsDoNotDisturb, objAccess.CurrentUserStatus);
		}

		[Fact]
		public void Contacts()
		{
			Access objAccess = mobjFixture.Access;
			Assert.Equal(new[] { "anna", "bob", "carl", "dora" }, Handles(objAccess.Contacts));
			Assert.Equal(new[] { "+15550100" }, Handles(objAccess.SkypeOutContacts));
			Assert.Equal(new[] { "anna", "carl" }, Handles(objAccess.OnlineContacts));
		}

		[Fact]
		public void ContactsWithoutFriends()
		{
			// A client of its own that holds nothing
			Process objClient = ClientFixture.StartClient("/dev/null");
			try
			{
				Access objAccess = new Access();
				List<String> lstErrors = new List<String>();
				objAccess.OnError += strMessage => lstErrors.Add(strMessage);
				Assert.True(objAccess.Connect());
				Assert.Empty(Handles(objAccess.Contacts));
				Assert.Empty(Handles(objAccess.SkypeOutContacts));
				Assert.Empty(Handles(objAccess.OnlineContacts));
				Assert.Empty(lstErrors);
			}
			finally
			{
				// Killed and waited for, so this client has exited before the shared one is
				// started.
				objClient.Kill();
				objClient.WaitForExit();
			}
		}

		[Fact]
		public void SkypeOutAccount()
		{
			Access objAccess = mobjFixture.Access;
			Assert.Equal(1250f, objAccess.SkypeOutBalance);
			Assert.Equal("EUR", objAccess.SkypeOutCurrency);
		}

		[Fact]
		public void PlaceCall()
		{
			Access objAccess = mobjFixture.Access;
			BlockingCollection<String> events = new BlockingCollection<String>();
			// The handler itself asks the client about the call
			objAccess.OnCallStatusChanged += (objCall, status) => events.Add(objCall.CallID + " " + status + " " + objCall.PartnerHandle + " " + (objCall.Status != SkypeCallProgress.prgUnknown));
			// The client answers CALL with status ROUTING and only after its reply notifies
			// RINGING and then INPROGRESS, so those are the first two events taken.
			Call objPlaced = objAccess.PlaceCall("anna");
			// OUTGOING_P2P because the target does not start with +.
			Assert.Equal(SkypeCallType.ctypOutgoingP2P, objPlaced.Type);
			Assert.Equal(objPlaced.CallID + " prgRinging anna True", Next(events));
			Assert.Equal(objPlaced.CallID + " prgInProgress anna True", Next(events));
			// No line is fed for this change, so the prgFinished event has to come from the
			// exchange that sets the status.
			objPlaced.Status = SkypeCallProgress.prgFinished;
			Assert.Equal(objPlaced.CallID + " prgFinished anna True", Next(events));
			Assert.Equal(SkypeCallProgress.prgFinished, objPlaced.Status);
		}

		[Fact]
		public void CallLists()
		{
			Access objAccess = mobjFixture.Access;
			Assert.Equal(new[] { 101, 103 }, Ids(objAccess.IncomingCalls));
			// A call placed by another test comes after these
			Assert.Equal(new[] { 102, 104 }, Ids(objAccess.OutgoingCalls).Take(2));
			// The client's active-call search keeps calls in status ROUTING, RINGING, INPROGRESS
			// or ONHOLD, and its missed-call search those in MISSED.
			Assert.Equal(new[] { 104 }, Ids(objAccess.ActiveCalls));
			CallCollection objMissed = objAccess.MissedCalls;
			Assert.Equal(new[] { 103 }, Ids(objMissed));
			Assert.Equal("+15550199", objMissed.GetCallByID(103).PartnerHandle);
		}

		[Fact]
		public void VoiceMails()
		{
			VoiceMailsCollection objVoiceMails = mobjFixture.Access.VoiceMails;
			Assert.Equal(2, objVoiceMails.Count);
			Assert.Equal(201, objVoiceMails[0].VoiceMailID);
			Assert.Equal(202, objVoiceMails.GetVoiceMailByID(202).VoiceMailID);
		}

		[Fact]
		public void Mute()
		{
			Access objAccess = mobjFixture.Access;
			BlockingCollection<Boolean> events = new BlockingCollection<Boolean>();
			objAccess.OnMuteChanged += bMute => events.Add(bMute);
			objAccess.Mute = true;
			// Each change must raise OnMuteChanged with the new value, and the getter must agree
			// afterwards.
			Assert.True(Next(events));
			Assert.True(objAccess.Mute);
			objAccess.Mute = false;
			Assert.False(Next(events));
			Assert.False(objAccess.Mute);
		}

		[Fact]
		public void NotificationsReachTheirEvents()
		{
			Access objAccess = mobjFixture.Access;
			BlockingCollection<String> events = new BlockingCollection<String>();
			objAccess.OnUserStatusChanged += (objUser, status) => events.Add(objUser.Handle + " " + status);
			objAccess.OnUserChanged += (objUser, status) => events.Add(objUser.Handle + " " + status);
			objAccess.OnVoiceMailStatusChanged += (objVoiceMail, status) => events.Add(objVoiceMail.VoiceMailID + " " + status);
			objAccess.OnError += strMessage => events.Add(strMessage);
			// The client sends fed lines one after another through a single task chain, and
			// SkypeCom raises them in turn, so the events are taken in the order fed.
			mobjFixture.Feed("USER bob ONLINESTATUS NA");
			mobjFixture.Feed("USER bob BUDDYSTATUS 2");
			mobjFixture.Feed("VOICEMAIL 201 STATUS PLAYED");
			// OnError is expected to carry only the text after the error number.
			mobjFixture.Feed("ERROR 42 Line is busy");
			Assert.Equal("bob olsNotAvail", Next(events));
			Assert.Equal("bob budPending", Next(events));
			Assert.Equal("201 vmStatusPlayed", Next(events));
			Assert.Equal("Line is busy", Next(events));
		}

		[Fact]
		public void MinimizeSkype()
		{
			Access objAccess = mobjFixture.Access;
			List<String> lstSent = new List<String>(), lstReceived = new List<String>();
			objAccess.OnSendDataToSkype += strData => lstSent.Add(strData);
			objAccess.OnDataFromSkype += strData => lstReceived.Add(strData);
			objAccess.MinimizeSkype();
			Assert.Equal(new[] { "MINIMIZE" }, lstSent);
			// Contains rather than Equal, because other data from the client can reach the shared
			// Access while this runs.
			Assert.Contains("MINIMIZE", lstReceived);
		}

		[Fact]
		public void PlaceCallWithoutTargetRaisesError()
		{
			Access objAccess = mobjFixture.Access;
			List<String> lstErrors = new List<String>();
			objAccess.OnError += strMessage => lstErrors.Add(strMessage);
			// The client rejects an empty target with ERROR 34 CALL: no target given and stores no
			// call.
			objAccess.PlaceCall("");
			Assert.Equal(new[] { "CALL: no target given" }, lstErrors);
		}

		[Fact]
		public void ClearCallHistory()
		{
			Access objAccess = mobjFixture.Access;
			BlockingCollection<String> events = new BlockingCollection<String>();
			objAccess.OnCallHistoryChanged += () => events.Add("changed");
			// The client removes every call in status MISSED and notifies CALLHISTORYCHANGED after
			// its reply, so the event is awaited before the lists are read again.
			objAccess.ClearCallHistory(SkypeClearCallHistory.clrMissedCalls);
			Assert.Equal("changed", Next(events));
			Assert.Empty(Ids(objAccess.MissedCalls));
			// Of the incoming calls 101 and 103, the missed 103 is gone.
			Assert.Equal(new[] { 101 }, Ids(objAccess.IncomingCalls));
		}
	}
}
