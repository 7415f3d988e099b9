/*
 * Reads settings embedded as manifest resources and converts objects to and from JSON and XML.
 * ReadXMLFile backs Config.AppSettings. It loads the named resource from the PriroTix assembly,
 * decrypts it when the root element is Data, and then deserializes the text with XmlSerializer.
 * ReadJsonFile reads the main assembly's JSON resource with Json.NET, and the two ObjectTo methods
 * turn any non-null object back into text. All methods are static and keep no state between calls.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Simplicity.Security.Cryptography;
using PriroTix.UI.Helpers;

namespace PriroTix.UI.Core
{
    #region FileReader

    public class FileReader
    {
        /// <summary>
        /// Reads the Assets.config.json manifest resource from the main assembly and deserializes
        /// it with Json.NET; empty content gives default(T). If that resource is missing, the
        /// StreamReader constructor throws on the null stream.
        /// </summary>
        public static T ReadJsonFile<T>(string filename)
        {
            object returnValue = null;
            string jsonFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), filename);            

            System.Reflection.Assembly thisAssembly = Helpers.AssemblyHelper.MainAssembly();
            Stream resourceFileStream = thisAssembly.GetManifestResourceStream("Assets.config.json");
                       
            string fileData = "";

            using (System.IO.StreamReader reader = new System.IO.StreamReader(resourceFileStream))
            {
                fileData = reader.ReadToEnd();
            }

            if (!string.IsNullOrEmpty(fileData))
            {
                returnValue = JsonConvert.DeserializeObject<T>(fileData);                
            }

            return (T)returnValue;
        }

        /// <summary>
        /// Returns null for a null object, not the JSON text null.
        /// </summary>
        public static string ObjectToJSON(object myObject)
        {
            string returnValue = null;

            if (myObject != null)
            {
                returnValue = JsonConvert.SerializeObject(myObject);                
                
            }

            return returnValue;
        }

        /// <summary>
        /// A missing assembly or resource leaves the text empty and returns default(T), which is
        /// null for AppConfig.
        /// </summary>
        public static T ReadXMLFile<T>(string filename)
        {
            object returnValue = null;
            // Resource names are the assembly's root namespace plus folder and file, e.g.
            // "config.xml" becomes PriroTix.Assets.config.xml.
            string xmlFilePath = "PriroTix.Assets." + filename;

            System.Reflection.Assembly thisAssembly = Helpers.AssemblyHelper.GetAssemblyByName("PriroTix");
            Stream resourceFileStream = thisAssembly?.GetManifestResourceStream(xmlFilePath);
            string xmlDocument = "";
            bool encrypted = false;

            if (resourceFileStream != null)
            {
                using (System.IO.StreamReader reader = new System.IO.StreamReader(resourceFileStream))
                {
                    xmlDocument = reader.ReadToEnd();
                }
            }            

            if (!string.IsNullOrEmpty(xmlDocument))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // Stops the parser from resolving external DTDs or entities while loading.
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlDocument);
                    // Matches only when the root element is named Data. A plain AppConfig root
                    // skips decryption and is deserialized as it stands.
                    XmlNode root = doc.SelectSingleNode("Data");
                    if (root != null)
                    {
                        // If there is a root-node, assume the DEFAULT encryption key is being requested (i.e. the inner text)
                        if (!string.IsNullOrEmpty(root.InnerText))
                        {
                            EncryptionKeyConfiguration key = new EncryptionKeyConfiguration { EncryptionAlgorithm = Simplicity.Security.Cryptography.EncryptionAlgorithm.EventSecretKey };

                            // The decrypted text replaces the document, so it must itself be the
                            // XML of T.
                            xmlDocument = Simplicity.Security.Cryptography.EncryptionBase.Decrypt(key, root.InnerText);
                        }
                    }
                }
                catch
                {
                    // Nothing to do, presume the data has been XML encrypted, caller needs to manage any exceptions
                }

                // If parsing or decryption failed above, the original text is still used here, and
                // any error then comes from Deserialize.
                using (System.IO.StringReader reader = new System.IO.StringReader(xmlDocument))
                {                    
                    using (XmlReader xmlReader = XmlReader.Create(reader))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        returnValue = serializer.Deserialize(xmlReader);
                    }
                }                
            }

            return (T)returnValue;
        }

        /// <summary>
        /// A null object gives null; indent controls line breaks and indentation in the output.
        /// </summary>
        public static string ObjectToXML(object myObject, bool indent)
        {
            string returnValue = null;

            if (myObject != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {                    
                    using (StreamWriter stringWriter = new StreamWriter(stream))
                    { 
                        using (XmlWriter writer = XmlWriter.Create(stringWriter, new XmlWriterSettings { Indent = indent, Encoding = System.Text.Encoding.UTF8 }))
                        {
                            XmlSerializer serializer = new XmlSerializer(myObject.GetType());

                            // Create an empty namespace and namespace prefix
                            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                            // Mapping the empty prefix to the empty namespace stops the serializer
                            // adding xmlns:xsi and xmlns:xsd attributes to the root.
                            ns.Add("", "");

                            serializer.Serialize(writer, myObject, ns);
                        }

                        // The XmlWriter has been disposed by now, which flushes its output into
                        // the stream; rewinding lets the reader return the whole document.
                        stream.Position = 0;                 
                        returnValue = new StreamReader(stream).ReadToEnd();
                    }
                }               
            }

            return returnValue;
        }
    }

    #endregion    
}
