using UnityEngine;
using SIS;

/// <summary>
/// The player's coins, kept as the shop's funds "Coins".
/// </summary>
[System.Serializable]
public class CoinHandler : MonoBehaviour {

	public void addCoins(int amount)
	{
		DBManager.IncreaseFunds("Coins", amount);
	}

	/// <summary>
	/// Takes nothing when the funds are short of amount, so the coins never go below zero.
	/// </summary>
	public void useCoins(int amount)
	{
		if (DBManager.GetFunds("Coins") < amount)
		{
			Debug.Log("CoinHandler: " + amount + " coins needed, " + DBManager.GetFunds("Coins") + " there");
			return;
		}
		DBManager.IncreaseFunds("Coins", -amount);
	}
}
