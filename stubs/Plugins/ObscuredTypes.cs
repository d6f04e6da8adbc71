// Stand-in for Anti-Cheat's obscured types, written from the scripts' calls. It keeps values as
// given (no cipher): ObscuredInt is a plain int, and ObscuredPrefs stores through PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		readonly int value;
		ObscuredInt(int value) { this.value = value; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.value; }
		public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.value + 1); }
		public override string ToString() { return value.ToString(); }
	}

	public static class ObscuredPrefs
	{
		public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }
		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
	}
}
