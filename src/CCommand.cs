/*
 * Holds a command string, a response string and the Environment.TickCount at construction.
 */
using System;

namespace RalroLia
{
	public class CCommand
	{
		public CCommand(String cmd, String resp)
		{
			sCommand = cmd;
			response = resp;
			iExecTicks = Environment.TickCount;
		}

		public String sCommand;
		public Int32 iExecTicks;
		public String response;
	}
}
