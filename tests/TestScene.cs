using UnityEngine;

/// <summary>Builds test scenes as the host does: an object under a parent with a component.</summary>
static class TestScene
{
	public static T Add<T>(string name, Component parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent?.transform, false);
		return go.AddComponent<T>();
	}
}
