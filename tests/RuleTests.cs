/*
 * Checks rules that need no client: Conversion's lookups in both directions, ToolsLib.Val's
 * parsing, the ID lookups of CallCollection and VoiceMailsCollection as entries are added,
 * replaced and cleared, and RegistryUtil's read-back and default. The collections are filled with
 * objects of chosen IDs from a fresh Access that never connects.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using RalroLia.Utils;
using Xunit;

namespace RalroLia.Tests
{
	// The rules that the jobs rest on
	public class RuleTests
	{
		[Fact]
		public void ConversionReadsTheProtocolWordsBothWays()
		{
			Conversion objConversion = new Conversion();
			Assert.Equal(SkypeCallProgress.prgUnplaced, objConversion.TextToSkypeCallProgress("UNPLACED"));
			// VM_FAILED is the last of the 21 call words, at position 20; HANGING is none of them
			// and reads as -1, the unknown member.
			Assert.Equal(SkypeCallProgress.prgFailedVoiceMail, objConversion.TextToSkypeCallProgress("VM_FAILED"));
			Assert.Equal(SkypeCallProgress.prgUnknown, objConversion.TextToSkypeCallProgress("HANGING"));
			// Every online status must survive a round trip through its word, which holds only
			// while the word order matches the enum values.
			foreach(SkypeOnlineStatus status in Enum.GetValues(typeof(SkypeOnlineStatus)))
				Assert.Equal(status, objConversion.TextToSkypeOnlineStatus(objConversion.SkypeOnlineStatusAsCommand(status)));
			Assert.Equal("DND", objConversion.SkypeOnlineStatusAsCommand(SkypeOnlineStatus.olsDoNotDisturb));
			// BUSY is a call word, not an online one, so it falls to olsUnknown; 4 is past the
			// four buddy digits.
			Assert.Equal(SkypeOnlineStatus.olsUnknown, objConversion.TextToSkypeOnlineStatus("BUSY"));
			Assert.Equal(SkypeBuddyStatus.budFriend, objConversion.TextToSkypeBuddyStatus("3"));
			Assert.Equal(SkypeBuddyStatus.budUnknown, objConversion.TextToSkypeBuddyStatus("4"));
			Assert.Equal(SkypeVoiceMailStatus.vmStatusFailed, objConversion.TextToSkypeVoiceMailStatus("FAILED"));
			// No word is empty and none is matched in part, so both read as unknown.
			Assert.Equal(SkypeVoiceMailStatus.vmStatusUnknown, objConversion.TextToSkypeVoiceMailStatus(""));
			Assert.Equal(SkypeCallType.ctypOutgoingP2P, objConversion.TextToSkypeCallType("OUTGOING_P2P"));
			Assert.Equal(SkypeCallType.ctypUnknown, objConversion.TextToSkypeCallType("OUTGOING"));
			// A text of its own for each failure; a code the enum lacks reads as unknown
			Assert.Equal(9, Enum.GetValues(typeof(SkypeVoiceMailFailure)).Cast<SkypeVoiceMailFailure>().Select(objConversion.SkypeVoiceMailFailureAsText).Distinct().Count());
			// 42 reads position 43, outside the texts, and so gets the same text as
			// vmFailureUnknown.
			Assert.Equal(objConversion.SkypeVoiceMailFailureAsText(SkypeVoiceMailFailure.vmFailureUnknown), objConversion.SkypeVoiceMailFailureAsText((SkypeVoiceMailFailure)42));
		}

		[Fact]
		public void ValTakesTheWholeNumberAtTheStart()
		{
			// The pattern allows leading spaces and a sign, then takes digits up to the first
			// other character: 12 STATUS ROUTING gives 12, and 3, 5 gives 3.
			Assert.Equal(12, ToolsLib.Val("12 STATUS ROUTING"));
			Assert.Equal(3, ToolsLib.Val("3, 5"));
			// No digit at the start gives 0, as does empty text; a number is first turned into its
			// text.
			Assert.Equal(0, ToolsLib.Val("STATUS 12"));
			Assert.Equal(0, ToolsLib.Val(""));
			Assert.Equal(7, ToolsLib.Val(7));
		}

		[Fact]
		public void CollectionsFindTheirEntriesByID()
		{
			Access objAccess = new Access();
			CallCollection objCalls = new CallCollection();
			objCalls.Add(objAccess.GetCallByID(101));
			objCalls.Add(objAccess.GetCallByID(103));
			Assert.Same(objCalls[1], objCalls.GetCallByID(103));
			// 103 sits at position 1 and is found as that same object; 102 was never added.
			Assert.Null(objCalls.GetCallByID(102));
			// A replaced entry's ID finds nothing, Add passes over a position set ahead, and Clear forgets every ID
			objCalls[1] = objAccess.GetCallByID(105);
			Assert.Null(objCalls.GetCallByID(103));
			// Position 3 is set while only 0 and 1 are filled, and the next Add then lands at 4.
			objCalls[3] = objAccess.GetCallByID(106);
			objCalls.Add(objAccess.GetCallByID(107));
			Assert.Same(objCalls[4], objCalls.GetCallByID(107));
			objCalls.Clear();
			objCalls.Add(objAccess.GetCallByID(108));
			Assert.Null(objCalls.GetCallByID(101));

			// The same steps for voicemails.
			VoiceMailsCollection objVoiceMails = new VoiceMailsCollection();
			objVoiceMails.Add(objAccess.GetVoiceMailByID(201));
			objVoiceMails.Add(objAccess.GetVoiceMailByID(202));
			Assert.Same(objVoiceMails[1], objVoiceMails.GetVoiceMailByID(202));
			Assert.Null(objVoiceMails.GetVoiceMailByID(203));
			objVoiceMails[1] = objAccess.GetVoiceMailByID(205);
			Assert.Null(objVoiceMails.GetVoiceMailByID(202));
			objVoiceMails[3] = objAccess.GetVoiceMailByID(206);
			objVoiceMails.Add(objAccess.GetVoiceMailByID(207));
			Assert.Same(objVoiceMails[4], objVoiceMails.GetVoiceMailByID(207));
			objVoiceMails.Clear();
			objVoiceMails.Add(objAccess.GetVoiceMailByID(208));
			Assert.Null(objVoiceMails.GetVoiceMailByID(201));
		}

		[Fact]
		public void RegistryReadsBackWhatWasWrittenAndDefaultsWhenMissing()
		{
			RegistryUtil.WriteToRegistry(Registry.CurrentUser, @"Software\RalroLiaTests\Deep\Path", "Name", "Value");
			Assert.Equal("Value", RegistryUtil.ReadFromRegistry(Registry.CurrentUser, @"Software\RalroLiaTests\Deep\Path", "Name", "none"));
			// A path never written gives back the default passed in.
			Assert.Equal("none", RegistryUtil.ReadFromRegistry(Registry.CurrentUser, @"Software\RalroLiaTests\Missing\Path", "Name", "none"));
		}
	}
}
