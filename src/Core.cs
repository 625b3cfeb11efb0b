using UnityEngine;
public class Core : MonoBehaviour
{
	public static Core inst { get; private set; }
	
	public Core()
	{
		
	}
	
	// Called when "Core" object is constructed
	private void Awake()
	{
		Debug.Log(string.Format("Core.Awake()"), this);
		// Set the instance
		if (inst == null)
		{
			inst = this;
			DontDestroyOnLoad(gameObject);
		}
		// Ensure this since we are singleton
		else
		{
			// A second Core, such as one in a reloaded scene, removes itself so only the first
			// persists.
			Destroy(gameObject); 
		}
	}
	
	// Called when a scene has been deserialized
	private void OnLevelWasLoaded(int level)
	{
		Debug.Log(string.Format("Core.OnLevelWasLoaded({0})", level));
	}
	
	// Called when app is backgrounded
	private void OnApplicationFocus(bool focus)
	{
		Debug.Log(string.Format("Core.OnApplicationFocus({0})", focus));
		// Losing focus drops the Photon connection; regaining focus does nothing here.
		if(!focus)
		{
			PhotonController.inst.Disconnect();
		}
	}
	
	private void OnApplicationPause(bool pause)
	{
		Debug.Log(string.Format("Core.OnApplicationPause({0})", pause));
	}
	
	// Called when app quits
	private void OnApplicationQuit()
	{
		Debug.Log(string.Format("Core.OnApplicationQuit()"));
	}
}
