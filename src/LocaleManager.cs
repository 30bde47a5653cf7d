using UnityEngine;

public class LocaleManager
{
    public static string DeviceLocale()
    {
        // Android only: AndroidJavaClass calls into Java, so other platforms cannot use this.
        AndroidJavaClass localeClass = new AndroidJavaClass("java.util.Locale");
        AndroidJavaObject temp = localeClass.CallStatic<AndroidJavaObject>("getDefault");

        string language = temp.Call<string>("getLanguage");

        return language;
    }
}
