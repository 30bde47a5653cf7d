/*
 * Passes shopping settings and a popup request to a Java plugin object on Android. The static
 * constructor fetches that object once, before any wrapper runs. Each wrapper calls the Java
 * instance method of the same name, so every call reaches that one shared object.
 */
using UnityEngine;

public class AmazonShopping{
	private static AndroidJavaObject plugin = null;
	static AmazonShopping() {
		using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.amazon.device.iap.physical.unity.AmazonShoppingPlugin"))
		{
			plugin = pluginClass.CallStatic<AndroidJavaObject>("getInstance");
		}
	}
	public static void Initialize(){
		plugin.Call ("initialize");
	}
	public static void SetCategory(string category){
		plugin.Call ("setCategory", category);
	}
	public static void SetSearchTerm(string searchTerm){
		plugin.Call ("setSearchTerm", searchTerm);
	}
	public static void SetExchangeRate(float exchangeRate){
		plugin.Call ("setExchangeRate", exchangeRate);
	}
	public static void SetCurrency(string currency){
		plugin.Call ("setCurrency", currency);
	}
	public static void ShowPopup(){
		plugin.Call ("showPopup");
	}
}
