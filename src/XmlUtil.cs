/*
 * Reads and writes objects as XML with XmlSerializer. The FromResourceXml overloads load a
 * TextAsset from a Resources path given without an extension, and they log a warning and return
 * default(T) or null when it is missing. Of these two, only the Type overload catches parse
 * errors. ReadFromFileXml and WriteToFileXml work on file system paths, and the writer produces
 * indented UTF-8 XML that the reader can load back into the same type.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System;

public class XmlUtil
{
    public static T FromResourceXml<T>(string filename)
    {
        TextAsset text = Resources.Load(filename) as TextAsset;
        if (text != null)
        {
            // The generic reader parses the raw bytes and does not catch parse errors, so those
            // reach the caller.
            MemoryStream streamReader = new MemoryStream(text.bytes);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            T result = (T)xmlSerializer.Deserialize(streamReader);
            streamReader.Close();

            return result;
        }
        else
        {
            Debug.LogWarning("XmlUtil:" + filename + ".xml of type:" + typeof(T).ToString() + " was not found.");
            return default(T);
        }
    }

    public static object FromResourceXml(string filename, Type type)
    {
        TextAsset text = Resources.Load(filename) as TextAsset;
        if (text != null)
        {
            object returnValue = null;
            try
            {
                // This overload parses the asset's decoded text rather than its bytes.
                StringReader streamReader = new StringReader(text.text);
                XmlSerializer xmlSerializer = new XmlSerializer(type);
                returnValue = xmlSerializer.Deserialize(streamReader);
                streamReader.Close();
            }
            catch (Exception ex)
            {
                Debug.LogWarning("XML PARSE ERROR IN: " + filename + ".xml PARSE ERROR: " + ex.Message);
            }
            // Null here follows a parse error that has already been logged.
            return returnValue;
        }
        else
        {
            Debug.LogWarning("XmlUtil:" + filename + ".xml of type:" + type.ToString() + " was not found.");
            return null;

        }
    }

    public static T ReadFromFileXml<T>(string filename)
    {
        // FileMode.Open requires the file to exist and throws otherwise.
        System.IO.FileStream streamReader = new System.IO.FileStream(filename, FileMode.Open);
        if (streamReader != null)
        {
            T result = default(T);

            // On a parse error the stream is closed and default(T) is returned.
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                result = (T)xmlSerializer.Deserialize(streamReader);
                streamReader.Close();
            }
            catch (Exception ex)
            {
                Debug.LogWarning("XML PARSE ERROR IN: " + filename + ".xml PARSE ERROR: " + ex.Message);
                streamReader.Close();
            }
            return result;
        }
        else
        {
            Debug.LogWarning("XmlUtil:" + filename + ".xml of type:" + typeof(T).ToString() + " was not found.");
            return default(T);
        }
    }


    public static void WriteToFileXml(string filename, object obj)
    {
        // The serializer is built from the runtime type, so a derived object writes its own
        // members, and reading it back needs that same type.
        XmlSerializer serializer = new XmlSerializer(obj.GetType());

        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = Encoding.UTF8;
        settings.Indent = true;

        // FileMode.Create replaces any existing file at the path.
        using (var stream = new System.IO.FileStream(filename, System.IO.FileMode.Create))
        {
            // Disposing the writer at the end of this block flushes the XML into the stream before
            // the stream closes.
            using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
            {
                serializer.Serialize(xmlWriter, obj);
            }
            stream.Close();
        }
    }

}
