using UnityEngine;

public static class Packer
{
	/// <summary>
	/// Encode Vector4 into a float.
	/// </summary>

	static public float ToFloat (float x, float y, float z, float w)
	{
		x = x < 0f ? 0f : 1f < x ? 1f : x;
		y = y < 0f ? 0f : 1f < y ? 1f : y;
		z = z < 0f ? 0f : 1f < z ? 1f : z;
		w = w < 0f ? 0f : 1f < w ? 1f : w;
		// Four 6-bit fields (0–63) in 24 bits, which a float holds exactly. Example: x=1, others 0
		// gives 63.
		return (Mathf.FloorToInt(w * 63f) << 18) + (Mathf.FloorToInt(z * 63f) << 12) + (Mathf.FloorToInt(y * 63f) << 6) + Mathf.FloorToInt(x * 63f);
	}

	/// <summary>
	/// Encode Vector4 into a float.
	/// </summary>

	static public float ToFloat (Vector4 factor)
	{
		return ToFloat(Mathf.Clamp01(factor.x), Mathf.Clamp01(factor.y), Mathf.Clamp01(factor.z), Mathf.Clamp01(factor.w));
	}

	/// <summary>
	/// Encode Vector3 into a float.
	/// </summary>

	static public float ToFloat (float x, float y, float z)
	{
		x = x < 0f ? 0f : 1f < x ? 1f : x;
		y = y < 0f ? 0f : 1f < y ? 1f : y;
		z = z < 0f ? 0f : 1f < z ? 1f : z;
		// Three 8-bit fields. Example: x=1, y=0.5, z=0 gives 255 + 127*256 = 32767.
		return (Mathf.FloorToInt(z * 255f) << 16) + (Mathf.FloorToInt(y * 255f) << 8) + Mathf.FloorToInt(x * 255f);
	}

	/// <summary>
	/// Encode Vector2 into a float.
	/// </summary>

	static public float ToFloat (float x, float y)
	{
		x = x < 0f ? 0f : 1f < x ? 1f : x;
		y = y < 0f ? 0f : 1f < y ? 1f : y;
		// Two 12-bit fields, also 24 bits in total.
		return (Mathf.FloorToInt(y * 4095f) << 12) + Mathf.FloorToInt(x * 4095f);
	}
}
