/*
 * Named analytics event that carries string key-value pairs; Add sets or overwrites a key and
 * returns the same event, so calls can be chained.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriveTec.Analytics
{
    public class AnalyticsEvent : MonoBehaviour
    {
        public readonly string Name;

        public readonly Dictionary<string, string> Values;

        public AnalyticsEvent(string name)
        {
            Name = name;
            Values = new Dictionary<string, string>();
        }

        public AnalyticsEvent Add(string key, string value)
        {
            Values[key] = value;
            return this;
        }
    }
}
