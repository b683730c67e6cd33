// Stand-in for the Swrve SDK (analytics, marketing messages): records and logs the events it is given; sends nothing. Its campaigns are
// only those a test or the player gives it (none by default): each shows one message, with one custom button, for one event.
using System.Collections.Generic;
using System.Linq;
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

        // The campaigns, kept across SDK instances: event name, message name, the reply of its one custom button.
        static readonly List<(string EventName, string Message, string ButtonReply)> campaigns = new List<(string, string, string)>();

        public static void AddCampaign(string eventName, string message, string buttonReply)
        {
            campaigns.Add((eventName, message, buttonReply));
        }

        public static void ClearForTest()
        {
            campaigns.Clear();
        }

        public string Language { get; set; }
        public List<string> ShownMessages { get; } = new List<string>();
        public List<SwrveButton> PressedButtons { get; } = new List<SwrveButton>();

        public void UserUpdate(Dictionary<string, string> attributes)
        {
            UserUpdates.Add(new Dictionary<string, string>(attributes));
        }

        public void NamedEvent(string name, Dictionary<string, string> payload)
        {
            NamedEvents.Add((name, payload == null ? null : new Dictionary<string, string>(payload)));
            Debug.Log("[Swrve] event " + name + (payload == null || payload.Count == 0 ? "" : " {" + string.Join(", ", payload.Select(a => a.Key + "=" + a.Value)) + "}"));
        }

        public void Iap(int quantity, string productId, double productPrice, string currency)
        {
            Iaps.Add((quantity, productId, productPrice, currency));
        }

        public SwrveMessage GetMessageForEvent(string eventName)
        {
            // The first campaign added for the event wins every time, with no delays or impression
            // limits; the Swrve SDK applies each campaign's display rules before it returns a
            // message.
            foreach ((string EventName, string Message, string ButtonReply) campaign in campaigns)
            {
                if (campaign.EventName == eventName)
                {
                    SwrveMessageFormat format = new SwrveMessageFormat { Name = campaign.Message };
                    format.Buttons.Add(new SwrveButton { ActionType = SwrveActionType.Custom, Action = campaign.ButtonReply });
                    SwrveMessage message = new SwrveMessage { Name = campaign.Message };
                    message.Formats.Add(format);
                    return message;
                }
            }
            return null;
        }

        public string GetAppStoreLink(int gameId)
        {
            // Always null; the Swrve SDK gives the store link it downloaded for that game.
            return null;
        }

        public void MessageWasShownToUser(SwrveMessageFormat format)
        {
            ShownMessages.Add(format.Name);
            Debug.Log("[Swrve] message shown: " + format.Name);
        }

        public void ButtonWasPressedByUser(SwrveButton button)
        {
            PressedButtons.Add(button);
            Debug.Log("[Swrve] button pressed: " + button.Action);
        }

        // Queueing and sending have nothing to do offline.
        public void FlushToDisk(bool force)
        {
        }

        public void SendQueuedEvents()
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
        Install,
        Custom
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
        public string Action;
    }
}
