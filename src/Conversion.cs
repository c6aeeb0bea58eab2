/*
 * Maps the client protocol's status words to the library's enums by each word's position in a
 * fixed array, maps online statuses back to words, and gives a text for each voicemail failure
 * code. Each Text-to method looks the word up with Array.IndexOf and casts the position, so each
 * array's order must match its enum's values, and a word that is not found becomes -1.
 */
using System;

namespace RalroLia
{
	public class Conversion
	{
		// Each word stands at the position of its enum value; a word not listed is -1, the unknown member
		private static readonly String[] masCallProgress = { "UNPLACED", "ROUTING", "EARLYMEDIA", "FAILED", "RINGING", "INPROGRESS", "ONHOLD", "FINISHED", "MISSED", "REFUSED", "BUSY", "CANCELLED", "REMOTEHOLD", "LOCALHOLD", "VM_BUFFERING_GREETING", "VM_PLAYING_GREETING", "VM_RECORDING", "VM_UPLOADING", "VM_SENT", "VM_CANCELLED", "VM_FAILED" };
		private static readonly String[] masOnlineStatus = { "ONLINE", "SKYPEME", "AWAY", "DND", "NA", "OFFLINE", "INVISIBLE", "LOGGEDOUT", "UNKNOWN", "SKYPEOUT" };
		private static readonly String[] masBuddyStatus = { "0", "1", "2", "3" };
		private static readonly String[] masVoiceMailStatus = { "DOWNLOADING", "DOWNLOADED", "UNPLAYED", "BUFFERING", "PLAYING", "PLAYED", "BLANK", "RECORDING", "RECORDED", "UPLOADING", "UPLOADED", "DELETING", "FAILED" };
		private static readonly String[] masCallType = { "INCOMING_PSTN", "OUTGOING_PSTN", "INCOMING_P2P", "OUTGOING_P2P" };
		// From vmFailureUnknown (-1) on
		private static readonly String[] masVoiceMailFailure = { "Unknown", "Miscellaneous error", "Connection error", "No voicemail privilege", "No such voicemail", "Read error", "Write error", "Recording error", "Playback error" };

		public SkypeCallProgress TextToSkypeCallProgress(String strText)
		{
			// A word not in the array, null included, gives -1; the match is exact and
			// case-sensitive, so finished gives -1 while FINISHED gives 7.
			return (SkypeCallProgress)Array.IndexOf(masCallProgress, strText);
		}

		public SkypeOnlineStatus TextToSkypeOnlineStatus(String strText)
		{
			// Unknown is 8 in this enum, not -1
			Int32 iStatus = Array.IndexOf(masOnlineStatus, strText);
			return iStatus < 0 ? SkypeOnlineStatus.olsUnknown : (SkypeOnlineStatus)iStatus;
		}

		public String SkypeOnlineStatusAsCommand(SkypeOnlineStatus status)
		{
			// The enum value is used as the array position, so olsDoNotDisturb gives DND; a value
			// outside 0 to 9 throws IndexOutOfRangeException.
			return masOnlineStatus[(Int32)status];
		}

		public SkypeBuddyStatus TextToSkypeBuddyStatus(String strText)
		{
			return (SkypeBuddyStatus)Array.IndexOf(masBuddyStatus, strText);
		}

		public SkypeVoiceMailStatus TextToSkypeVoiceMailStatus(String strText)
		{
			return (SkypeVoiceMailStatus)Array.IndexOf(masVoiceMailStatus, strText);
		}

		public SkypeCallType TextToSkypeCallType(String strText)
		{
			return (SkypeCallType)Array.IndexOf(masCallType, strText);
		}

		public String SkypeVoiceMailFailureAsText(SkypeVoiceMailFailure failure)
		{
			// A code the enum does not name reads as unknown
			Int32 iIndex = (Int32)failure + 1;
			// Trace: the value 3 reads position 4; vmFailureUnknown gives 0 and 42 gives 43, both
			// outside 1 to 8, so both return position 0.
			return iIndex > 0 && iIndex < masVoiceMailFailure.Length ? masVoiceMailFailure[iIndex] : masVoiceMailFailure[0];
		}
	}
}
