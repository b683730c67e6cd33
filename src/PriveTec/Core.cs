/*
 * Declares shared contracts: a parameterless Update, event interfaces that split listening from
 * triggering, and providers for configuration, current culture and remote config values.
 */
using System;
using UnityEngine;
using System.Globalization;


namespace PriveTec
{
    public interface IUpdatable
    {
        void Update();
    }

    namespace Core
    {
        public enum PlayerPrefKeyType { Int32, String, Boolean, Single}
    }

    namespace Events
    {
        /// <summary>
        /// Registers take plain Action listeners, and raising an event is declared in
        /// IEventTrigger, so code holding only a register cannot fire it.
        /// </summary>
        public interface IEventRegister
        {
            void AddListener(Action action);
            void RemoveListener(Action action);
        }
        public interface IEventTrigger
        {
            void Trigger();
        }
        /// <summary>
        /// Typed registers extend the parameterless one, so the same object accepts both Action and
        /// Action&lt;T&gt; listeners.
        /// </summary>
        public interface IEventRegister<T> : IEventRegister
        {
            void AddListener(Action<T> action);
            void RemoveListener(Action<T> action);
        }
        /// <summary>
        /// Typed triggers, unlike typed registers, do not extend their parameterless counterpart.
        /// </summary>
        public interface IEventTrigger<T>
        {
            void Trigger(T arg);
        }
        public interface IEventRegister<T1, T2> : IEventRegister
        {
            void AddListener(Action<T1, T2> action);
            void RemoveListener(Action<T1, T2> action);
        }
        public interface IEventTrigger<T1, T2>
        {
            void Trigger(T1 arg1, T2 arg2);
        }
    }

    namespace Configuration
    {
        public interface IConfigurationService
        {
            AppConfiguration Configuration { get; }
        }
    }

    namespace Localisation
    {
        public interface ICultureProvider
        {
            CultureInfo CurrentCulture { get; }
        }
    }

    namespace Utils
    {
        public interface IRemoteConfig
        {
            /// <summary>
            /// Uses the Try pattern: a bool result plus the value through out, while the event
            /// hands its listeners the config instance.
            /// </summary>
            bool TryGetValue<T>(string key, out T value);
            event Action<IRemoteConfig> RemoteConfigUpdatedEvent;
        }
    }
}
