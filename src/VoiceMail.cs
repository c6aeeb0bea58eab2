using System;

namespace RalroLia
{
	public class VoiceMail
	{
		private Int32 mVoiceMailID;

		public VoiceMail()
		{
		}

		/// <summary>
		/// Used when building a voicemail from a notification, where the ID is already known.
		/// </summary>
		internal VoiceMail(Int32 id)
		{
			this.SetVoiceMailID(id);
		}

		internal void SetVoiceMailID(Int32 id)	{	mVoiceMailID = id;	}

		public Int32 VoiceMailID {	get	{	return this.mVoiceMailID;	} }
	}
}
