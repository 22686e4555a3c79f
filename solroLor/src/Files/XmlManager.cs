/*
 * Saves objects as XML files and reads them back with XmlSerializer. One static lock is shared by
 * saving and loading, so within this process a load never reads a file that another save is still
 * writing.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace solroLor.Files
{
    
    public class XmlManager
    {
        private static readonly object synObject = new object();

        /// <summary>
        /// A null obj or an empty path does nothing. The object is serialized before the file is
        /// opened, so an object the serializer rejects throws to the caller and the file keeps
        /// what it held.
        /// </summary>
        public static void SaveFile(object obj, string xmlPath)
        {
            if (obj != null && !string.IsNullOrEmpty(xmlPath))
            {
                // The runtime type is serialized, so an object of a derived type must be loaded
                // with that derived type.
                Type t = obj.GetType();
                lock (synObject)
                {
                    // Closing xml is left to the StreamWriter, and ToArray still returns its bytes
                    // after that.
                    MemoryStream xml = new MemoryStream();
                    using (StreamWriter stream = new StreamWriter(xml))
                    {
                        var serializer = new XmlSerializer(t);
                        serializer.Serialize(stream, obj);
                    }
                    // FileMode.Create truncates an existing file, so the new XML fully replaces
                    // it.
                    using (FileStream fs = new FileStream(xmlPath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        byte[] data = xml.ToArray();
                        fs.Write(data, 0, data.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an empty or missing path and for a file the serializer cannot read.
        /// Errors from opening the file are not caught here and reach the caller.
        /// </summary>
        public static object Load(Type t, string xmlPath)
        {
            if (!string.IsNullOrEmpty(xmlPath) && File.Exists(xmlPath))
            {
                lock (synObject)
                {
                    using (FileStream fs = new FileStream(xmlPath, FileMode.Open, FileAccess.Read))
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
        /// Every failure, including a result that does not cast to T, gives a fresh new T() instead
        /// of null.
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
