// Stand-in for the PlayerPrefsX array helper: each array is kept in PlayerPrefs as one string of its
// floats, so it reads back whole.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
	public static void SetVector3Array(string key, Vector3[] array)
	{
		SetFloats(key, array.SelectMany(v => new[] { v.x, v.y, v.z }));
	}

	public static Vector3[] GetVector3Array(string key)
	{
		return GetFloats(key).Chunk(3).Select(f => new Vector3(f[0], f[1], f[2])).ToArray();
	}

	public static void SetQuaternionArray(string key, Quaternion[] array)
	{
		SetFloats(key, array.SelectMany(q => new[] { q.x, q.y, q.z, q.w }));
	}

	public static Quaternion[] GetQuaternionArray(string key)
	{
		return GetFloats(key).Chunk(4).Select(f => new Quaternion(f[0], f[1], f[2], f[3])).ToArray();
	}

	static void SetFloats(string key, IEnumerable<float> floats)
	{
		PlayerPrefs.SetString(key, string.Join(" ", floats.Select(f => f.ToString(CultureInfo.InvariantCulture))));
	}

	static float[] GetFloats(string key)
	{
		return PlayerPrefs.GetString(key).Split(' ', StringSplitOptions.RemoveEmptyEntries)
			.Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
	}
}
