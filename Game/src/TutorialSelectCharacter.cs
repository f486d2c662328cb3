/*
 * Turns the arrows object on or off through showArrow, and Awake does nothing.
 */
using UnityEngine;

public class TutorialSelectCharacter : MonoBehaviour
{
	public GameObject arrows;
	
	public void Awake()
	{
	}
	
	public void showArrow(bool show)
	{
		arrows.SetActive(show);
	}

}
