/*
 * Singleton that loads the app configuration from resources when initialized. It also registers an
 * "about" console command and runs it once, so build and path details are logged at startup.
 */
using System;
using UnityEngine;
using PriveTec.Core;
using PriveTec.UI;
using PriveTec.Configuration.Serialization;

namespace PriveTec.Configuration.Services
{
    public sealed class ConfigurationService : Singleton<ConfigurationService>, IConfigurationService
    {
        public ConfigurationService() { }

        protected override void OnInitialize()
        {
            // Configuration stays null until this runs.
            Configuration = AppConfigurationDeserializer.LoadFromResources();
            ConsoleView.RegisterCommand("about", PrettyPrintAbout);
            ConsoleView.ExecuteCommand("about", new string[0]);

            base.OnInitialize();
        }

        private void PrettyPrintAbout(string[] args)
        {
            // Joins the product name and current time, bundle ID, version and the two data paths,
            // one per line, and ends with a blank line; args is not read.
            string about = string.Join(Environment.NewLine, new[] {
                string.Format(" *** {0} - {1} *** ", Application.productName, DateTime.Now.ToString()),
                string.Format(" - BundleId: {0}", Application.identifier),
                string.Format(" - Version: {0}", Application.version),
                string.Format(" - PersistentDataPath: {0}", Application.persistentDataPath),
                string.Format(" - StreamingAssetsPath: {0}", Application.streamingAssetsPath),
                Environment.NewLine });

            Debug.Log(about);
        }

        public AppConfiguration Configuration { get; private set; }
    }
}
