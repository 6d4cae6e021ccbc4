/*
 * Wraps XmlSerializer to write and read one object of type T per file. It also fills TEXT's string
 * properties from a JSON file by matching each key to a property name through reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using GTEXT;

public class XmlUtil
{
	public static T Seialize<T>(string filename,T data)
	{
		// FileMode.Create overwrites any existing file; the object is written as UTF-8 and
		// returned unchanged.
		using (var stream = new FileStream(filename,FileMode.Create))
		{
		    XmlSerializer serializer = new XmlSerializer(typeof(T));
		    StreamWriter sw = new StreamWriter(stream, System.Text.Encoding.UTF8);
		    serializer.Serialize(sw, data);
		    sw.Flush();
		}
        return(data);
	}

	public static T Deserialize<T>(string filename)
	{
		using(var stream=new FileStream(filename,FileMode.Open))
		{
			XmlSerializer serializer=new XmlSerializer(typeof(T));
			XmlReaderSettings settings = new XmlReaderSettings();
			// A null XmlResolver stops the reader from fetching external DTDs or entities that the
			// file references.
			settings.XmlResolver = null;
			using (XmlReader reader = XmlReader.Create(stream, settings))
			{
				return (T)serializer.Deserialize(reader);
			}
		}
	}

    //プロパティを列挙
    public static void LoadTextFromJsonObject(string filePath)
    {
        using (StreamReader sr = new StreamReader(filePath, new System.Text.UTF8Encoding(false)))
        {
            Type type = typeof(TEXT);
            JSONObject json = new JSONObject(sr.ReadToEnd(), -2, false, false);
            foreach (string key in json.keys)
            {
                PropertyInfo propInfo = type.GetProperty(key, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (propInfo != null)
                {
                    string val = json.GetField(key).str;
                    // SetValue with a null target only works for static properties; keys with no
                    // matching property are skipped.
                    propInfo.SetValue(null, val, null );
                }
            }
        }
    }
}
