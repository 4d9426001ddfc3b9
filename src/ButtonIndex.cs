/*
 * Inspector-set data: an integer order plus one related RectTransform.
 */
using UnityEngine;

public class ButtonIndex : MonoBehaviour {
	public int order;
	public RectTransform relateZone;
}
