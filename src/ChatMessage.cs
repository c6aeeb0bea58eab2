/*
 * Has only a From property, which always returns an empty string.
 */
namespace RalroLia
{
	public class ChatMessage
	{
		public ChatMessage()
		{
		}

		public string From 
		{
			get{return "";}
		}
	}
}
