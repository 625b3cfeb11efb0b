/*
 * Holds no code; Scene attaches it to the SampleData object.
 */
using UnityEngine;

public class UISampleData : MonoBehaviour {
}
