/*
 * Shows or hides its own GameObject when asked.
 */
using UnityEngine;

public class RotationControl : MonoBehaviour
{
	public void show()
	{
		gameObject.SetActive(true);
	}
	
	public void hide()
	{
		gameObject.SetActive(false);
	}
}
