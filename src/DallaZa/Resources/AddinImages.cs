/*
 * Exposes the add-in's embedded images and icons as typed static properties. A ResourceManager for
 * the DallaZa.AddinImages resources of this assembly is created on first use and then kept. Each
 * property looks up its key through that manager using Culture and casts the result to Icon or
 * Bitmap. While Culture is null, lookups follow the calling thread's UI culture, which
 * AddinManager.ApplyLanguage sets.
 */
namespace DallaZa {
    /// <summary>
    /// Marks the class as produced by the strongly typed resource builder. The property list
    /// mirrors the resource file, so a new image is added there and not written by hand here.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AddinImages {
        
        /// <summary>
        /// Cached manager; null until ResourceManager is first read, then reused for every lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null by default, in which case lookups use the current thread's CurrentUICulture and
        /// fall back to the neutral resources.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Internal constructor: code outside the assembly cannot create instances, and every
        /// member is static anyway.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AddinImages() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // ReferenceEquals skips any overloaded equality; once created, the manager is
                // never replaced.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DallaZa.AddinImages", typeof(AddinImages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Returns null if the key is missing and throws InvalidCastException if the stored object
        /// is not an Icon. IgnoreCase is left false, so keys must match exactly as written.
        /// </summary>
        public static System.Drawing.Icon garnotix_16 {
            get {
                object obj = ResourceManager.GetObject("garnotix_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        /// Same lookup with a Bitmap cast; nothing is cached per property, so each read asks the
        /// manager again.
        /// </summary>
        public static System.Drawing.Bitmap garnotix_32x32 {
            get {
                object obj = ResourceManager.GetObject("garnotix_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// The notification, garnotix_share, consent, file, serve and share families each have
        /// three keys ending in 16x16, 32x32 and 64x64, one property per key.
        /// </summary>
        public static System.Drawing.Bitmap garnotix_notification_16x16 {
            get {
                object obj = ResourceManager.GetObject("garnotix_notification_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap garnotix_notification_32x32 {
            get {
                object obj = ResourceManager.GetObject("garnotix_notification_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap garnotix_notification_64x64 {
            get {
                object obj = ResourceManager.GetObject("garnotix_notification_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap garnotix_share_16x16 {
            get {
                object obj = ResourceManager.GetObject("garnotix_share_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap garnotix_share_32x32 {
            get {
                object obj = ResourceManager.GetObject("garnotix_share_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap garnotix_share_64x64 {
            get {
                object obj = ResourceManager.GetObject("garnotix_share_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// A missing consent key yields null rather than an error, so callers must handle a null
        /// Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap consent_16x16 {
            get {
                object obj = ResourceManager.GetObject("consent_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap consent_32x32 {
            get {
                object obj = ResourceManager.GetObject("consent_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap consent_64x64 {
            get {
                object obj = ResourceManager.GetObject("consent_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap file_16x16 {
            get {
                object obj = ResourceManager.GetObject("file_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap file_32x32 {
            get {
                object obj = ResourceManager.GetObject("file_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap file_64x64 {
            get {
                object obj = ResourceManager.GetObject("file_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// evtenix, lexopold and Pronotif are Icons rather than Bitmaps, and evtenix_32x32 below is
        /// a separate Bitmap resource under its own key.
        /// </summary>
        public static System.Drawing.Icon evtenix {
            get {
                object obj = ResourceManager.GetObject("evtenix", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Bitmap evtenix_32x32 {
            get {
                object obj = ResourceManager.GetObject("evtenix_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Icon lexopold {
            get {
                object obj = ResourceManager.GetObject("lexopold", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon Pronotif {
            get {
                object obj = ResourceManager.GetObject("Pronotif", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        /// An Icon, while pronotif32X32 below is a Bitmap under a different key; this key must keep
        /// its capital X and trailing 1 exactly.
        /// </summary>
        public static System.Drawing.Icon pronotif_32X321 {
            get {
                object obj = ResourceManager.GetObject("pronotif_32X321", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Bitmap pronotif32X32 {
            get {
                object obj = ResourceManager.GetObject("pronotif32X32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// The serve images follow the same three-size pattern as the other families.
        /// </summary>
        public static System.Drawing.Bitmap serve_16x16 {
            get {
                object obj = ResourceManager.GetObject("serve_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap serve_32x32 {
            get {
                object obj = ResourceManager.GetObject("serve_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap serve_64x64 {
            get {
                object obj = ResourceManager.GetObject("serve_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap share_16x16 {
            get {
                object obj = ResourceManager.GetObject("share_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap share_32x32 {
            get {
                object obj = ResourceManager.GetObject("share_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Last property; a new image needs a property of its own with its exact key and the
        /// matching Icon or Bitmap cast.
        /// </summary>
        public static System.Drawing.Bitmap share_64x64 {
            get {
                object obj = ResourceManager.GetObject("share_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
