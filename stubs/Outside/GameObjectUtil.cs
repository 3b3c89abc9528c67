// Stand-in for the outside GameObjectUtil helper library (the real library is not available here).
using UnityEngine;

namespace GalreNor.Unity.Utils
{
	public static class GameObjectUtil
	{
		public delegate void ChildHandler(GameObject child);

		// Calls handler for each child of root (not root itself), depth first, going into
		// grandchildren when recursive.
		public static void IterateChildren(GameObject root, ChildHandler handler, bool recursive)
		{
			Transform parent = root.transform;
			for (int i = 0; i < parent.childCount; i++)
			{
				GameObject child = parent.GetChild(i).gameObject;
				handler(child);
				if (recursive)
				{
					IterateChildren(child, handler, true);
				}
			}
		}
	}
}
