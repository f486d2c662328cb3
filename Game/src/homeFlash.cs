/*
 * Pulses an object's material color between black and nearly its starting color while the public
 * flash flag is set, and puts the starting color back once the flag is cleared. Start fills a
 * ten-step ramp, FixedUpdate walks an index up and down that ramp, and stopFlash resets the walk.
 */
using UnityEngine;

[System.Serializable]
public class homeFlash : MonoBehaviour {

	private	Color	myCol;
	private	Vector3[]	flashColors;
	private	int		flashPosition = 10;
	private	bool	flashDirection;
	public	bool	flash;
	private	int		delay = 3;
	private	int		delayCounter;
	private	bool	resetColor;
	
	void Start () 
	{
		myCol = transform.GetComponent<Renderer>().material.color;
		flashColors = new Vector3[10];
		// Entry k holds k tenths of the original color: with red 0.8, entry 5 holds 0.4 and entry
		// 9 holds 0.72, so the full color is never reached.
		float	redStep = (myCol.r * 0.1f);
		float	greenStep = (myCol.g * 0.1f);
		float	blueStep = (myCol.b * 0.1f);
		float	red = 0;
		float	green = 0;
		float	blue = 0;
		
		for (int count = 0 ; count < 10; count++)
			{
			flashColors[count]	= new Vector3 (red,green,blue);
			red += redStep;
			green += greenStep;
			blue += blueStep;
			}
	}
	
	void stopFlash () 
	{
		flash = false;
		flashPosition = 10;
		flashDirection = false;
		delayCounter = 0;
		transform.GetComponent<Renderer>().material.color = myCol;
	}

	void FixedUpdate () 
		{
		if (flash)
			{
			// The next frame after flash turns false then calls stopFlash exactly once.
			resetColor = true;
			delayCounter++;
			if (delayCounter >= delay)
				{
				delayCounter = 0;
			
				// The index starts at 10 heading down, so the first step uses entry 9; after that
				// it bounces between 0 and 9, one step every third fixed update.
				if (flashDirection) 
					{
					flashPosition++;
					if (flashPosition == 9) flashDirection = false;
					} 
					else
					{
					flashPosition--;
					if (flashPosition == 0) flashDirection = true;
					}
				transform.GetComponent<Renderer>().material.color = new Color (flashColors[flashPosition].x, transform.GetComponent<Renderer>().material.color.g, transform.GetComponent<Renderer>().material.color.b);
				transform.GetComponent<Renderer>().material.color = new Color (transform.GetComponent<Renderer>().material.color.r, flashColors[flashPosition].y, transform.GetComponent<Renderer>().material.color.b);
				transform.GetComponent<Renderer>().material.color = new Color (transform.GetComponent<Renderer>().material.color.r, transform.GetComponent<Renderer>().material.color.g, flashColors[flashPosition].z);
				}
			}
		else if (resetColor)
			{
			resetColor = false;
			stopFlash();
			}
		}
}
