/*
 * Passes category, search-term and popup requests from Unity to a Java plugin on Android. The
 * static constructor gets the plugin object once, on first use of the class. Each wrapper then
 * calls a static Java method of that name through the object.
 */
using UnityEngine;

public class AmazonIAS
{
    private static AndroidJavaObject iasPlugin = null;
    
    static AmazonIAS()
    {

        Debug.Log ("getInstance 1");
        using (var pluginClass = new AndroidJavaClass("com.amazon.device.iap.physical.unity.AmazonIASUnity"))
        {
        Debug.Log ("getInstance 2");
            iasPlugin = pluginClass.CallStatic<AndroidJavaObject>("getInstance");
        Debug.Log ("getInstance 3");
        }

        Debug.Log ("getInstance 4");
    }
    /*
     * Java方法在Unity中的接口方法
     */
    public static void SetCategory(string category)
	{
        iasPlugin.CallStatic("setCategory", category);
    }

	public static void SetSearchTerm(string searchTerm)
	{
		iasPlugin.CallStatic("setSearchTerm", searchTerm);
    }

	public static void ShowPopup()
	{
		iasPlugin.CallStatic("showPopup");
	}
}
