using UnityEngine;

namespace st
{
	/// <summary>
	/// Utils.SetAlpha called on the GameObject itself.
	/// </summary>
	public static class GameObjectExtensions
	{
		public static void SetAlpha(this GameObject go, float alpha, bool isRecursive = false)
		{
			Utils.SetAlpha(go, alpha, isRecursive);
		}
	}
}
