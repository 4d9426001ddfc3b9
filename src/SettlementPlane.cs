using UnityEngine;

/// <summary>
/// This adds nothing of its own; everything it does comes from UIBaseWindow.
/// </summary>
public class SettlementPlane : UIBaseWindow {

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
