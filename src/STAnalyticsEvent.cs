using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A named analytics event with string parameters; Send hands it to Swrve, which may hold a
/// marketing message for it.
/// </summary>
public class STAnalyticsEvent
{
    public readonly string Name;
    public readonly Dictionary<string, string> Values = new Dictionary<string, string>();

    public STAnalyticsEvent(string name)
    {
        Name = name;
    }

    public STAnalyticsEvent Add(string key, string value)
    {
        Values[key] = value;
        return this;
    }

    public STAnalyticsEvent Add(string key, int value)
    {
        return Add(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public STAnalyticsEvent Add(string key, float value)
    {
        return Add(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public STAnalyticsEvent Add(string key, bool value)
    {
        return Add(key, value.ToString());
    }

    public void Send()
    {
        // Swrve is set up by STExternalsInit in the first scene; a scene started on its own has
        // none, and its events go nowhere.
        if (SwrveComponent.Instance == null)
        {
            return;
        }
        SwrveComponent.Instance.SDK.NamedEvent(Name, Values);
        STMarketingMessage.ShowMessageForEvent(Name);
    }

    public static void Send(string name)
    {
        new STAnalyticsEvent(name).Send();
    }

    /// <summary>
    /// Reported as a purchase event, like a store purchase.
    /// </summary>
    public static void LogPayment(string productId, double amount, string currency)
    {
        new Utopia.PurchaseEvent(1, (float)amount, productId, currency).Send();
    }
}
