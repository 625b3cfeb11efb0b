/*
 * Holds no code; Scene attaches it to the Shutters object.
 */
using UnityEngine;

public class UIFXShutters : MonoBehaviour {
}
