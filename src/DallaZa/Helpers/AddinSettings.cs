/*
 * Keeps the add-in's per-user settings as values under one fixed key in the current user's
 * registry hive, each exposed as a static property. Reads go through getRegistryValue, which falls
 * back to a supplied default when the key or value is absent. Writes go through setRegistryValue,
 * which creates the key on first write and picks the registry kind from the value's runtime type.
 * Image and icon settings hold only a name or path, which is resolved against embedded resources
 * and then the file system before a built-in default is used. The edition is derived from the
 * stored service address, and the blocked-extension list is built once and cached.
 */
namespace DallaZa
{
    using DallaZa.WebService;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    public static class AddinSettings
    {
        private static string registryKeyPath = @"Software\Evtenix\OutlookAddin";
        /// <summary>
        /// Cache for BlockingAttachments; null until that property is first read, then holds the
        /// same list instance for the life of the process.
        /// </summary>
        private static List<string> blockingAttachments = null;

        public static AddinEditions AddinEdition
        {
            get
            {
                // Exact, case-sensitive string comparison, so an address that differs only by a
                // trailing slash or letter case falls through to Default.
                if (AddinSettings.ServiceUrl == "https://edition-api.service.example")
                {
                    return AddinEditions.Garnotix;
                }

                if (AddinSettings.ServiceUrl == "https://staging-api.service.example")
                {
                    return AddinEditions.Stg;
                }

                return AddinEditions.Default;
            }
        }

        /// <summary>
        /// Opens the key for writing, creating it if needed, and maps int to DWORD, string to
        /// String and string[] to MultiString. A value of any other type, including null, writes
        /// nothing, although the key is still created. The finally block closes the key on every
        /// path, including the early returns.
        /// </summary>
        private static void setRegistryValue(string valueName, object value)
        {
            RegistryKey regKey = null;
            try
            {
                regKey = Registry.CurrentUser.OpenSubKey(registryKeyPath, true);
                if (regKey == null)
                    regKey = Registry.CurrentUser.CreateSubKey(registryKeyPath);

                if (value is int)
                {
                    regKey.SetValue(valueName, value, RegistryValueKind.DWord);
                    return;
                }

                if (value is string)
                {
                    regKey.SetValue(valueName, value, RegistryValueKind.String);
                    return;
                }

                if (value is string[])
                {
                    regKey.SetValue(valueName, value, RegistryValueKind.MultiString);
                }
            }
            finally
            {
                if (regKey != null)
                    regKey.Close();
                regKey = null;
            }
        }

        /// <summary>
        /// Returns defaultValue both when the key does not exist and when the named value is
        /// missing. The caller must cast the result to the type it expects.
        /// </summary>
        private static object getRegistryValue(string valueName, object defaultValue)
        {
            RegistryKey regKey = null;
            try
            {
                regKey = Registry.CurrentUser.OpenSubKey(registryKeyPath, true);
                if (regKey == null)
                    return defaultValue;
                object value = regKey.GetValue(valueName, defaultValue);
                if (value == null)
                    return defaultValue;

                return value;
            }
            finally
            {
                if (regKey != null)
                    regKey.Close();
                regKey = null;
            }
        }

        public static string LastLogin
        {
            get
            {
                return getRegistryValue("LastLogin", string.Empty).ToString();
            }
            set
            {
                setRegistryValue("LastLogin", value);
            }
        }

        /// <summary>
        /// Stored as a JSON string; null is written as an empty string, which the getter turns back
        /// into null.
        /// </summary>
        public static AuthentificationResult LastAuthResult
        {
            get
            {
                try
                {
                    object obj = getRegistryValue("LastAuthResult", null);
                    if (obj == null)
                        return null;
                    if (string.IsNullOrEmpty(obj.ToString()))
                        return null;
                    return JsonConvert.DeserializeObject<AuthentificationResult>(obj.ToString());
                }
                catch (Exception x)
                {
                    AddinManager.Log.AddException("AddinSettings.LastAuthResult", x);
                    return null;
                }
            }
            set
            {
                if (value == null)
                    setRegistryValue("LastAuthResult", string.Empty);
                else
                    setRegistryValue("LastAuthResult", JsonConvert.SerializeObject(value));
            }
        }

        public static string EvtenixFolderEntryID
        {
            get
            {
                // Returns null when nothing is stored. Setting null writes nothing, so it cannot
                // clear an earlier value.
                object obj = getRegistryValue("EvtenixFolderEntryID", null);
                if (obj != null)
                    return obj.ToString();
                return null;
            }
            set
            {
                setRegistryValue("EvtenixFolderEntryID", value);
            }
        }

        public static string Language
        {
            get
            {
                return getRegistryValue("Language", "fr").ToString();
            }
            set
            {
                setRegistryValue("Language", value);
            }
        }

        public static string ServiceUrl
        {
            get
            {
                return getRegistryValue("ServiceUrl", urls.BaseUrl).ToString();
            }
            set
            {
                setRegistryValue("ServiceUrl", value);
            }
        }

        public static bool FullService
        {
            get
            {
                // Expects a DWORD; a value of another kind stored under this name makes the cast
                // throw. Absent means true, and any number other than 1 means false.
                if ((int)getRegistryValue("FullService", 1) == 1)
                    return true;
                return false;
            }
            set
            {
                setRegistryValue("FullService", value ? 1 : 0);
            }
        }

        public static bool FilingEnabled
        {
            get
            {
                // Same rule as FullService: defaults to enabled, and only a stored 1 reads as
                // true.
                if ((int)getRegistryValue("FilingEnabled", 1) == 1)
                    return true;
                return false;
            }
            set
            {
                setRegistryValue("FilingEnabled", value ? 1 : 0);
            }
        }

        public static bool SwitchToNameOfParties
        {
            get
            {
                // Unlike the two flags above, this one defaults to 0, so it is off until
                // explicitly set.
                if ((int)getRegistryValue("SwitchToNameOfParties", 0) == 1)
                    return true;
                return false;
            }
            set
            {
                setRegistryValue("SwitchToNameOfParties", value ? 1 : 0);
            }
        }

        public static string BodyType
        {
            get
            {
                return getRegistryValue("BodyType", "html").ToString();
            }
            set
            {
                setRegistryValue("BodyType", value);
            }
        }

        /// <summary>
        /// Looks up a public property of AddinImages whose name matches exactly and reads it
        /// statically. If the property holds something other than an Image, the cast throws, is
        /// swallowed, and null is returned.
        /// </summary>
        private static Image getImageFromResources(string name)
        {
            try
            {
                PropertyInfo property = typeof(AddinImages).GetProperties().SingleOrDefault(p => p.Name == name);
                if (property == null)
                    return null;
                return (Image)property.GetValue(null, new object[] { });
            }
            catch (Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// Resolution order: the registry value is tried as a resource property name, then as a
        /// file path, then as the same file name in the folder holding this assembly, and finally
        /// defaultImage is used. Any exception along the way also yields defaultImage.
        /// </summary>
        private static Image getImage(string key, Image defaultImage)
        {
            Image image = null;

            try
            {
                string val = getRegistryValue(key, string.Empty).ToString();
                if (string.IsNullOrEmpty(val))
                    return defaultImage;

                image = getImageFromResources(val);
                if (image != null)
                    return image;

                if (File.Exists(val))
                {
                    image = Image.FromFile(val);
                }
                else
                {
                    // Example: a stored value of C:\old\share.png that no longer exists makes the
                    // code look for share.png next to the executing assembly. CodeBase is a URI,
                    // so it is converted to a local path first.
                    string fileName = Path.GetFileName(val);
                    val = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), fileName);
                    if (File.Exists(val))
                    {
                        image = Image.FromFile(val);
                    }
                }

            }
            catch (Exception)
            {

            }

            if (image == null)
                return defaultImage;

            return image;

        }

        /// <summary>
        /// Icon counterpart of getImageFromResources; a matching property that holds an Image
        /// rather than an Icon fails the cast and returns null.
        /// </summary>
        private static Icon getIconFromResources(string name)
        {
            try
            {
                PropertyInfo property = typeof(AddinImages).GetProperties().SingleOrDefault(p => p.Name == name);
                if (property == null)
                    return null;
                return (Icon)property.GetValue(null, new object[] { });
            }
            catch (Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// Same lookup order and fallback rules as getImage, but loads files through the Icon
        /// constructor.
        /// </summary>
        private static Icon getIcon(string key, Icon defaultIcon)
        {
            Icon icon = null;

            try
            {
                string val = getRegistryValue(key, string.Empty).ToString();
                if (string.IsNullOrEmpty(val))
                    return defaultIcon;

                icon = getIconFromResources(val);
                if (icon != null)
                    return icon;

                if (File.Exists(val))
                {
                    icon = new Icon(val);
                }
                else
                {
                    string fileName = Path.GetFileName(val);
                    val = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), fileName);
                    if (File.Exists(val))
                    {
                        icon = new Icon(val);
                    }
                }

            }
            catch (Exception)
            {

            }

            if (icon == null)
                return defaultIcon;

            return icon;

        }

        public static Icon LogoIcon
        {
            get
            {
                return getIcon("LogoIcon", AddinImages.Pronotif);
            }
        }

        public static Image Logo32
        {
            get
            {
                return getImage("Logo32", AddinImages.pronotif32X32);
            }
        }

        public static Image Share16
        {
            get
            {
                return getImage("Share16", AddinImages.share_16x16);
            }
        }

        public static Image Share32
        {
            get
            {
                return getImage("Share32", AddinImages.share_32x32);
            }
        }

        public static Image Share64
        {
            get
            {
                return getImage("Share64", AddinImages.share_64x64);
            }
        }

        public static Image Notification16
        {
            get
            {
                return getImage("Notification16", AddinImages.serve_16x16);
            }
        }

        public static Image Notification32
        {
            get
            {
                return getImage("Notification32", AddinImages.serve_32x32);
            }
        }

        public static Image Notification64
        {
            get
            {
                return getImage("Notification64", AddinImages.serve_64x64);
            }
        }

        public static Image File16
        {
            get
            {
                return getImage("File16", AddinImages.file_16x16);
            }
        }

        public static Image File32
        {
            get
            {
                return getImage("File32", AddinImages.file_32x32);
            }
        }

        public static Image File64
        {
            get
            {
                return getImage("File64", AddinImages.file_64x64);
            }
        }

        public static Image Consent16
        {
            get
            {
                return getImage("Consent16", AddinImages.consent_16x16);
            }
        }

        public static Image Consent32
        {
            get
            {
                return getImage("Consent32", AddinImages.consent_32x32);
            }
        }

        public static Image Consent64
        {
            get
            {
                return getImage("Consent64", AddinImages.consent_64x64);
            }
        }

        /// <summary>
        /// Built lazily on first access; callers share this cached instance, so any change they
        /// make to it is seen by later readers.
        /// </summary>
        public static List<string> BlockingAttachments
        {
            get
            {
                if (blockingAttachments == null)
                {
                    // Splitting on semicolons with empty entries dropped makes each piece one
                    // entry, kept exactly as written apart from lowercasing.
                    string[] arr = ("bat;chm;cmd;com;cpl;crt;exe;hlp;hta;inf;ins;isp;jse;lnk;mdb;ms[cipt];ms;cipt;" +
                "pcd;pif;reg;scr;sct;shs;vb[se];vb;se;ws[fhc];ws;fhc").Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

                    blockingAttachments = new List<string>();
                    foreach (var item in arr)
                        blockingAttachments.Add(item.ToLower());

                }

                return blockingAttachments;
            }
        }
    }
}
