/*
 * Holds no code; Scene sets it as both statsMenu and statistic.
 */
using UnityEngine;

public class UIStatistics : MonoBehaviour {
}
