/*
 * Empty MonoBehaviour; it declares no fields or behaviour at all.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLocation : MonoBehaviour {
}
