// Stand-in for the Localytics SDK (analytics, inbox campaigns): records calls in memory and logs each event and dimension it is given; sends nothing.
using System.Collections.Generic;
using System.Linq;

namespace LocalyticsUnity
{
    public static class Localytics
    {
        public enum ProfileScope
        {
            Application,
            Organization
        }

        private static readonly List<string> registered = new List<string>();
        private static readonly Dictionary<(ProfileScope, string), object> profile = new Dictionary<(ProfileScope, string), object>();
        private static readonly Dictionary<int, string> dimensions = new Dictionary<int, string>();
        private static readonly List<(string Name, Dictionary<string, string> Attributes, long CustomerValue)> events = new List<(string, Dictionary<string, string>, long)>();
        private static readonly List<string> screens = new List<string>();
        private static readonly List<int> shownCampaigns = new List<int>();

        public static string CustomerId { get; set; }
        public static bool LoggingEnabled { get; set; }

        // What the game sent, kept in memory.
        public static IReadOnlyList<string> RegisteredEvents { get { return registered; } }
        public static IReadOnlyDictionary<(ProfileScope, string), object> ProfileAttributes { get { return profile; } }
        public static IReadOnlyDictionary<int, string> CustomDimensions { get { return dimensions; } }
        public static IReadOnlyList<(string Name, Dictionary<string, string> Attributes, long CustomerValue)> TaggedEvents { get { return events; } }
        public static IReadOnlyList<string> TaggedScreens { get { return screens; } }
        public static IReadOnlyList<int> ShownInboxCampaigns { get { return shownCampaigns; } }
        public static int Uploads { get; private set; }
        public static int Dismissals { get; private set; }
        public static int InboxRefreshes { get; private set; }

        public static void RegisterForAnalyticsEvents()
        {
            registered.Add("Analytics");
        }

        public static void RegisterForMessagingEvents()
        {
            registered.Add("Messaging");
        }

        public static void RegisterForLocationEvents()
        {
            registered.Add("Location");
        }

        public static void SetProfileAttribute(string attributeName, long attributeValue, ProfileScope scope)
        {
            profile[(scope, attributeName)] = attributeValue;
        }

        public static void AddProfileAttributesToSet(string attributeName, long[] values, ProfileScope scope)
        {
            HashSet<long> set = profile.TryGetValue((scope, attributeName), out object old) && old is HashSet<long> s ? s : new HashSet<long>();
            set.UnionWith(values);
            profile[(scope, attributeName)] = set;
        }

        public static void SetCustomDimension(int dimension, string value)
        {
            dimensions[dimension] = value;
            UnityEngine.Debug.Log("[Localytics] dimension " + dimension + " = " + value);
        }

        public static void TagEvent(string eventName, Dictionary<string, string> attributes, long customerValueIncrease)
        {
            events.Add((eventName, attributes == null ? null : new Dictionary<string, string>(attributes), customerValueIncrease));
            UnityEngine.Debug.Log("[Localytics] event " + eventName + (attributes == null || attributes.Count == 0 ? "" : " {" + string.Join(", ", attributes.Select(a => a.Key + "=" + a.Value)) + "}"));
        }

        public static void TagScreen(string screen)
        {
            screens.Add(screen);
            UnityEngine.Debug.Log("[Localytics] screen " + screen);
        }

        public static void Upload()
        {
            // Only counts the call; the Localytics SDK sends its stored sessions and events to its
            // servers here.
            Uploads++;
        }

        public static void DismissCurrentInAppMessage()
        {
            Dismissals++;
        }

        public static void RefreshInboxCampaigns()
        {
            InboxRefreshes++;
        }

        public static void ShowInboxCampaign(int campaignId)
        {
            shownCampaigns.Add(campaignId);
            UnityEngine.Debug.Log("[Localytics] inbox campaign shown: " + campaignId);
        }

        // Test hook: forgets every record, the customer id and the inbox campaigns.
        public static void ClearForTest()
        {
            registered.Clear();
            profile.Clear();
            dimensions.Clear();
            events.Clear();
            screens.Clear();
            shownCampaigns.Clear();
            InboxCampaign.InboxCampaigns.Clear();
            CustomerId = null;
            LoggingEnabled = false;
            Uploads = 0;
            Dismissals = 0;
            InboxRefreshes = 0;
        }
    }

    public class InboxCampaign
    {
        public enum InboxCampaignType
        {
            Feed,
            ADV_APP_POPOVER
        }

        // Empty offline; a test may add campaigns.
        public static List<InboxCampaign> InboxCampaigns { get; } = new List<InboxCampaign>();

        public InboxCampaign(int campaignId, InboxCampaignType campaignType)
        {
            CampaignID = campaignId;
            CampaignType = campaignType;
        }

        public int CampaignID { get; private set; }
        public InboxCampaignType CampaignType { get; private set; }
    }
}
