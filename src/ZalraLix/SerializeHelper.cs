/*
 * Saves, loads and copies objects through XmlSerializer, and also offers a BinaryFormatter path
 * with optional symmetric encryption. Saving first calls PrepareSerialization, which stamps the
 * object with the version of executingAssembly when that field is set. It then calls Serialize,
 * which invokes BeforeSerialized before writing. Loading goes through Deserialize, which collects
 * unknown XML elements and passes them, along with caller data, to OnDeserialized before returning
 * the object. Cloning is a round trip through an in-memory XML string, wrapped by the same two
 * hooks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using ZalraLix.Serialization;

namespace ZalraLix
{
    public static class SerializeHelper
    {
        /// <summary>
        /// BeforeSerialized is called with null before any XML is written. The type argument
        /// chooses the serializer, so passing the runtime type includes the members of a derived
        /// class.
        /// </summary>
        public static void Serialize(IMySerializable obj,Stream stream,Type type)  {
            var serializerLocal = new XmlSerializer(type);
            
            obj.BeforeSerialized(null);
            serializerLocal.Serialize(stream, obj);
        }

        /// <summary>
        /// While this field is null, saves leave AuthorSoftwareVersion unchanged. IsVersionMismatch
        /// takes its own assembly argument instead of reading this field.
        /// </summary>
        public static Assembly executingAssembly;

        [System.Diagnostics.DebuggerNonUserCode]
        public static T Deserialize<T>(object streamOrTextReader, object UserData) where T : IMySerializable
        {
            // Elements that the serializer cannot map to members are gathered here. They are then
            // handed to OnDeserialized together with the user data.
            var list = new List<XmlElementEventArgs>();
            var serializerLocal = new XmlSerializer(typeof(T));
            
            serializerLocal.UnknownElement+=delegate(object sender, XmlElementEventArgs args) {
                                     list.Add(args);
                                 };

            
            T result;

            // Dispatches on the runtime type of the source. Anything other than a Stream,
            // TextReader or XmlReader, including null, throws ArgumentException.
            Stream streamCasted = streamOrTextReader as Stream;
            if (streamCasted != null) {
                result = ((T) (serializerLocal.Deserialize(streamCasted)));
            }
            else {
                TextReader textReaderCasted = streamOrTextReader as TextReader;
                if (textReaderCasted != null) {
                    result = ((T) (serializerLocal.Deserialize(textReaderCasted)));
                }
                else {
                    XmlReader xmlReaderCasted = streamOrTextReader as XmlReader;
                    if (xmlReaderCasted != null) {
                        result = ((T)(serializerLocal.Deserialize(xmlReaderCasted)));
                    }
                    else {
                        throw new ArgumentException("Unsupported source type.", "streamOrTextReader");
                    }
                }
            }

            // This hook runs only after the serializer has finished, so it sees every member and
            // every collected unknown element.
            result.OnDeserialized(new DeserializationArgs(list, UserData));
            return result;
        }

        
        public static void SaveToFile(IFileSerializable obj)
        {
            // Creates a missing parent directory first, and FileMode.Create then overwrites any
            // existing file.
            var directory = new FileInfo(obj.FileName).Directory;
            if (!directory.Exists)
            {
                directory.Create();
            }
            using (FileStream fs = new FileStream(obj.FileName, FileMode.Create))
            {
                SaveToStream(obj, fs);
            }
        }

        /// <summary>
        /// Saves to stream and creates new md5 hash. 
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="stream"></param>
        public static void SaveToStream(IFileSerializable obj, Stream stream) {
            // The version must be stamped before serializing so that it lands in the XML. The hash
            // is taken from the stream after the XML has been written.
            PrepareSerialization(obj);
            Serialize(obj,stream,obj.GetType());
            obj.MD5Hash = Utility.GetMD5hashFromStream(stream);
        }

        private static void PrepareSerialization(IFileSerializable obj)
        {
            if (obj != null && executingAssembly!=null)
            {
                // Records the version of the assembly doing the save, with unset parts clamped to
                // zero by MyVersion.
                obj.AuthorSoftwareVersion = new MyVersion(executingAssembly.GetName().Version);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public static T LoadFromFile<T>(string FileName, object deserializationUserData, bool calculateHash) where T: class, IFileSerializable
        {
            using (var fs = File.OpenRead(FileName)) {
                return LoadFromStream<T>(fs, deserializationUserData, calculateHash, FileName);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public static T LoadFromStream<T>(Stream stream, object deserializationUserData, bool calculateHash, string FileName) where T : class, IFileSerializable
        {
            var res = Deserialize<T>(stream, deserializationUserData);
            res.FileName = FileName;
            if (calculateHash) {
                // Rewinds the stream so the hash covers it from its first byte, which means the
                // stream must be seekable.
                stream.Seek(0, SeekOrigin.Begin);
                // The Hash16Byte constructor throws unless GetMD5hash returns exactly 16 bytes.
                res.MD5Hash = new Hash16Byte(Utility.GetMD5hash(stream));
            }
            return res;
        }

        public static T CloneObject<T>(T original) {
            // Uses the runtime type, so a derived object keeps its own members in the copy.
            return CloneObject(original, original.GetType());
        }

        public static T CloneObject<T>(T original,Type typeToUseForSerializer) {
            // The object is written to an XML string and read back. Only members that
            // XmlSerializer handles are copied, and no hooks are called here.
            var serial = new XmlSerializer(typeToUseForSerializer);
            using (var tw = new StringWriter()) {
                serial.Serialize(tw, original);
                var xmlCode = tw.ToString();

                using (StringReader sr = new StringReader(xmlCode)) {
                   return (T)serial.Deserialize(sr);
                }
                
            }
        }

        /// <summary>
        /// Clones with normal serializer.
        /// </summary>
        /// <param name="original"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        public static T Clone<T>(T original, object userData)  where T: IMySerializable{
            return Clone(original, userData, original.GetType());
        }

        public static T Clone<T>(T original, object userData, Type typeForSerializerCreation)
            where T : IMySerializable
        {
            // The round trip is wrapped by both hooks. The unknown-element list passed to
            // OnDeserialized is null, not an empty list.
            original.BeforeSerialized(null);
            
            T x2 = CloneObject(original,typeForSerializerCreation);
            x2.OnDeserialized(new DeserializationArgs(null,userData));
            return x2;
        }

        /// <summary>
        /// If the object is comming from a newer version used for software creation or for newer versions of the library
        /// return true
        /// </summary>
        /// <param name="loadedObject"></param>
        /// <param name="executingAssembly"></param>
        /// <returns></returns>
        public static bool IsVersionMismatch(IFileSerializable loadedObject, Assembly executingAssembly)
        {
            // An object with no recorded version, or a null assembly, is never reported as a
            // mismatch.
            if (loadedObject.AuthorSoftwareVersion == null) {
                return false;
            }

            var versionSource = loadedObject.AuthorSoftwareVersion;

            if (executingAssembly == null) {
                return false;
            }

            Version loaderVersion = executingAssembly.GetName().Version;

            {
                if (versionSource != null) {
                    // Only Major and Minor count. A file saved by 2.3 and read by 2.1 is a
                    // mismatch, while 2.1.9 read by 2.1.0, or 1.9 read by 2.0, is not.
                    if (versionSource.Major > loaderVersion.Major ||
                        (versionSource.Major == loaderVersion.Major && versionSource.Minor > loaderVersion.Minor)) {
                        return true;
                    }
                }
            }
            return false;
        }

        public static T Clone<T>(T obj) where T : IMySerializable
        {
            return Clone(obj,null);
        }

        public static T CloneWithFilename<T>(T obj) where T : IFileSerializable
        {
            var res = Clone(obj);
            // The FileName is carried over from the original onto the clone whenever it is set.
            if (obj.FileName != null)
            {
                res.FileName = string.Copy(obj.FileName);
            }

            return res;
        }

        

        public static string ObjectToString<T>(T o) where T:IFileSerializable {
            // Uses the static type T rather than the runtime type, unlike CloneObject.
            // PrepareSerialization runs first, so the stamped version appears in the text, while
            // BeforeSerialized is not called.
            var serial = new XmlSerializer(typeof(T));

            using (var tw = new StringWriter()) {
                PrepareSerialization(o);
                serial.Serialize(tw, o);
                var xmlCode = tw.ToString();
                return xmlCode;
            }
        }

        public static bool XMLCodeEquals<T>(T a, T b) where T : IFileSerializable {
            try {
                // Any exception during either serialization produces false instead of propagating.
                return ObjectToString(a) == ObjectToString(b);
            }
            catch {
                return false;
            }
        }

        public static T BinaryLoadFromFile<T>(string filename) {
            using (FileStream fs = File.OpenRead(filename)) {
                BinaryFormatter bf=new BinaryFormatter();
                return (T)bf.Deserialize(fs);
            }
        }

        public static T BinaryLoadFromFileEncrypted<T>(string filename,byte[] key,byte[] iv) {
             // The whole file is decrypted in memory before BinaryFormatter reads it. The key and
             // iv must therefore match those that BinarySaveEncrypted used.
             var bytes= File.ReadAllBytes(filename);
            bytes = Decrypt(bytes, key, iv);

            using (MemoryStream fs = new MemoryStream(bytes)) {
                BinaryFormatter bf = new BinaryFormatter();
                return (T)bf.Deserialize(fs);
            }
        }

        /// <summary>
        /// Assumes bytes have a length that is multiply of block size.
        /// </summary>
        public static byte[] Decrypt(byte[] bytes, byte[] key, byte[] iv)
        {
            // Creates the platform's default symmetric algorithm. EncryptData uses the same call,
            // so data round-trips between these two methods when given the same key and iv.
            using (var aesProvider = SymmetricAlgorithm.Create())
            {
                aesProvider.Key = key;
                aesProvider.IV = iv;
                var decryptor = aesProvider.CreateDecryptor();
                return decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
            }
        }

        public static byte[] EncryptData(byte[] bytes,byte[] key, byte[] iv)
        {
            using (var aesProvider = SymmetricAlgorithm.Create())
            {
                aesProvider.Key = key;
                aesProvider.IV = iv;
                var enc= aesProvider.CreateEncryptor();

                return enc.TransformFinalBlock(bytes, 0, bytes.Length);
            }
        }

        public static void BinarySaveToFileSimple<T>(T obj, string filename)
        {
            using (var fs = File.Open(filename, FileMode.Create))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fs, obj);
            }
        }


        public static void BinarySaveToFile<T>(T obj) where T : IFileSerializable
        {
            // Stamps the version before writing; unlike the XML save path, no hash is computed
            // here.
            PrepareSerialization(obj);

            using (var fs = File.Open(obj.FileName, FileMode.Create))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fs, obj);
            }
        }

        public static void BinarySaveEncrypted<T>(T obj, byte[] key, byte[] iv)where T:IFileSerializable {
            PrepareSerialization(obj);
            // The object is serialized fully into memory so the whole payload can be encrypted in
            // one call before the file is written.
            using (var ms= new MemoryStream()) {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, obj);

                byte[] bytes = ms.ToArray();
                bytes = EncryptData(bytes,key,iv);

                File.WriteAllBytes(obj.FileName, bytes);
            }
        }

        public static bool XMLCodeEquals<T>(string filename, T obj, bool convertToNewFormat, object userDataForConversion) where T : IFileSerializable
        {
            var str = File.ReadAllText(filename);

            // With conversion, the file is parsed into T and serialized again through
            // ObjectToString. Both sides are then compared in the current format with the same
            // version stamp.
            if (convertToNewFormat) {
                using (var sr = new StringReader(str)) {
                    using (var r = new XmlTextReader(sr)) {
                        var convertedObject = Deserialize<T>(r, userDataForConversion);
                        str = ObjectToString(convertedObject);
                    }
                }
            }

            {
                string text2;
                if (convertToNewFormat) {
                    text2 = ObjectToString(obj);
                }
                else {
                    // Without conversion, the raw file text is compared against a fresh Serialize
                    // of obj using its runtime type. Any textual difference therefore gives false.
                    PrepareSerialization(obj);
                    using (var ms = new MemoryStream()) {
                        Serialize(obj, ms, obj.GetType());
                        ms.Position = 0;
                        using (var reader = new StreamReader(ms)) {
                            text2 = reader.ReadToEnd();
                        }
                    }
                }
                return str == text2;
            }
        }

        public static MyVersion GetVersion(Assembly ass)
        {
            // Unset build and revision parts become 0 through the MyVersion constructor.
            return new MyVersion(ass.GetName().Version);
        }

        public static void SavetoStreamE(IFileSerializable obj, Stream fs, byte[] k, byte[] i) {
            // SaveToStream writes the XML into memory and stores its hash on obj. Only the
            // encrypted bytes reach fs, which is left open for the caller.
            using (MemoryStream ms = new MemoryStream(20000)) {
                SaveToStream(obj, ms);
                var dataToEncrypt = ms.ToArray();
                var data = EncryptData(dataToEncrypt, k, i);
                // An empty encrypted result throws before anything is written to fs.
                if (data.Length == 0) {
                    throw new InvalidOperationException("Stored data is empty.");
                }
                fs.Write(data,0,data.Length);
            }
        }

        
    }
}
