/*
 * Wraps one call ID and reads every attribute live through SkypeCom.GetProperty("CALL", id, name)
 * on each access, caching nothing but the ID. The Status setter maps three progress values to
 * command text. Times arrive as Unix seconds and are converted to local time.
 */
using System;
using RalroLia.Utils;

namespace RalroLia
{
	public class Call
	{
		/// <summary>
		/// The only state kept; the public constructor leaves it 0 until SetCallID runs.
		/// </summary>
		private Int32 mCallID;
		private SkypeCom mobjSkypeCom;
		private Conversion mobjSkypeConversion;

		public Call()
		{
			mobjSkypeCom = SkypeCom.GetInstance();
			mobjSkypeConversion = new Conversion();
		}

		/// <summary>
		/// Used by Access when a CALL STATUS line arrives.
		/// </summary>
		internal Call(Int32 id)
		{
			mobjSkypeCom = SkypeCom.GetInstance();
			mobjSkypeConversion = new Conversion();
			this.SetCallID(id);
		}

		internal void SetCallID(Int32 id)	{	mCallID = id;	}

		public Int32 CallID {	get	{	return this.mCallID;	} }
		
		public Int32 ConferenceID {get	{	return ToolsLib.Val(mobjSkypeCom.GetProperty("CALL", mCallID.ToString(), "CONF_ID"));	} }

		public Int32 Duration {	get	{ return ToolsLib.Val(mobjSkypeCom.GetProperty("CALL", mCallID.ToString(), "DURATION")); } }

		public Int32 ParticipantCount {	get	{	return ToolsLib.Val(mobjSkypeCom.GetProperty("CALL", mCallID.ToString(), "CONF_PARTICIPANTS_COUNT"));	} }
						
		public String PartnerHandle	{	get	{	return mobjSkypeCom.GetProperty("CALL", mCallID.ToString(), "PARTNER_HANDLE");	} }
	
		public String PartnerDisplayname { get	{	return mobjSkypeCom.GetProperty("CALL", mCallID.ToString(), "PARTNER_DISPNAME");	} }
	
		public String Subject {	get	{ return mobjSkypeCom.GetProperty("CALL", mCallID.ToString(), "SUBJECT"); }	}

		public String PSTN_Number {get	{	return mobjSkypeCom.GetProperty("CALL", mCallID.ToString(), "PSTN_NUMBER");	}}

		public String PSTN_Status {get	{	return mobjSkypeCom.GetProperty("CALL", mCallID.ToString(), "PSTN_STATUS");	}	}

		public DateTime TimeStamp
		{
			get
			{
				// Example: a reply of "3600" gives 1970-01-01 01:00. That value has Unspecified
				// kind, so ToLocalTime treats it as UTC before shifting it.
				var dtDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
				String strUDate = mobjSkypeCom.GetProperty("CALL", mCallID.ToString(), "TIMESTAMP");
				dtDate = dtDate.AddSeconds(double.Parse(strUDate));
				return dtDate.ToLocalTime();
			}
		}

		public String TimeStampText
		{
			get
			{
				DateTime dtDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
				String strUDate = mobjSkypeCom.GetProperty("CALL", mCallID.ToString(), "TIMESTAMP");
				dtDate = dtDate.AddSeconds(double.Parse(strUDate)).ToLocalTime();
				// Date and time formats follow the current culture.
				return dtDate.ToShortDateString() + " " + dtDate.ToLongTimeString();
			}
		}
						
		public SkypeCallType Type {	get	{ return mobjSkypeConversion.TextToSkypeCallType(mobjSkypeCom.GetProperty("CALL", mCallID.ToString(), "TYPE")); }	}

		public SkypeCallProgress Status 
		{
			get { return mobjSkypeConversion.TextToSkypeCallProgress(mobjSkypeCom.GetProperty("CALL", mCallID.ToString(), "STATUS")); }
			
			set 
			{
				switch (value)
				{
					case SkypeCallProgress.prgOnHold:
						mobjSkypeCom.SetProperty("CALL", mCallID.ToString(), "STATUS", "ONHOLD");
						break;
					case SkypeCallProgress.prgInProgress:
						mobjSkypeCom.SetProperty("CALL", mCallID.ToString(), "STATUS", "INPROGRESS");
						break;
					case SkypeCallProgress.prgFinished:
						mobjSkypeCom.SetProperty("CALL", mCallID.ToString(), "STATUS", "FINISHED");
						break;
					// Only on hold, in progress and finished can be set; every other value throws.
					default:
						throw new Exception("Setting this status is not supported");
				}
			}
		}
				
		/// <summary>
		/// The numeric reply is cast to SkypeVoiceMailFailure and turned into text by that
		/// converter.
		/// </summary>
		public String FailureReason { get { return mobjSkypeConversion.SkypeVoiceMailFailureAsText((SkypeVoiceMailFailure)ToolsLib.Val(mobjSkypeCom.GetProperty("CALL", mCallID.ToString(), "FAILUREREASON")));	} }
	}
}
