/*
 * Shows a shop package inside this slot with a once-per-second countdown to its expiry, and
 * removes the package when time runs out. The expiry is the install time plus the package's
 * retentionPeriod in hours; e.g. 48 means two days after install.
 */
using System;
using UnityEngine;

public class SpecialPackageSlot : MonoBehaviour
{
    [SerializeField] UISysFontLabel timeLeft;
    DateTime offTime;
    ShopPackage specialPackage;

    void OnDisable()
    {
        CancelInvoke();
    }
    public void SetupSpecialPackage(ShopPackage package, Definition packageDef)
    {
        specialPackage = package;
        package.transform.parent = transform;
        package.transform.localPosition = Vector3.zero;
        package.transform.localScale = Vector3.one;
        package.SetupPackage(packageDef.Key);

        int retentionPeriod = int.Parse(packageDef.GetAttributeValue("retentionPeriod"));
        DateTime installTime = new DateTime(long.Parse(Manager.InstallTime));
        offTime = installTime.AddHours(retentionPeriod);

        // Repeats every second starting now; OnDisable and expiry both cancel it.
        InvokeRepeating("UpdateLabel", 0f, 1f);
    }

    void UpdateLabel()
    {
        TimeSpan span = offTime.Subtract(DateTime.Now.ToUniversalTime());

        timeLeft.Text = string.Empty + span.Hours.ToString("00") + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");

        // On expiry the package object is destroyed and the repeating update stops.
        if (span.TotalSeconds <= 0)
        {
            Radical.DeactivateChildren(this);
            Destroy(specialPackage.gameObject);
            CancelInvoke();
        }
    }
}
