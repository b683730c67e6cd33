using System.IO;
using System.Xml;
using UnityEngine;

namespace PriveTec.Configuration.Serialization
{
    public static class AppConfigurationDeserializer
    {
        /// <summary>
        /// Always returns a configuration. If the file (Data/AppConfig unless another is named) is
        /// missing, or its Configuration root is absent or empty, the configuration stays empty
        /// and every key reads as an empty string.
        /// </summary>
        public static AppConfiguration LoadFromResources(string path = "Data/AppConfig")
        {
            AppConfiguration app = new AppConfiguration();

            TextAsset configFile = Resources.Load<TextAsset>(path);
            if (null != configFile)
            {
                using (MemoryStream stream = new MemoryStream(configFile.bytes))
                {
                    using (XmlReader reader = XmlReader.Create(stream, XmlExtensions.ReaderSettings))
                    {
                        if (reader.IsStartElement("Configuration") && !reader.IsEmptyElement)
                        {
                            reader.ReadStartElement("Configuration");

                            reader.ReadMeta(app);

                            reader.ReadEndElement();
                        }
                    }
                }
            }

            return app;
        }
    }
}
