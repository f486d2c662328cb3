/*
 * Debug buttons that read store prices for two products. buttonPressed looks each product up in
 * the purchasing controller and logs its localized price when found; button3Pressed reads
 * realPrice for the same two items from IAPManager and shows both in testLabel.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using SIS;

[System.Serializable]
public class testButton : MonoBehaviour {

	public	UILabel			testLabel;
	public	Texture2D		shareTexture;

	void	Start () 
		{
		}

	void	buttonPressed () 
		{
		string realPrice = "";
		Product PriceCheck;
		PriceCheck = SIS.IAPManager.controller.products.WithID("com.dormeza.ludo3d.polarbear");
		// WithID gives null for an unknown id, so a missing product is just skipped.
		if (PriceCheck != null) 
			{
			realPrice = PriceCheck.metadata.localizedPriceString;
			Debug.Log ("realPrice polarbear: " + realPrice);
			}
		PriceCheck = SIS.IAPManager.controller.products.WithID("com.dormeza.ludo3d.unlockall");
		if (PriceCheck != null) 
			{
			realPrice = PriceCheck.metadata.localizedPriceString;
			Debug.Log ("realPrice unlockall: " + realPrice);
			}
		}
		
	void	button2Pressed () 
		{
		}

	void	button3Pressed () 
		{
		string priceText;
		
		priceText = IAPManager.GetIAPObject ("com.dormeza.ludo3d.polarbear").realPrice;
		priceText = "polarbear: " + priceText  + "- ";
		priceText += "unlockall: " + (IAPManager.GetIAPObject ("com.dormeza.ludo3d.unlockall").realPrice);
		testLabel.text = priceText;
		}

}
