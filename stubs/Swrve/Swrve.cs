// Stand-in for the Swrve SDK (analytics, marketing messages): records events in memory; sends nothing and has no campaigns offline.
using System.Collections.Generic;
using UnityEngine;
using Swrve;

public class SwrveComponent : MonoBehaviour
{
    public static SwrveComponent Instance { get; private set; }

    public int GameId;
    public string ApiKey;
    public SwrveConfig Config = new SwrveConfig();
    public SwrveSDK SDK = new SwrveSDK();

    void Awake()
    {
        Instance = this;
    }
}

public static class SwrveLog
{
    public static bool Verbose;
}

namespace Swrve
{
    using Swrve.Messaging;

    public class SwrveConfig
    {
        public string EventsServer;
        public string AppStore;
    }

    public class SwrveSDK
    {
        // What the game sent, kept in memory.
        public List<(string Name, Dictionary<string, string> Payload)> NamedEvents { get; } = new List<(string, Dictionary<string, string>)>();
        public List<Dictionary<string, string>> UserUpdates { get; } = new List<Dictionary<string, string>>();
        public List<(int Quantity, string ProductId, double Price, string Currency)> Iaps { get; } = new List<(int, string, double, string)>();

        public string Language { get; set; }

        public void UserUpdate(Dictionary<string, string> attributes)
        {
            UserUpdates.Add(new Dictionary<string, string>(attributes));
        }

        public void NamedEvent(string name, Dictionary<string, string> payload)
        {
            NamedEvents.Add((name, payload == null ? null : new Dictionary<string, string>(payload)));
        }

        public void Iap(int quantity, string productId, double productPrice, string currency)
        {
            Iaps.Add((quantity, productId, productPrice, currency));
        }

        public SwrveMessage GetMessageForEvent(string eventName)
        {
            return null;
        }

        public string GetAppStoreLink(int gameId)
        {
            return null;
        }

        // Queueing, sending and message callbacks have nothing to do offline.
        public void FlushToDisk(bool force)
        {
        }

        public void SendQueuedEvents()
        {
        }

        public void MessageWasShownToUser(SwrveMessageFormat format)
        {
        }

        public void ButtonWasPressedByUser(SwrveButton button)
        {
        }

        public void RefreshUserResourcesAndCampaigns()
        {
        }
    }
}

namespace Swrve.Messaging
{
    public enum SwrveActionType
    {
        Install
    }

    public struct Point
    {
        public int X;
        public int Y;
    }

    public class SwrveMessage
    {
        public string Name;
        public List<SwrveMessageFormat> Formats = new List<SwrveMessageFormat>();
    }

    public class SwrveMessageFormat
    {
        public string Name;
        public Point Size;
        public List<SwrveButton> Buttons = new List<SwrveButton>();
    }

    public class SwrveButton
    {
        public string Image;
        public Texture2D Texture;
        public int GameId;
        public SwrveActionType ActionType;
    }
}
