/*
 * Names the integer codes for calls, chats, messages, contacts, connection state and voicemail as
 * int-backed enums. Most of them use -1 for an unknown state, and some attach Description text for
 * display. Alongside them, outside the namespace, a class holds four static hashtables. The enums
 * carry no behaviour, so turning a raw number into one of them is a plain cast.
 */
using System.ComponentModel;
using System.Collections;

/// <summary>
/// A static field starts out null, so each table must be assigned before any lookup. Hashtable is
/// non-generic, so keys and values are object and must be cast on the way out.
/// </summary>
internal class SharedTables {
  internal static Hashtable TableA;
  internal static Hashtable TableB;
  internal static Hashtable TableC;
  internal static Hashtable TableD;
}

namespace RalroLia {
  /// <summary>
  /// The Description text can be read through System.ComponentModel, so value 1 can be shown as
  /// "Pending Auth" instead of its member name.
  /// </summary>
  public enum SkypeAPIAttachmentStatus {
    
    [Description("Unknown")]
    apiAttachUnknown = -1,
    
    [Description("Success")]
    apiAttachSuccess = 0,
    
    [Description("Pending Auth")]
    apiAttachPendingAuth = 1,
    
    [Description("Refused")]
    apiAttachRefused = 2,
    
    [Description("Not Available")]
    apiAttachNotAvailable = 3,
    
    /// <summary>
    /// This member falls outside the 0 to 3 run, so a check for a range of values must test it
    /// separately.
    /// </summary>
    [Description("Available")]
    apiAttachAPIAvail = 32769,
  }

  /// <summary>
  /// These contact states carry no Description attribute, so the member name is the only text
  /// attached to them.
  /// </summary>
  public enum SkypeBuddyStatus {
    
    budUnknown = -1,
    
    budNever = 0,
    
    budDeleted = 1,
    
    budPending = 2,
    
    budFriend = 3,
  }

  /// <summary>
  /// After the -1 sentinel, values run 0 to 20 with no gaps. Casting an integer outside that range
  /// gives an unnamed value, not prgUnknown, because C# does not check enum casts.
  /// </summary>
  public enum SkypeCallProgress {
    
    [Description("Unknown")]
    prgUnknown = -1,
    
    [Description("Unplaced")]
    prgUnplaced = 0,
    
    [Description("Routing")]
    prgRouting = 1,
    
    [Description("Early Media")]
    prgEarlyMedia = 2,
    
    [Description("Failed")]
    prgFailed = 3,
    
    [Description("Ringing")]
    prgRinging = 4,
    
    [Description("In progress")]
    prgInProgress = 5,
    
    [Description("On hold")]
    prgOnHold = 6,
    
    [Description("Finished")]
    prgFinished = 7,
    
    [Description("Missed")]
    prgMissed = 8,
    
    [Description("Refused")]
    prgRefused = 9,
    
    [Description("Busy")]
    prgBusy = 10,
    
    [Description("Cancelled")]
    prgCancelled = 11,
    
    [Description("Remote hold")]
    prgRemoteHold = 12,
    
    [Description("Local hold")]
    prgLocalHold = 13,
    
    [Description("Buffering greeting")]
    prgBufferingGreeting = 14,
    
    [Description("Playing greeting")]
    prgPlayingGreeting = 15,
    
    [Description("Recording VoiceMail")]
    prgRecordingVoiceMail = 16,
    
    [Description("Uploading VoiceMail")]
    prgUploadingVoiceMail = 17,
    
    [Description("Sent VoiceMail")]
    prgSentVoiceMail = 18,
    
    [Description("Cancelled VoiceMail")]
    prgCancelledVoiceMail = 19,
    
    [Description("Failed VoiceMail")]
    prgFailedVoiceMail = 20,
  }

  public enum SkypeCallType {
    
    [Description("Unknown")]
    ctypUnknown = -1,
    
    [Description("Incoming Telephone Call")]
    ctypIncomingPSTN = 0,
    
    [Description("Outgoing Telephone Call")]
    ctypOutgoingPSTN = 1,
    
    [Description("Incoming Peer-to-Peer")]
    ctypIncomingP2P = 2,
    
    [Description("Outgoing Peer-to-Peer")]
    ctypOutgoingP2P = 3,
  }

  /// <summary>
  /// Being internal, these reasons for leaving a chat can be used only inside this assembly.
  /// </summary>
  internal enum SkypeChatMessageLeftReason {
    
    chatMsgLeftUnknown = -1,
    
    chatMsgLeftUserNotFound = 0,
    
    chatMsgLeftUserIncapable = 1,
    
    chatMsgLeftAdderMustBeFriend = 2,
    
    chatMsgLeftAdderMustBeAuthorized = 3,
    
    chatMsgLeftDeclineAdd = 4,
    
    chatMsgLeftUnsubscribe = 5,
  }

  public enum SkypeChatMessageStatus {
    
    chatMsgUnknown = -1,
    
    chatMsgSending = 0,
    
    chatMsgSent = 1,
    
    chatMsgReceived = 2,
    
    chatMsgRead = 3,
  }

  public enum SkypeChatMessageType {
    
    chatMsgTypeUnknown = -1,
    
    chatMsgTypeSetTopic = 0,
    
    chatMsgTypeSaid = 1,
    
    chatMsgTypeAddedMembers = 2,
    
    chatMsgTypeSawMembers = 3,
    
    chatMsgTypeCreatedChatWith = 4,
    
    chatMsgTypeLeft = 5,
  }

  internal enum SkypeChatStatus {
    
    chatUnknown = -1,
    
    chatLegacyDialog = 0,
    
    chatDialog = 1,
    
    chatMultiNeedAccept = 2,
    
    chatMultiSubscribed = 3,
  }

  /// <summary>
  /// There is no unknown member here, so the default value 0 is clrAllCalls; a field that is never
  /// set would select clearing all calls.
  /// </summary>
  public enum SkypeClearCallHistory {
    
    clrAllCalls = 0,
    
    clrMissedCalls = 1,
    
    clrIncomingCalls = 2,
    
    clrOutgoingCalls = 3,
    
    clrVoiceMails = 4,
  }

  public enum SkypeConnectionStatus {
    
    conUnknown = -1,
    
    conOffline = 0,
    
    conConnecting = 1,
    
    conPausing = 2,
    
    conOnline = 3,
    
    conLoggedOut = 4,
  }

  public enum SkypeMessageStatus {
    
    msgUnknown = -1,
    
    msgSending = 0,
    
    msgSent = 1,
    
    msgFailed = 2,
    
    msgReceived = 3,
    
    msgRead = 4,
    
    msgIgnored = 5,
    
    msgQueued = 6,
  }

  public enum SkypeMessageType {
    
    mtypUnknown = -1,
    
    mtypAuthRequest = 0,
    
    mtypText = 1,
    
    mtypContacts = 2,
  }

  /// <summary>
  /// Unlike the other status enums, unknown here is 8 rather than -1, and the default 0 is
  /// olsOnline, so an unset field reads as online.
  /// </summary>
  public enum SkypeOnlineStatus {
    
    [Description("Online")]
    olsOnline = 0,
    
    [Description("Skype Me")]
    olsSkypeMe = 1,
    
    [Description("Away")]
    olsAway = 2,
    
    [Description("Do not disturb")]
    olsDoNotDisturb = 3,
    
    [Description("Not available")]
    olsNotAvail = 4,
    
    [Description("Offline")]
    olsOffline = 5,
    
    [Description("Invisible")]
    olsInvisible = 6,
    
    [Description("Logged out")]
    olsLoggedOut = 7,
    
    [Description("Unknown")]
    olsUnknown = 8,
    
    [Description("SkypeOut")]
    olsSkypeOut = 9,
  }

  /// <summary>
  /// The default value 0 means "Not specified", while -1 stands for an unknown sex.
  /// </summary>
  public enum SkypeUserSex {
    
    [Description("Unknown")]
    usexUnknown = -1,
    
    [Description("Not specified")]
    usexNotSpecified = 0,
    
    [Description("Male")]
    usexMale = 1,
    
    [Description("Female")]
    usexFemale = 2,
  }

  public enum SkypeVoiceMailFailure {
    
    vmFailureUnknown = -1,
    
    vmFailureMisc = 0,
    
    vmFailureConnect = 1,
    
    vmFailureNoPrivilege = 2,
    
    vmFailureNoSuchVoiceMail = 3,
    
    vmFailureReadError = 4,
    
    vmFailureWriteError = 5,
    
    vmFailureRecording = 6,
    
    vmFailurePlayback = 7,
  }

  /// <summary>
  /// Voicemail states run from 0 to 12, covering downloading, playback, recording, uploading,
  /// deleting and failure.
  /// </summary>
  public enum SkypeVoiceMailStatus {
    
    vmStatusUnknown = -1,
    
    vmStatusDownloading = 0,
    
    vmStatusDownloaded = 1,
    
    vmStatusUnplayed = 2,
    
    vmStatusBuffering = 3,
    
    vmStatusPlaying = 4,
    
    vmStatusPlayed = 5,
    
    vmStatusBlank = 6,
    
    vmStatusRecording = 7,
    
    vmStatusRecorded = 8,
    
    vmStatusUploading = 9,
    
    vmStatusUploaded = 10,
    
    vmStatusDeleting = 11,
    
    vmStatusFailed = 12,
  }

  public enum SkypeVoiceMailType {
    
    vmTypeUnknown = -1,
    
    vmTypeIncoming = 0,
    
    vmTypeDefaultGreeting = 1,
    
    vmTypeCustomGreeting = 2,
    
    vmTypeOutgoing = 3,
  }
}
