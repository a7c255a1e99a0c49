/*
 * IsNull uses UnityEngine.Object's overloaded ==, so destroyed objects also count as null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace XLuaExtension.Util
{
	public static class UnityEngineObjectExtention
	{
		public static bool IsNull (this UnityEngine.Object o)
		{
			return o == null;
		}
	}
}
