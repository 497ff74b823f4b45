/*
 * Serializable plain record of one store product's display and price details.
 */
using UnityEngine;

[System.Serializable]
public class IAPProduct {

	public string productId;
	public string title;
	public string description;
	public float price;
	public string localizedPrice;
	public string currencyCode;
	public bool isConsumable;
}
