using System;

namespace RalroLia
{
	public class User
	{
		private String msHandle;
		private SkypeCom mobjSkypeCom;
		private Conversion mobjSkypeConversion;

		public User()
		{
			mobjSkypeCom = SkypeCom.GetInstance();
			mobjSkypeConversion = new Conversion();
			msHandle = "";
		}

		/// <summary>
		/// Used when building a user from a notification, where the handle is already known.
		/// </summary>
		internal User(String handle) : this()
		{
			this.SetHandle(handle);
		}

		internal void SetHandle(String handle)	{	msHandle = handle;	}

		public String Handle {	get	{	return msHandle;	} }

		public SkypeOnlineStatus OnlineStatus {	get	{	return mobjSkypeConversion.TextToSkypeOnlineStatus(mobjSkypeCom.GetProperty("USER", msHandle, "ONLINESTATUS"));	} }
	}
}
