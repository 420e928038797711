using UnityEngine;

public static class RectTransformExtensions
{
	/// <summary>
	/// Stretches the rect over its parent, moved by offset.
	/// </summary>
	public static void SetOffsets(this RectTransform rt, Vector2 offset)
	{
		rt.offsetMin = offset;
		rt.offsetMax = offset;
	}
}
