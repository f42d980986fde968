/*
 * Exposes named string settings read from the resource set DallaZa.WebService.urls in this class's
 * assembly. A single ResourceManager is built on first use of any property and kept in a static
 * field, so every property shares it. Each property does one GetString lookup with its own key and
 * the shared Culture, so changing Culture changes what every later read returns. Nothing beyond
 * the manager is cached, and each read goes back to the resources.
 */
using DallaZa.Properties;
using System.Text;
using System.Windows;

namespace DallaZa.WebService
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class urls
    {
        /// <summary>
        /// Cached manager, null until ResourceManager is first read; after that it is reused for
        /// every lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Null unless Culture is set; a null culture makes GetString use the thread's current UI
        /// culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal urls()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Lazy creation with no lock: two threads arriving together may each build a
                // manager, and whichever assignment lands last is kept.
                if ((resourceMan == null))
                {
                    // The base name must match the resource's name in the assembly that contains
                    // this class, or GetString throws MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DallaZa.WebService.urls", typeof(urls).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Setting this affects all later property reads on every thread, because it is stored in a
        /// static field.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// GetString returns null when the key is absent from the resource set, so a missing key
        /// alone raises no exception.
        /// </summary>
        internal static string AzureClientID
        {
            get
            {
                return ResourceManager.GetString("AzureClientID", resourceCulture);
            }
        }

        internal static string BaseUrl
        {
            get
            {
                return ResourceManager.GetString("BaseUrl", resourceCulture);
            }
        }

        internal static string BaseUrlHttp
        {
            get
            {
                return ResourceManager.GetString("BaseUrlHttp", resourceCulture);
            }
        }

        internal static string Collaborators
        {
            get
            {
                return ResourceManager.GetString("Collaborators", resourceCulture);
            }
        }

        internal static string ConsentRequests
        {
            get
            {
                return ResourceManager.GetString("ConsentRequests", resourceCulture);
            }
        }

        internal static string Courthouses
        {
            get
            {
                return ResourceManager.GetString("Courthouses", resourceCulture);
            }
        }

        internal static string Documents
        {
            get
            {
                return ResourceManager.GetString("Documents", resourceCulture);
            }
        }

        internal static string DocumentUploads
        {
            get
            {
                return ResourceManager.GetString("DocumentUploads", resourceCulture);
            }
        }

        internal static string FilingMethods
        {
            get
            {
                return ResourceManager.GetString("FilingMethods", resourceCulture);
            }
        }

        internal static string Filings
        {
            get
            {
                return ResourceManager.GetString("Filings", resourceCulture);
            }
        }

        internal static string RecipientLists
        {
            get
            {
                return ResourceManager.GetString("RecipientLists", resourceCulture);
            }
        }

        internal static string Servings
        {
            get
            {
                return ResourceManager.GetString("Servings", resourceCulture);
            }
        }

        internal static string Session
        {
            get
            {
                return ResourceManager.GetString("Session", resourceCulture);
            }
        }

        internal static string Sharings
        {
            get
            {
                return ResourceManager.GetString("Sharings", resourceCulture);
            }
        }

        /// <summary>
        /// Read like any other entry; the text is returned as stored, and no formatting is applied
        /// here.
        /// </summary>
        internal static string SignedUriFormat
        {
            get
            {
                return ResourceManager.GetString("SignedUriFormat", resourceCulture);
            }
        }

        internal static string UpdatesUrl
        {
            get
            {
                return ResourceManager.GetString("UpdatesUrl", resourceCulture);
            }
        }
    }
}
