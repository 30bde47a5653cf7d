using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class AmazonShoppingManager : MonoBehaviour
{
    public static Action<List<float>> PurchaseResponseHandler;
    public static Action<bool> ServiceStatusResponseHandler;

    /*
     * Unity接收Java方法回调函数
     * value decimal
     */
	public void OnPurchaseResponse(string value)
	{
		Debug.Log("OnPurchaseResponse: " + value);
        if(PurchaseResponseHandler != null) {
			// The value is a comma-separated list of numbers with '.' decimals, read the same in
			// every culture; an empty or malformed item throws.
			string[] values = value.Split(',');
			List<float> values2 = new List<float> ();
			foreach(string item in values){
				values2.Add(float.Parse(item, CultureInfo.InvariantCulture));
			}
			PurchaseResponseHandler(values2);
		}
    }
    /*
     * Unity接收Java方法回调函数
     * value {boolean}
     */
	public void OnServiceStatusResponse(string value)
	{
		Debug.Log("OnServiceStatusResponse: " + value);

        if(ServiceStatusResponseHandler != null) {
			// Convert.ToBoolean accepts only "true" or "false" in any letter case; any other text
			// throws.
			ServiceStatusResponseHandler(Convert.ToBoolean(value));
		}
    }
}
