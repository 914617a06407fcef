/*
 * Shows at most one debug view, only in development builds, by instantiating a prefab from
 * Resources, and destroys it on request.
 */
using UnityEngine;

namespace CNBDebug
{
	public class CNBDebugController : Singleton<CNBDebugController>
	{
		private static GameObject debugView;

		#region Public

		public static void ShowDebugView()
		{
			if (!Debug.isDebugBuild)
				return;

			if (debugView != null)
				return;

			var obj = Resources.Load<GameObject>("Debug/CNBDebugView");
			GameObject go = GameObject.Instantiate(obj);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            // Detaching the view makes it a root object in the scene.
            go.transform.parent = null;
            debugView = go;
        }
		
		public static void DismissDebugView()
		{
			if (debugView != null)
			{
                // The field is not cleared here; Unity's == treats the destroyed object as null
                // once destruction completes, so a later ShowDebugView can create a new view.
                GameObject.Destroy(debugView);
            }
        }

		#endregion
    }
}
