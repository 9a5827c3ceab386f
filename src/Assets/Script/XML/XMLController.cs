/*
 * Converts between XML and objects of any type T through XmlSerializer, reading from a file or a
 * byte buffer and writing indented UTF-8 files. Each call builds its own serializer, reports
 * success as a bool, and logs exceptions caught inside its try block through CLog with a numbered
 * tag.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

public class XMLController : MonoSingleton<XMLController>
{
    // 이하 코드는, 시리얼라이징,디시리얼라이징 부분
    // Read
    public bool ReadXML<T>(out T xData, string path)
    {
        FileStream fileStream = null;
        try
        {
            // A missing file returns false without logging; only exceptions reach the log.
            if (!File.Exists(path))
            {
                xData = default(T);
                return false;
            }

            XmlSerializer xMlSeDe = new XmlSerializer(typeof(T));
            fileStream = new FileStream(path, FileMode.Open);
            xData = (T)xMlSeDe.Deserialize(fileStream);
            fileStream.Close();
            return true;
        }
        catch(System.Exception error)
        {
            xData = default(T);

            MonoSingleton<CLog>.Instance.Log("error(6) " + error.ToString());
            return false;
        }
    }

    public bool ReadMemoryXML<T>(out T xData, byte[] buffers)
    {
        MemoryStream memoryStream = null;
        try
        {
            // Null and zero-length buffers fail quietly, while a non-empty buffer that is not
            // valid XML for T is logged both in CLog and in the Unity console.
            if (buffers == null || buffers.Length == 0)
            {
                xData = default(T);
                return false;
            }

            XmlSerializer xMlSeDe = new XmlSerializer(typeof(T));
            memoryStream = new MemoryStream(buffers);
            xData = (T)xMlSeDe.Deserialize(memoryStream);
            memoryStream.Close();
            return true;
        }
        catch (System.Exception error)
        {
            xData = default(T);

            MonoSingleton<CLog>.Instance.Log("error(7) " + error.ToString());
            Debug.Log(error.ToString());

            return false;
        }
    }

    // Write
    public bool WriteXML<T>(T xData, string path)
    {
        FileStream output = null;
        XmlTextWriter xmlTW = null;
        try
        {
            // The old file is removed before the new one is written, so an error during
            // serialization leaves the path without its previous content.
            if(File.Exists(path))
            {
                File.Delete(path);
            }

            XmlSerializer xMlSeDe = new XmlSerializer(typeof(T));
            output = new FileStream(path, FileMode.Create);
            xmlTW = new XmlTextWriter(output, Encoding.GetEncoding("utf-8"));
            xmlTW.Formatting = System.Xml.Formatting.Indented;

            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Registering an empty prefix and namespace stops the serializer from adding its
            // default xsi and xsd namespace declarations to the root element.
            ns.Add(string.Empty, string.Empty);

            xMlSeDe.Serialize(xmlTW, xData, ns);
            output.Close();

            return true;
        }
        catch(System.Exception error)
        {
            xData = default(T);

            MonoSingleton<CLog>.Instance.Log("error(8) " + error.ToString());

            return false;
        }
    }
}
