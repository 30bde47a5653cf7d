/*
 * Returns the device language code from Android's default java.util.Locale via JNI, e.g. "en".
 */
using UnityEngine;

public class LocaleManager
{
    public static string DeviceLocale()
    {
        AndroidJavaClass localeClass = new AndroidJavaClass("java.util.Locale");
        AndroidJavaObject defaultLocale = localeClass.CallStatic<AndroidJavaObject>("getDefault");

        return defaultLocale.Call<string>("getLanguage");
    }
}
