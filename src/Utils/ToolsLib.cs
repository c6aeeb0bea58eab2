using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace RalroLia.Utils
{
	public class ToolsLib
	{
		private ToolsLib()
		{
		}

		// The whole number at the start of the value's text, 0 where there is none
		public static Int32 Val(object value)
		{
			Match objMatch = Regex.Match(Convert.ToString(value), @"^\s*[-+]?\d+");
			return objMatch.Success ? Int32.Parse(objMatch.Value) : 0;
		}

		public static void OutputDebugString(String strText)
		{
			Trace.WriteLine(strText);
		}
	}
}
