// Stand-in for the anti-cheat plug-in's types (CodeStage.AntiCheat.ObscuredTypes): the values are held
// plainly and the prefs kept through PlayerPrefs, with no encryption.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		readonly int value;

		ObscuredInt(int value) => this.value = value;

		public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);

		public static implicit operator int(ObscuredInt value) => value.value;

		public static ObscuredInt operator ++(ObscuredInt value) => value.value + 1;

		public override string ToString() => value.ToString();
	}

	public struct ObscuredFloat
	{
		readonly float value;

		ObscuredFloat(float value) => this.value = value;

		public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);

		public static implicit operator float(ObscuredFloat value) => value.value;

		public override string ToString() => value.ToString();
	}

	public static class ObscuredPrefs
	{
		/// <summary>
		/// Here a key written through PlayerPrefs reads back unchanged; the real class encrypts
		/// keys and values, so the two stores stay apart.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);

		public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);

		public static bool GetBool(string key) => PlayerPrefs.GetInt(key) == 1;

		public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
