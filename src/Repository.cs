/*
 * Persists objects in two places and reads them back. One is the phone application service's
 * transient State dictionary, keyed by a hash of the type name; the other is one XML file per type
 * under a data folder in isolated storage. SaveObject writes to both, and GetResult reads State
 * first and falls back to the file. Both read paths accept only Modal.Result instances and convert
 * them to T with as, so a mismatch gives null rather than an exception.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Shell;

namespace DorvaZo
{
    public class Repository
    {
        private const string ResultKey = "RESULTKEY";
        public static void SaveObject<T>(T result) where T:class
        {
            SaveToPhoneApplicationService<T>(result);
            SaveToIsolatedStorage<T>(result);
        }

        /// <summary>
        /// The key comes from the runtime type of result, while GetResult builds it from typeof(T).
        /// The two match only when these are the same type.
        /// </summary>
        private static void SaveToPhoneApplicationService<T>(T result) where T : class
        {
            if (PhoneApplicationService.Current != null)
            {
                PhoneApplicationService.Current.State[GetKey(result.GetType())] = result;
            }
        }
        public static void SaveToPhoneApplicationService<T>(T result, string key) where T : class
        {
            if (PhoneApplicationService.Current != null)
            {
                PhoneApplicationService.Current.State[key] = result;
            }
        }
        /// <summary>
        /// Uses only the short type name, so types with the same name in different namespaces share
        /// one key.
        /// </summary>
        private static string GetKey(System.Type type)
        {
            return ResultKey + type.Name.GetHashCode();
        }

        public static T GetFromPhoneApplicationService<T>(string key) where T:class
        {
            // Returns the stored value only if it is a Modal.Result; any other value under the key
            // gives null.
            if (PhoneApplicationService.Current != null && PhoneApplicationService.Current.State.ContainsKey(key) &&
                PhoneApplicationService.Current.State[key] is Modal.Result)
            {

                return PhoneApplicationService.Current.State[key] as T;
            }
            else
                return null;
        }



        /// <summary>
        /// For DorvaZo.Modal.Detail this gives data\RESULTKEYDorvaZo.Modal.Detail.xml, relative to
        /// the application store.
        /// </summary>
        private static string GetKeyFileName(string type)
        {
            return "data\\"+ResultKey + type+".xml";
        }

        private static void SaveToIsolatedStorage<T>(T result) where T : class
        {
            IsolatedStorageFile userStore= IsolatedStorageFile.GetUserStoreForApplication();
            if (!userStore.DirectoryExists("data"))
            {
                userStore.CreateDirectory("data");
            }
            if (userStore.FileExists(GetKeyFileName(typeof(T).FullName)))
            {
                userStore.DeleteFile(GetKeyFileName(typeof(T).FullName));

            }
            using (IsolatedStorageFileStream isoFileStream = userStore.CreateFile(GetKeyFileName(typeof(T).FullName)))
            {
                // The serializer is built from the compile-time T, so the file holds T's XML
                // shape.
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(isoFileStream, result);
            }
        }

        /// <summary>
        /// Returns null when neither State nor the file has data. The file is always deserialized
        /// as Modal.Result, whatever T is, and then cast with as. T must therefore be Result or one
        /// of its base types to get a value back from disk.
        /// </summary>
        public static T GetResult<T>() where T:class
        {
            string key = GetKey(typeof(T));
            if (PhoneApplicationService.Current != null && PhoneApplicationService.Current.State.ContainsKey(key)
                && PhoneApplicationService.Current.State[key] is Modal.Result)
            {
                return PhoneApplicationService.Current.State[key] as T;
            }
            else
            {
                IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication();
                if (userStore.DirectoryExists("data")  && userStore.FileExists(GetKeyFileName(typeof(T).FullName)))
                {
                    using (IsolatedStorageFileStream isoFileStream = userStore.OpenFile(GetKeyFileName(typeof(T).FullName), System.IO.FileMode.Open))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(Modal.Result));
                        object obj = serializer.Deserialize(isoFileStream);
                        return obj as T;
                    }
                }
                else return null;
            }
        }

    }
}
