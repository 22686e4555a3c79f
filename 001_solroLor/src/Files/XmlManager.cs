using System;
using System.IO;
using System.Xml.Serialization;

namespace solroLor.Files
{
    
    public class XmlManager
    {
        /// <summary>
        /// One lock shared by SaveFile and Load serializes file access within this process only.
        /// </summary>
        private static readonly object synObject = new object();

        /// <summary>
        /// A null obj or an empty path does nothing. FileMode.Create truncates the file before
        /// serializing starts.
        /// </summary>
        public static void SaveFile(object obj, string xmlPath)
        {
            if (obj != null && !string.IsNullOrEmpty(xmlPath))
            {
                Type t = obj.GetType();
                lock (synObject)
                {
                    using (FileStream fs = new FileStream(xmlPath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        using (StreamWriter stream = new StreamWriter(fs))
                        {
                            try
                            {
                                var serializer = new XmlSerializer(t);
                                serializer.Serialize(stream, obj);
                            }
                            catch (Exception e)
                            {

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the path is empty, the file is missing or the XML does not deserialize
        /// as t.
        /// </summary>
        public static object Load(Type t, string xmlPath)
        {
            if (!string.IsNullOrEmpty(xmlPath) && File.Exists(xmlPath))
            {
                lock (synObject)
                {
                    using (FileStream fs = new FileStream(xmlPath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                    {
                        using (StreamReader streamReader = new StreamReader(fs))
                        {
                            try
                            {
                                var serializer = new XmlSerializer(t);
                                return serializer.Deserialize(streamReader);
                            }
                            catch (Exception e)
                            {

                            }
                        }
                    }
                }
            }

            return null;

        }

        /// <summary>
        /// Never returns null: a missing or unreadable file, or a wrong type, yields new T().
        /// </summary>
        public static T Load<T>(string xmlPath) where T : new()
        {
            try
            {
                var obj = Load(typeof(T), xmlPath);
                if (obj != null)
                    return (T)obj;
            }
            catch (Exception ex)
            {

            }

            return new T();
        }
    }

}
