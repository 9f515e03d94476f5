/*
 * Shows at most one of four assigned UI sections at a time. Start hides them all, and each show
 * method hides all four before it activates its own.
 */
using UnityEngine;

public class FaceBSceneManager : MonoBehaviour
{
	
	public GameObject connectSection;
	public GameObject shareSection;
	public GameObject requestSection;
	public GameObject disconnectSection;

	// Use this for initialization
	void Start ()
	{
		hideAll();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void showConnectToFacebook()
	{
		hideAll();
		connectSection.SetActive(true);
	}

	public void showShareSection()
	{
		hideAll();
		shareSection.SetActive(true);
	}

	public void showRequestSection()
	{
		hideAll();
		requestSection.SetActive(true);
	}

	public void showDisconnect()
	{
		hideAll();
		disconnectSection.SetActive(true);
	}

	/// <summary>
	/// Every section field must be assigned in the Inspector, or SetActive fails on the unassigned
	/// reference.
	/// </summary>
	protected void hideAll()
	{
		connectSection.SetActive(false);
		shareSection.SetActive(false);
		requestSection.SetActive(false);
		disconnectSection.SetActive(false);
	}

}
