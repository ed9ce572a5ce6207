using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace WELNEVEL.SystemEx.Utils
{
    public static class ObjectUtils
    {
        /// <summary>
        /// Convert XmlString to Object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xmlData"></param>
        /// <returns></returns>
        public static T DeserializeXML<T>(string xmlData) where T : new()
        {
            // The thread culture is pinned to en-US for the call and put back in the finally
            // block, so the caller's culture is restored even when deserialization throws.
            CultureInfo originalCultureInfo = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                // Null or empty input returns default(T), which is null for reference types, not a
                // new T.
                if ((string.IsNullOrEmpty(xmlData)))
                    return default(T);

                TextReader reader = new StringReader(xmlData);
                // DTDs are prohibited and no resolver is set, so the input cannot pull in a DTD or
                // resolve external references.
                XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                XmlSerializer deserializer = new XmlSerializer(typeof (T));
                T result = (T) deserializer.Deserialize(XmlReader.Create(reader, readerSettings));
                return result;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = originalCultureInfo;
            }
        }

        /// <summary>
        /// Unlike the generic overload, there is no empty-string shortcut here, and the type is
        /// chosen at run time.
        /// </summary>
        public static object DeserializeXML(Type type, string xmlData)
        {
            CultureInfo originalCultureInfo = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                TextReader reader = new StringReader(xmlData);
                XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                XmlSerializer deserializer = new XmlSerializer(type);
                return deserializer.Deserialize(XmlReader.Create(reader, readerSettings));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = originalCultureInfo;
            }
        }

        /// <summary>
        /// 將自定義的Object 以Xml 字串輸出, 
        /// Note: 請注意如果類別要以這個方法進行XML Serialization, 不能有abstract 或 寫到尚未完成的 property
        /// 以免XmlSerializer 無法解析 會發生 System.InvalidOperationException 的錯誤
        /// </summary> 
        /// <typeparam name="T">Object Type</typeparam>
        /// <param name="xmlObject">Object to serialization</param> 
        /// <param name="ignoredFields">指定略過不輸出XML 的欄位</param>
        /// <param name="classType">all fileds name in this'classType'  will not be serialied</param>

        /// <returns></returns>
        public static string SeralizeObjectToXML<T>(T xmlObject,Type classType,string[] ignoredFields)
        {
            CultureInfo originalCultureInfo = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                XmlAttributeOverrides lcAttrOverrides = new XmlAttributeOverrides();
               
               // Overrides apply only when both classType and ignoredFields are given. Null or
               // empty names are skipped, and every other name is marked XmlIgnore on classType.
               if (null != ignoredFields && null != classType)
                {
                    foreach (var field in ignoredFields)
                    {
                        if (string.IsNullOrEmpty(field)){
                            continue;
                        }else{
                            XmlAttributes attrs = new XmlAttributes();
                            attrs.XmlIgnore = true;
                            lcAttrOverrides.Add(classType, field, attrs);
                        }
                    }
                }
                
                StringBuilder xmlString=new StringBuilder();
                // The serializer is built from the runtime type of xmlObject rather than T, so the
                // object overload still writes the concrete type. xmlObject must therefore not be
                // null.
                XmlSerializer serializer=new XmlSerializer(xmlObject.GetType(),lcAttrOverrides);
                XmlWriterSettings ws=new XmlWriterSettings();
                XmlWriter xw=XmlWriter.Create(xmlString,ws);
                 serializer.Serialize(xw, xmlObject);
                 return xmlString.ToString();
            }finally
            {
                Thread.CurrentThread.CurrentCulture = originalCultureInfo;
            }

        }

        public static string SeralizeObjectToXML<T>(T xmlObject)
        {
            return SeralizeObjectToXML(xmlObject,null,null);
        }

        /// <summary>
        /// 將自定義的Object 以Xml 字串輸出, 
        /// Note: 請注意如果類別要以這個方法進行XML Serialization, 不能有abstract 或 寫到尚未完成的 property
        /// 以免XmlSerializer 無法解析 會發生 System.InvalidOperationException 的錯誤
        /// </summary> 
        /// <param name="xmlObject">Object to serialization</param> 
        /// <returns></returns>
        public static string SeralizeObjectToXML(object xmlObject)
        {
            // The explicit <object> picks the generic overload rather than calling this method
            // again.
            return SeralizeObjectToXML<object>(xmlObject, null, null);
        }



        

        /// <summary>
        ///  Clone Object by XmlSerializer ignore attribute
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="objClone"></param>
        /// <param name="classType">all fileds name in this'classType'  will not be serialied</param>
        /// <param name="ignoredFields">serialize ignored firlds</param>
        /// <returns></returns>
        public static T CloneByXmlSerialization<T>(T objClone, Type classType, string[] ignoredFields) where T:new()
        {
            // The clone only carries what survives XML serialization. Ignored fields keep whatever
            // the parameterless constructor sets.
            string xml=SeralizeObjectToXML(objClone,classType,ignoredFields);
            // Reading back with the runtime type lets a derived instance come back as itself.
            // objClone must not be null here.
            return (T)DeserializeXML(objClone.GetType(), xml);
        }
        public static T CloneByXmlSerialization<T>(T objClone) where T : new()
        {
            return CloneByXmlSerialization(objClone,null,null);
        }

        public static T CloneBySerialization<T>(T source)
        {
            // The check uses T, not the runtime type, and runs before the null test, so T must be
            // serializable even for a null source.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            // Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            using (stream)
            {
                formatter.Serialize(stream, source);
                // The stream is left at its end after writing, so it is rewound before reading the
                // copy back.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Deep copy by Reflection
        /// 透過遞迴方式來訪問每一層的obj 的Field(只訪問Field 本身不搜尋attribute 跟property
        /// 優點是不用實作Iclonable interface, 
        /// 如果Event 也不想要copy:應該要增加檢查是否是Event
        /// </summary>
        /// <typeparam name="T">輸入類別</typeparam>
        /// <param name="obj">輸入物件</param>
        /// <returns></returns>
        public static T DeepCopyByReflection<T>(T obj)
        {
            if (obj == null)
                throw new ArgumentNullException("Object cannot be null");

            return (T)Process(obj, new ConditionalWeakTable<object, object>());
        }

        /// <summary>
        /// Recursive worker for DeepCopyByReflection. It returns a new instance for arrays and
        /// classes, and the same value for value types and strings. copies maps each object already
        /// copied to its copy, so shared and circular references are copied once.
        /// </summary>
        private static object Process(object obj, ConditionalWeakTable<object, object> copies)
        {
            if (obj == null)
                return null;
            Type type = obj.GetType();

            // Strings are immutable and value types are boxed copies, so returning them unchanged
            // still gives an independent value.
            if (type.IsValueType || type == typeof(string))
            {
                return obj;
            }
            object copied;
            if (copies.TryGetValue(obj, out copied))
                return copied;
            if (type.IsArray)
            {
                var array = (obj as Array);
                // A copy of the same shape; each element is then copied by its indices, taken
                // from the row-major position i, so arrays of any rank are covered.
                Array lcCopiedArray = (Array)array.Clone();
                copies.Add(obj, lcCopiedArray);
                int[] index = new int[array.Rank];
                for (int i = 0; i < array.Length; i++)
                {
                    for (int d = array.Rank - 1, rest = i; d >= 0; d--)
                    {
                        index[d] = array.GetLowerBound(d) + rest % array.GetLength(d);
                        rest /= array.GetLength(d);
                    }
                    lcCopiedArray.SetValue(Process(array.GetValue(index), copies), index);
                }

                return Convert.ChangeType(lcCopiedArray, obj.GetType());
            }
            if (type.IsClass)
            {
                // The runtime type needs a parameterless constructor for Activator.CreateInstance.
                object toret = Activator.CreateInstance(obj.GetType());
                copies.Add(obj, toret);
                // Each class of the hierarchy is read in turn, since private fields of a base class
                // are only returned by that class.
                for (Type declaring = type; declaring != null; declaring = declaring.BaseType)
                foreach (FieldInfo field in declaring.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    object fileValue = field.GetValue(obj);
                    // A field whose name matches an event of the type is copied by reference, so
                    // the clone shares the original's subscribers. Every other field is copied
                    // recursively.
                    if ((obj.GetType().GetEvent(field.Name) != null))
                    {
                        field.SetValue(toret,fileValue);
                    }
                    else
                        field.SetValue(toret, Process(fileValue, copies));
                    
                }
                return toret;
            }
            // Any runtime type not matched above ends here.
            throw new ArgumentException("Unknown type");
 
        }

        private static bool IsEvent(object o, FileInfo fi)
        {
            return (o.GetType().GetEvent(fi.Name) != null);
        }
    }

}
