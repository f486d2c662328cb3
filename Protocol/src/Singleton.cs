using UnityEngine;

/// <summary>
/// A behaviour reachable through the static Instance while it lives; Shutdown runs when it is
/// destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : class
{
	public static T Instance { get; private set; }

	protected virtual void Awake()
	{
		Instance = this as T;
	}

	void OnDestroy()
	{
		Shutdown();
		if (Instance == this as T)
			Instance = null;
	}

	protected virtual void Shutdown()
	{
	}
}
