/*
 * Component exposing a static instance field and no other members.
 */
using UnityEngine;

public class PushLocalMessage : MonoBehaviour {


    public static PushLocalMessage instance;
}
