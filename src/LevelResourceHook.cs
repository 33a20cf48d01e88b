/*
 * Spawns an object from a resource path or, when the path is empty, from the prefab. With asChild
 * the spawn stays under this transform and only this hook component is removed. Otherwise the
 * spawn takes this object's parent, position, rotation and scale, and the whole GameObject is
 * destroyed so the spawn replaces it.
 */
using UnityEngine;

[AddComponentMenu("Level/Object Components/Resource Hook")]
public class LevelResourceHook : MonoBehaviour
{
	public string resource;

	public GameObject prefab;

	public bool asChild;

	private void Start()
	{
		GameObject gameObject = null;
		if (resource != string.Empty)
		{
			gameObject = RuntimeUtil.InstantiateFromResource(resource, base.transform);
		}
		else
		{
			gameObject = RuntimeUtil.InstantiateGameObject(prefab, base.transform);
		}
		if (asChild)
		{
			gameObject.transform.parent = base.transform;
			Object.DestroyImmediate(this);
			return;
		}
		gameObject.transform.parent = base.transform.parent;
		gameObject.transform.position = base.transform.position;
		gameObject.transform.rotation = base.transform.rotation;
		gameObject.transform.localScale = base.transform.localScale;
		Object.DestroyImmediate(base.gameObject);
	}
}
