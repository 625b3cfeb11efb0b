/*
 * CloseUI hides the component's own object; the class does nothing else.
 */
using UnityEngine;

public class UIMainMenu : MonoBehaviour {
	public void CloseUI(){
		gameObject.SetActive (false);
	}
}
