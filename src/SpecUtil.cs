/*
 * String helpers: one drops the final character, the other compares the numbers in a "current/max"
 * text.
 */
using System;
using SimpleJson;

public class SpecUtil
{
	public static string GetFirstSplitString(string InStr)
	{
		return InStr.Substring(0 , InStr.Length-1);
	}

	public static bool IsScaleReady(string InStr)
	{
		string[] strss = InStr.Split('/');
		int curV = Utilss.TryParseInt(strss[0]);
		int max = Utilss.TryParseInt(strss[1]);
		return curV >= max;
	}

}
