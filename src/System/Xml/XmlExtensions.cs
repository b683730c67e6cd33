/*
 * Extension methods on XmlWriter and XmlReader for element-per-value storage. Writers emit an
 * element holding one value, or an element with attributes and nested content written by a
 * callback. Readers consume one such element and parse its text, falling back to a default when
 * the element is empty. Meta entries are empty Meta elements with Key and Value attributes, read
 * back into an IDataStore. Each reader must be positioned on the named element and leaves the
 * reader past it, so reads must follow the written order.
 */
using System;
using System.IO.Compression;
using System.Xml;

namespace System.Xml
{
    public static class XmlExtensions
    {
        #region Private Vars

        /// <summary>
        /// Indented output with "\n" line endings, for callers creating writers.
        /// </summary>
        public readonly static XmlWriterSettings WriterSettings = new XmlWriterSettings
        {
            Indent = true,
            NewLineChars = "\n"
        };

        /// <summary>
        /// Skips comments and whitespace, so the indentation written with WriterSettings does not
        /// appear as nodes between elements.
        /// </summary>
        public readonly static XmlReaderSettings ReaderSettings = new XmlReaderSettings
        {
            IgnoreComments = true,
            IgnoreWhitespace = true
        };

        #endregion

        #region Public Classes

        public class Attribute 
        {
            public readonly string Key;
            public readonly string Value;

            public Attribute( string key, string value )
            {
                Key = key;
                Value = value;
            }
        }

        #endregion

        #region Xml Writer / Serializer

        /// <summary>
        /// Attributes are written before the callback runs, because XmlWriter requires them ahead
        /// of any child content.
        /// </summary>
        public static void WriteElement(
			this XmlWriter writer, 
			string name,
			Action callback=null,
			params Attribute[] attributes)
		{
			writer.WriteStartElement(name);

            foreach( var attribute in attributes )
            {
                writer.WriteAttributeString(attribute.Key, attribute.Value );
            }

			if (callback != null)
				callback();

			writer.WriteEndElement();
		}

		public static void WriteElement(this XmlWriter writer, string name, string value)
		{
			writer.WriteStartElement(name);
			writer.WriteValue(value);
			writer.WriteEndElement();
		}

		public static void WriteElement(this XmlWriter writer, string name, bool value)
		{
			writer.WriteStartElement(name);
			writer.WriteValue(value);
			writer.WriteEndElement();
		}

		public static void WriteElement(this XmlWriter writer, string name, int value)
		{
			writer.WriteStartElement(name);
			writer.WriteValue(value);
			writer.WriteEndElement();
		}

		public static void WriteElement(this XmlWriter writer, string name, float value)
		{
			writer.WriteStartElement(name);
			writer.WriteValue(value);
			writer.WriteEndElement();
		}

		public static void WriteElement(this XmlWriter writer, string name, DateTime value)
		{
			writer.WriteStartElement(name);
			// Stored as year/month/day with '/' separators and invariant digits; the time of day
			// is dropped, and ReadDate splits on '/'.
			writer.WriteValue(value.ToString( "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture ));
			writer.WriteEndElement();
		}

        public static void WriteMeta(this XmlWriter writer, string key, string value)
        {
            // No callback means the Meta element has no content and is written as an empty
            // element.
            writer.WriteElement("Meta", null,   new XmlExtensions.Attribute( "Key", key ),
                                                new XmlExtensions.Attribute( "Value", value ));
        }

        public static PriveTec.IDataStore WriteMeta(this XmlWriter writer, PriveTec.IDataStore store )
        {
            foreach( var i in store.Items )
            {
                // Writes one Meta element per store item, and returns the store so calls can be
                // chained.
                writer.WriteElement("Meta", null,   new XmlExtensions.Attribute( "Key", i.Key ),
                                                    new XmlExtensions.Attribute( "Value", i.Value ));
            }
            return store;
        }

        public static PriveTec.IDataStore ReadMeta(this XmlReader reader, PriveTec.IDataStore store)
        {
            // Reads Meta elements one after another until the next element is something else; an
            // empty Meta element is consumed by ReadStartElement.
            while( reader.IsStartElement("Meta") )
            {
                var key = reader.GetAttribute("Key");
                var value = reader.GetAttribute("Value");
                store[key] = value;
                reader.ReadStartElement("Meta");
            }
            return store;
        }

        #endregion

        #region Xml Reader / Deserializer

        public static int ReadInt32(this XmlReader reader, string name) 
		{
            int val = 0;
			// For an empty element such as <name/>, Skip moves past it and 0 is returned; the name
			// is not checked on that path.
			if (!reader.IsEmptyElement)
			{
				reader.ReadStartElement(name);
				// A failed parse leaves val at 0.
				int.TryParse(reader.ReadString(), out val);
				reader.ReadEndElement();
			}
			else
			{
				reader.Skip();
			}
			return val;
		}

		public static float ReadSingle(this XmlReader reader, string name) 
		{
			float val = 0f;
			if (!reader.IsEmptyElement)
			{
				reader.ReadStartElement(name);
				// Invariant culture matches the "." decimal that XmlWriter writes; a failed parse
				// gives 0.
				float.TryParse( reader.ReadString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out val );
				reader.ReadEndElement();
			}
			else
			{
				reader.Skip();
			}
			return val;
		}

		public static string ReadElement(this XmlReader reader, string name)
		{
		    var val = string.Empty;
			if (!reader.IsEmptyElement)
			{
				reader.ReadStartElement(name);
				// Empty elements read back as string.Empty.
				val = reader.ReadString();
				reader.ReadEndElement();
			}
			else
			{
				reader.Skip();
			}
			return val;
		}

		public static bool ReadBoolean(this XmlReader reader, string name) 
		{
		    bool val = false;
			if (!reader.IsEmptyElement)
			{
				reader.ReadStartElement(name);
				// Accepts "true" and "false" in any case, as XmlWriter writes them; anything else
				// gives false.
				bool.TryParse( reader.ReadString(), out val );
				reader.ReadEndElement();
			}
			else
			{
				reader.Skip();
			}
			return val;
		}

		public static DateTime ReadDate(this XmlReader reader, string name) 
		{
		    DateTime val = new DateTime();
			if (!reader.IsEmptyElement)
			{
				reader.ReadStartElement(name);
				var values = reader.ReadString().Split( '/' );
				// Unlike the other readers, this uses int.Parse, which throws on text that is not
				// numeric or has fewer than three parts; an empty element returns
				// DateTime.MinValue.
				val = new DateTime( int.Parse( values[0] ), int.Parse( values[1] ), int.Parse( values[2] ) );
				reader.ReadEndElement();
			}
			else
			{
				reader.Skip();
			}
			return val;
		}

        #endregion

    }
}
