/*
 * Empty MonoBehaviour whose Start does nothing.
 */
using UnityEngine;

public class GameUI : MonoBehaviour
{
	private void Start()
	{
	}
}
