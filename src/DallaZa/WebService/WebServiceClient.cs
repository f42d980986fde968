/*
 * Sends the add-in's requests to its web service and turns the JSON answers into result objects.
 * Every call goes through createRequest, which runs Init on first use, attaches the session token
 * and writes any body; getResponse then sends it, and on status 200 the body is deserialized with
 * Json.NET, while failures are logged and return null. A 401, whether returned as a status or
 * thrown inside a WebException, leads to TryLogin and a full repeat of the same call once the
 * login dialog is confirmed. State shared by all callers: authResult (mirrored in
 * AddinSettings.LastAuthResult) and LastErrors (filled from 422 bodies by Share, Serve, Consent
 * and File). The ...Async methods run a query on a new STA thread and report through static
 * events; documents go either straight into the request body or to Azure Blob Storage through a
 * signed URI that is then registered with the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Blob;

namespace DallaZa.WebService
{
    /// <summary>
    /// Every member is static, so all callers in the process share one session, one set of event
    /// handlers and one LastErrors value; there is nothing to construct, and the state is shared
    /// across the worker threads started by the ...Async methods.
    /// </summary>
    internal class WebServiceClient
    {
        #region events
        /// <summary>
        /// Each completion event is raised with a null sender on the worker thread started by the
        /// matching ...Async method, not on the caller's thread, so handlers that touch Windows
        /// Forms controls must marshal back themselves. The event args carry the result object, or
        /// null when the call failed, was refused or threw; OnAuthComplete gets a non-null result
        /// only when it passed Valid().
        /// </summary>
        public static event EventHandler<CompleteEventArgs> OnAuthComplete;
        /// <summary>
        /// Raised by GetRecipientsListsAsync with the RecipientsLists result or null.
        /// </summary>
        public static event EventHandler<CompleteEventArgs> OnGetRecipientsListsComplete;
        /// <summary>
        /// Raised by UpdateRecipientsListAsync with the updated list or null.
        /// </summary>
        public static event EventHandler<CompleteEventArgs> OnUpdateRecipientsListComplete;
        /// <summary>
        /// Raised by GetCourthousesAsync; the two below follow the same pattern for filing methods
        /// and collaborators.
        /// </summary>
        public static event EventHandler<CompleteEventArgs> OnGetCourthousesComplete;
        public static event EventHandler<CompleteEventArgs> OnGetFilingMethodsComplete;
        public static event EventHandler<CompleteEventArgs> OnGetCollaboratorsComplete;
        #endregion

        #region private
        /// <summary>
        /// Set only by Init. createRequest checks it before building each request, so the first
        /// request made anywhere runs Init, which registers the certificate callback, fixes the TLS
        /// versions and loads a stored session.
        /// </summary>
        private static bool initialized = false;
       
        /// <summary>
        /// The current session, shared by every thread. Init and IsLoggedIn fill it from
        /// AddinSettings.LastAuthResult when it is empty, AuthenticateAsync replaces it after a
        /// valid login, and Logout and TryLogin clear it; createRequest sends its Token only while
        /// Valid() holds.
        /// </summary>
        private static AuthentificationResult authResult;
        #endregion

        #region public
        /// <summary>
        /// Validation errors from the last Share, Serve, Consent or File call. Each of those sets
        /// it to null first and fills it only when the service answers 422 with an error body, so a
        /// null value after a failed call means the failure was of another kind.
        /// </summary>
        internal static ErrorsResult LastErrors;

        #region functions
        /// <summary>
        /// Read from the settings on every request, so a changed service address takes effect with
        /// the next call. The urls constants are appended to it without any separator, so the two
        /// must agree on slashes.
        /// </summary>
        private static string getBaseUrl()
        {
            return AddinSettings.ServiceUrl;
        }

        /// <summary>
        /// These short overloads only supply defaults to the full overload: POST when no method is
        /// given, no body when no data is given, and application/json when no content type is
        /// given.
        /// </summary>
        private static HttpWebRequest createRequest(string url)
        {
            return createRequest("POST", url, null);
        }

        private static HttpWebRequest createRequest(string url, byte[] data)
        {
            return createRequest("POST", url, data);
        }

        private static HttpWebRequest createRequest(string url, byte[] data, string contentType)
        {
            return createRequest("POST", url, data, contentType);
        }

        private static HttpWebRequest createRequest(string method, string url)
        {
            return createRequest(method, url, null);
        }

        private static HttpWebRequest createRequest(string method, string url, byte[] data)
        {
            return createRequest(method, url, data, "application/json");
        }

        /// <summary>
        /// Builds a request that is ready to send and, when there is a body, has already written
        /// it, so the caller only has to call getResponse. Any failure while building or writing is
        /// logged and turned into a null return; getResponse then throws a NullReferenceException
        /// on it, which the calling query's general catch logs.
        /// </summary>
        private static HttpWebRequest createRequest(string method, string url, byte[] data, string contentType)
        {
            // Init runs before the request object exists, so the TLS and certificate settings on
            // ServicePointManager are already in place for this very connection.
            if(initialized == false)
            {
                Init();
            }

            try 
			{
                HttpWebRequest ret = (HttpWebRequest)HttpWebRequest.Create(url);
                ret.Method = method;
                // Starts at zero, so a bodyless GET or empty POST declares an empty body; it is
                // overwritten below when data is passed.
                ret.ContentLength = 0;
                ret.ContentType = contentType;

                // The token header is added only while the stored session is valid, and it must be
                // set before the request stream is opened below, because HttpWebRequest refuses
                // header changes once writing has begun. With no valid session the request goes
                // out without a token, and the server's 401 triggers the login retry in the
                // callers.
                if (authResult != null && authResult.Valid())
                {
                    ret.Headers.Add("X-Authorization-Token", authResult.Token);
                }

                if(data != null)
                {
                    // The declared length must match the bytes written: HttpWebRequest rejects
                    // writes beyond ContentLength and fails on close if fewer bytes arrived.
                    ret.ContentLength = data.Length;
                    Stream reqStream = null;
                    try
                    {
                        // Opening the request stream is the step that connects to the server, so
                        // an unreachable service surfaces here and ends in the outer catch.
                        reqStream = ret.GetRequestStream();
                    }
                    catch(Exception ex)
                    {
                        throw; // logged below as what it is: the service could not be reached
					}
                    try
                    {
                        reqStream.Write(data, 0, data.Length);
                        reqStream.Flush();
                    }
                    finally
                    {
                        // Closing in finally ends the body even when Write throws; the request is
                        // only completed and answered when getResponse is called.
                        reqStream.Close();
                    }
                }
                return ret;
            }
            catch(Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.createRequest ", ex);
            }

            // Reached only after an exception; null is how every caller learns that the request
            // could not be prepared.
            return null;
        }

        /// <summary>
        /// HttpWebRequest.GetResponse throws a WebException for error status codes, so a 401 or 422
        /// normally reaches the callers' WebException catch with status ProtocolError and the error
        /// response attached, rather than being returned here.
        /// </summary>
        static HttpWebResponse getResponse(HttpWebRequest request)
        {
            return (HttpWebResponse)request.GetResponse();
        }

        /// <summary>
        /// Used for error responses taken from WebException.Response, whose static type is
        /// WebResponse, so this overload is chosen there and the body is always decoded as UTF-8
        /// whatever charset the server declared. A declared length of zero returns an empty string
        /// without reading; an unknown length of -1 is still read to the end. Read failures are
        /// logged and give null.
        /// </summary>
        static string getResponseJson(WebResponse response)
        {
            try
            {   
                if(response.ContentLength == 0)
                {
                    return string.Empty;
                }

                // The reader and stream are closed only on the success path; an exception while
                // reading skips these lines and goes straight to the log.
                Stream respStream = response.GetResponseStream();
                StreamReader streamReader = new StreamReader(respStream, Encoding.UTF8);
                string ret = streamReader.ReadToEnd();
                streamReader.Close();
                respStream.Flush();
                respStream.Close();
                return ret;

            }
            catch(Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.getResponseJson", ex);
            }
            
            return null;
        }

        /// <summary>
        /// Chosen for successful HttpWebResponse objects. A declared length of zero yields an empty
        /// string, and a read failure yields null. A charset name that Encoding.GetEncoding does
        /// not know also throws inside the try, so it is logged and null is returned as well.
        /// </summary>
        static string getResponseJson(HttpWebResponse response)
        {
            try
            {
                if (response.ContentLength == 0)
                {
                    return string.Empty;
                }

                Stream respStream = response.GetResponseStream();
                // JSON without a charset is UTF-8 (the runtime would report Latin-1)
                StreamReader streamReader = new StreamReader(respStream, (response.ContentType ?? string.Empty).ToLowerInvariant().Contains("charset=") ? Encoding.GetEncoding(response.CharacterSet) : Encoding.UTF8);
                string ret = streamReader.ReadToEnd();
                streamReader.Close();
                respStream.Flush();
                respStream.Close();
                return ret;

            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.getResponseJson", ex);
            }

            return null;
        }

        /// <summary>
        /// Fetches the body of any absolute URL as a string. The request is a bodyless POST from
        /// createRequest, so it also carries the session token while that is valid. Only status 200
        /// returns the body; other success codes and all errors give null.
        /// </summary>
        public static string DownloadString(string url)
        {
            try
            {
                HttpWebRequest request = createRequest(url);
                // BypassCache makes each call reach the server instead of being answered from the
                // local HTTP cache.
                request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);
		        // Setting both methods makes the request advertise gzip and deflate in
		        // Accept-Encoding and has HttpWebRequest unpack the body before getResponseJson
		        // reads it.
		        request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			
                HttpWebResponse response = getResponse(request);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return getResponseJson(response);
                }
                // A non-200 response is closed so its connection returns to the pool, and the
                // method falls through to null.
                response.Close();
                response = null;
            }
            catch(Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                AddinManager.Log.AddException("WebServiceClient.DownloadString", ex);
            }
            return null;
        }

        /// <summary>
        /// Public, but also called lazily from createRequest. It changes process-wide
        /// ServicePointManager settings, which affect every HttpWebRequest in the process, not only
        /// the ones made by this class.
        /// </summary>
        public static void Init()
        {
            // Each call adds one more handler to the static callback; the handler accepts a server
            // certificate only when no SSL policy error was reported.
            ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None; };
            // Limits outgoing HTTPS connections for the whole process to TLS 1.1 and 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            // A session already in memory, such as one set by a completed AuthenticateAsync, is
            // kept; only an empty one is restored from the settings.
            if (authResult == null)
            {
                authResult = AddinSettings.LastAuthResult;
            }

            initialized = true;
        }

        /// <summary>
        /// Clears both the in-memory and the persisted session, so a later IsLoggedIn or Init has
        /// nothing to restore.
        /// </summary>
        public static void Logout()
        {
            authResult = null;
            AddinSettings.LastAuthResult = null;
        }

        /// <summary>
        /// Ends the current session in memory and in the settings before the dialog opens, so
        /// cancelling it leaves the user logged out. Returns true only when the dialog closes with
        /// OK; every query that calls this on a 401 repeats itself on true, and the repeat sends
        /// whatever session authResult holds by then.
        /// </summary>
        public static bool TryLogin()
        {
            authResult = null;
            AddinSettings.LastAuthResult = authResult;
            using LoginForm loginForm = new LoginForm();
            // ShowDialog blocks the calling thread until the form closes, and the using
            // declaration disposes the form on both return paths.
            if (loginForm.ShowDialog() == DialogResult.OK)
                return true;
                
            return false;
        }

        /// <summary>
        /// Restores a persisted session when memory has none, then reports whether that session
        /// passes Valid(). A stored but invalid session stays loaded in authResult; it only counts
        /// as logged out, and createRequest will not send its token.
        /// </summary>
        public static bool IsLoggedIn
        {
            get
            {
                if (authResult == null)
                {
                    authResult = AddinSettings.LastAuthResult;
                }
                if (authResult == null)
                    return false;

                if (!authResult.Valid())
                    return false;

                return true;
            }
        }

        /// <summary>
        /// This flag and the three below read straight from the in-memory session and report false
        /// when there is none. Unlike IsLoggedIn they neither restore from AddinSettings nor check
        /// Valid(), so until something has triggered Init or IsLoggedIn they are false even when a
        /// session is stored.
        /// </summary>
        public static bool UseClientNumber
        {
            get
            {
                if (authResult == null)
                    return false;

                return authResult.UseClientNumber;
            }
        }

        public static bool UseLawyerNumber
        {
            get
            {
                if (authResult == null)
                    return false;

                return authResult.UseLawyerNumber;
            }
        }

        public static bool EnableReplyTo
        {
            get
            {
                if (authResult == null)
                    return false;

                return authResult.EnableReplyTo;
            }
        }

        public static bool ShowInternalFileNumberInReport
        {
            get
            {
                if (authResult == null)
                    return false;

                return authResult.ShowInternalFileNumberInReport;
            }
        }

        /// <summary>
        /// Uses only the first entry of LastErrors, joining its title and detail with
        /// Environment.NewLine; for title "Invalid" and detail "No recipients" the result is those
        /// two texts on separate lines. Returns null when LastErrors is null, has no errors array,
        /// or the array is empty.
        /// </summary>
        public static string GetLastError()
        {
            if (LastErrors == null)
                return null;

            if (LastErrors.errors == null)
                return null;

            if (LastErrors.errors.Count() == 0)
                return null;

            return string.Format("{0}{1}{2}",
                LastErrors.errors[0].title,
                Environment.NewLine,
                LastErrors.errors[0].detail);
        }

        #endregion ...functions
        #endregion ...public

        #region queries

        /// <summary>
        /// Posts the credentials, serialized by AuthentificationParams, to the session endpoint and
        /// returns the deserialized result on 200. It neither checks Valid() nor stores the result;
        /// AuthenticateAsync does both. Any other status or any exception gives null after logging,
        /// and, unlike the queries below, a 401 here never opens the login dialog.
        /// </summary>
        public static AuthentificationResult Authenticate(string email, string pass)
        {
            try
            {
                AuthentificationParams authParams = new AuthentificationParams(email, pass);
                // createRequest still attaches an existing valid token, so a request made while a
                // session is active carries both that token and the new credentials.
                HttpWebResponse response = getResponse(createRequest(getBaseUrl() + urls.Session, authParams.ToRequestData()));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<AuthentificationResult>(getResponseJson(response));
                }

                response.Close();
                response = null;
            }
            catch(Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                AddinManager.Log.AddException("WebServiceClient.Authenticate", ex);
            }

            return null;
        }

        /// <summary>
        /// Runs Authenticate on a new thread and reports through OnAuthComplete. Only a non-null
        /// result that passes Valid() becomes the shared session and is persisted, and both happen
        /// before the event fires, so handlers already see IsLoggedIn as true. An invalid or
        /// missing result, or an exception, raises the event with null and leaves the previous
        /// session as it was.
        /// </summary>
        public static void AuthenticateAsync(string email, string pass)
        {
            // The CultureInfo in the initializer is created here on the caller's thread, so an
            // unrecognised AddinSettings.Language name throws from this method before any thread
            // starts.
            System.Threading.Thread t = new System.Threading.Thread(delegate ()
            {
                try
                {
                    AuthentificationResult res = Authenticate(email, pass);
                    if (res != null && res.Valid())
                    {
                        authResult = res;
                        AddinSettings.LastAuthResult = authResult;
                        if (OnAuthComplete != null)
                            OnAuthComplete(null, new CompleteEventArgs(res));
                    }
                    else
                    {
                        if (OnAuthComplete != null)
                            OnAuthComplete(null, new CompleteEventArgs(null));
                    }
                }
                catch (Exception ex)
                {
                    AddinManager.Log.AddException("WebServiceClient.AuthenticateAsync thread", ex);
                    if (OnAuthComplete != null)
                        OnAuthComplete(null, new CompleteEventArgs(null));
                }
            })
            { CurrentUICulture = new System.Globalization.CultureInfo(AddinSettings.Language) };
            // Every ...Async method starts its worker this way: single-threaded apartment, the
            // add-in's UI culture, and a started thread that is not kept or joined, so the only
            // completion signal is the event.
            t.SetApartmentState(System.Threading.ApartmentState.STA);
            t.Start();
        }

        //ADDRESS BOOK

        public static RecipientsLists GetRecipientsLists()
        {
            // The status handling here is shared by the queries below: only 200 counts as success
            // and is deserialized; a 401, seen as a status or as a ProtocolError WebException,
            // calls TryLogin and repeats the whole call on success or returns null on cancel;
            // anything else is logged and gives null. The repeat is recursive, so each further 401
            // opens the dialog again for as long as the user keeps confirming it.
            RecipientsLists ret = null;
            try
            {
                HttpWebResponse response = getResponse(createRequest("GET", getBaseUrl() + urls.RecipientLists));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<RecipientsLists>(getResponseJson(response));
                }
                else if(response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    response.Close();
                    response = null;

                    // The response is closed before the dialog opens so its connection is not held
                    // while the user types.
                    if(TryLogin())
                    {
                        return GetRecipientsLists();
                    }
                    else
                    {
                        return null;
                    }
                }

                response.Close();
                response = null;
            }
            catch (WebException wex)
            {
                wex.Response?.Close(); // the error response, read by nobody, gives its connection back
                // The 401 is recognized from the exception's text, not from the response's status
                // code, so any ProtocolError whose text contains 401 is treated as an expired
                // session.
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("401"))
                {
                    if (TryLogin())
                    {
                        return GetRecipientsLists();
                    }
                    else
                    {
                        return null;
                    }
                }

                AddinManager.Log.AddException("WebServiceClient.GetRecipientsLists web", wex);
            }
            catch(Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.GetRecipientsLists", ex);
            }

            return ret;
        }

        /// <summary>
        /// Runs GetRecipientsLists on a new thread and raises OnGetRecipientsListsComplete with the
        /// lists or null. A 401 inside the call opens the login dialog on this worker thread, and
        /// the STA apartment and UI culture set below apply to that dialog.
        /// </summary>
        public static void GetRecipientsListsAsync()
        {
            System.Threading.Thread t = new System.Threading.Thread(delegate ()
            {
                try
                {
                    RecipientsLists res = GetRecipientsLists();
                    if (res != null)
                    {
                        if (OnGetRecipientsListsComplete != null)
                            OnGetRecipientsListsComplete(null, new CompleteEventArgs(res));
                    }
                    else
                    {
                        if (OnGetRecipientsListsComplete != null)
                            OnGetRecipientsListsComplete(null, new CompleteEventArgs(null));
                    }
                }
                catch (Exception ex)
                {
                    AddinManager.Log.AddException("WebServiceClient.GetRecipientsListsAsync thread", ex);
                    if (OnGetRecipientsListsComplete != null)
                        OnGetRecipientsListsComplete(null, new CompleteEventArgs(null));
                }
            })
            { CurrentUICulture = new System.Globalization.CultureInfo(AddinSettings.Language) };
            t.SetApartmentState(System.Threading.ApartmentState.STA);
            t.Start();
        }

        /// <summary>
        /// Copies each wrapper's Address and Name, in list order, into the request parameters and
        /// posts them as a new list. An empty list posts a named list with no recipients; a null
        /// list throws here before any request, since this overload has no catch.
        /// </summary>
        public static RecipientsListResult SetRecipientsList(string listName, List<RecipientWrapper> recipients)
        {
            AddRecipientListParams listParams = new AddRecipientListParams();
            listParams.recipient_list.name = listName;
            foreach (RecipientWrapper recw in recipients)
            {
                listParams.recipient_list.recipients.Add(new RecipientParams(recw.Address, recw.Name));
            }
            return SetRecipientsList(listParams);
        }

        /// <summary>
        /// Creates a list with a POST to the recipient-lists endpoint; after a successful login on
        /// 401 the same parameters are sent again unchanged.
        /// </summary>
        public static RecipientsListResult SetRecipientsList(AddRecipientListParams listParams)
        {
            RecipientsListResult ret = null;
            try
            {
                HttpWebResponse response = getResponse(createRequest(getBaseUrl() + urls.RecipientLists, listParams.ToRequestData()));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<RecipientsListResult>(getResponseJson(response));
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    response.Close();
                    response = null;

                    if (TryLogin())
                    {
                        return SetRecipientsList(listParams);
                    }
                    else
                    {
                        return null;
                    }
                }

                response.Close();
                response = null;
            }
            catch (WebException wex)
            {
                wex.Response?.Close(); // the error response, read by nobody, gives its connection back
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("401"))
                {
                    if (TryLogin())
                    {
                        return SetRecipientsList(listParams);
                    }
                    else
                    {
                        return null;
                    }
                }

                AddinManager.Log.AddException("WebServiceClient.SetRecipientsList web", wex);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.SetRecipientsList", ex);
            }

            return ret;
        }

        /// <summary>
        /// Replaces the list with the given id using PUT, with the same status handling as
        /// SetRecipientsList; the id and parameters are reused on the login retry.
        /// </summary>
        public static RecipientsListResult UpdateRecipientsList(string id, AddRecipientListParams listParams)
         {
            RecipientsListResult ret = null;
            try
            {
                // For id "42" the URL becomes the base, then urls.RecipientLists, then "/42"; a
                // null id formats as an empty string and leaves only the trailing slash.
                string idstr = string.Format("/{0}", id);
                HttpWebResponse response = getResponse(createRequest("PUT", getBaseUrl() + urls.RecipientLists + idstr, listParams.ToRequestData()));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<RecipientsListResult>(getResponseJson(response));
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    response.Close();
                    response = null;

                    if (TryLogin())
                    {
                        return UpdateRecipientsList(id, listParams);
                    }
                    else
                    {
                        return null;
                    }
                }

                response.Close();
                response = null;
            }
            catch (WebException wex)
            {
                wex.Response?.Close(); // the error response, read by nobody, gives its connection back
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("401"))
                {
                    if (TryLogin())
                    {
                        return UpdateRecipientsList(id, listParams);
                    }
                    else
                    {
                        return null;
                    }
                }

                AddinManager.Log.AddException("WebServiceClient.UpdateRecipientsList web ex", wex);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.UpdateRecipientsList", ex);
            }

            return ret;
        }

        /// <summary>
        /// Background form of UpdateRecipientsList; OnUpdateRecipientsListComplete receives the
        /// updated list or null.
        /// </summary>
        public static void UpdateRecipientsListAsync(string id, AddRecipientListParams listParams)
        {
            System.Threading.Thread t = new System.Threading.Thread(delegate ()
            {
                try
                {
                    RecipientsListResult res = UpdateRecipientsList(id, listParams);
                    if (res != null)
                    {
                        if (OnUpdateRecipientsListComplete != null)
                            OnUpdateRecipientsListComplete(null, new CompleteEventArgs(res));
                    }
                    else
                    {
                        if (OnUpdateRecipientsListComplete != null)
                            OnUpdateRecipientsListComplete(null, new CompleteEventArgs(null));
                    }
                }
                catch (Exception ex)
                {
                    AddinManager.Log.AddException("WebServiceClient.UpdateRecipientsListAsync thread", ex);
                    if (OnUpdateRecipientsListComplete != null)
                        OnUpdateRecipientsListComplete(null, new CompleteEventArgs(null));
                }
            })
            { CurrentUICulture = new System.Globalization.CultureInfo(AddinSettings.Language) };
            t.SetApartmentState(System.Threading.ApartmentState.STA);
            t.Start();
        }

        /// <summary>
        /// Reads the collaborators with a GET, with the same 200 and 401 handling as
        /// GetRecipientsLists.
        /// </summary>
        public static CollaboratorsResult GetCollaborators()
        {
            CollaboratorsResult ret = null;
            try
            {
                HttpWebResponse response = getResponse(createRequest("GET", getBaseUrl() + urls.Collaborators));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<CollaboratorsResult>(getResponseJson(response));
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    response.Close();
                    response = null;

                    if (TryLogin())
                    {
                        return GetCollaborators();
                    }
                    else
                    {
                        return null;
                    }
                }

                response.Close();
                response = null;
            }
            catch (WebException wex)
            {
                wex.Response?.Close(); // the error response, read by nobody, gives its connection back
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("401"))
                {
                    if (TryLogin())
                    {
                        return GetCollaborators();
                    }
                    else
                    {
                        return null;
                    }
                }

                AddinManager.Log.AddException("WebServiceClient.GetCollaborators web", wex);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.GetCollaborators", ex);
            }

            return ret;
        }

        /// <summary>
        /// Same worker setup as GetRecipientsListsAsync, reporting through
        /// OnGetCollaboratorsComplete.
        /// </summary>
        public static void GetCollaboratorsAsync()
        {
            System.Threading.Thread t = new System.Threading.Thread(delegate ()
            {
                try
                {
                    CollaboratorsResult res = GetCollaborators();
                    if (res != null)
                    {
                        if (OnGetCollaboratorsComplete != null)
                            OnGetCollaboratorsComplete(null, new CompleteEventArgs(res));
                    }
                    else
                    {
                        if (OnGetCollaboratorsComplete != null)
                            OnGetCollaboratorsComplete(null, new CompleteEventArgs(null));
                    }
                }
                catch (Exception ex)
                {
                    AddinManager.Log.AddException("WebServiceClient.GetCollaboratorsAsync thread", ex);
                    if (OnGetCollaboratorsComplete != null)
                        OnGetCollaboratorsComplete(null, new CompleteEventArgs(null));
                }
            })
            { CurrentUICulture = new System.Globalization.CultureInfo(AddinSettings.Language) };
            t.SetApartmentState(System.Threading.ApartmentState.STA);
            t.Start();
        }

        //DOCUMENTS
        public static DocumentsResult PostDocument(AttachmentWrapper attachment)
        {
            // Sends the attachment itself as the request body. GetFormData returns the encoded
            // body together with the content type that describes it, and both go to createRequest,
            // because that body cannot be read with the JSON default content type.
            DocumentsResult ret = null;
            // A ThreadAbortException caught below is not logged, and the runtime rethrows it at
            // the end of that catch, so an aborted thread still ends instead of continuing with a
            // null result.
            try
            {
                string contentType = string.Empty;
                byte[] data = attachment.GetFormData(out contentType);

                HttpWebResponse response = getResponse(createRequest(getBaseUrl() + urls.Documents, data, contentType));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<DocumentsResult>(getResponseJson(response));
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    response.Close();
                    response = null;

                    if (TryLogin())
                    {
                        return PostDocument(attachment);
                    }
                    else
                    {
                        return null;
                    }
                }
                
                response.Close();
                response = null;
            }
            catch (System.Threading.ThreadAbortException tex)
            {
                //no need to log this
            }
            catch (WebException wex)
            {
                wex.Response?.Close(); // the error response, read by nobody, gives its connection back
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("401"))
                {
                    if (TryLogin())
                    {
                        return PostDocument(attachment);
                    }
                    else
                    {
                        return null;
                    }
                }

                AddinManager.Log.AddException("WebServiceClient.PostDocument web ex", wex);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.PostDocument", ex);
            }

            return ret;
        }

        /// <summary>
        /// Besides the usual 200 and 401 handling, a 422 answer is read as an ErrorsResult and kept
        /// in LastErrors, so after a null return the caller can show GetLastError. LastErrors is
        /// reset first so that a message from an earlier call does not carry over to this one.
        /// </summary>
        public static SharingsResult Share(SharingsParams sharingsParams)
        {
            LastErrors = null;
            SharingsResult ret = null;
            try
            {
                HttpWebResponse response = getResponse(createRequest(getBaseUrl() + urls.Sharings, sharingsParams.ToRequestData()));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<SharingsResult>(getResponseJson(response));
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    response.Close();
                    response = null;

                    if (TryLogin())
                    {
                        return Share(sharingsParams);
                    }
                    else
                    {
                        return null;
                    }
                }
                
                response.Close();
                response = null;
            }
            catch (System.Threading.ThreadAbortException tex)
            {
                //no need to log this
            }
            catch (WebException wex)
            {
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("401"))
                {
                    // A ProtocolError carries the server's response, so Response is present in
                    // this branch and is closed before the dialog opens.
                    wex.Response.Close();
                    if (TryLogin())
                    {
                        return Share(sharingsParams);
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("422"))
                {
                    // wex.Response is typed WebResponse, so the UTF-8 overload of getResponseJson
                    // reads the error body; a non-null ErrorsResult then replaces LastErrors.
                    ErrorsResult errs = JsonConvert.DeserializeObject<ErrorsResult>(getResponseJson(wex.Response));
                    if (errs != null)
                    {
                        LastErrors = errs;
                    }
                }

                // The 422 case after its body was read, and every other protocol or network
                // failure, ends here: the response is released, the exception logged, and the
                // method returns null.
                wex.Response?.Close();
                AddinManager.Log.AddException("WebServiceClient.Share web", wex);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.Share", ex);
            }

            return ret;
        }

        /// <summary>
        /// Same flow as Share against the servings endpoint, including the reset of LastErrors and
        /// the 422 errors it keeps for GetLastError.
        /// </summary>
        public static ServingsResult Serve(ServingsParams servingsParams)
        {
            LastErrors = null;
            ServingsResult ret = null;
            try
            {
                HttpWebResponse response = getResponse(createRequest(getBaseUrl() + urls.Servings, servingsParams.ToRequestData()));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<ServingsResult>(getResponseJson(response));
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    response.Close();
                    response = null;

                    if (TryLogin())
                    {
                        return Serve(servingsParams);
                    }
                    else
                    {
                        return null;
                    }
                }
                
                response.Close();
                response = null;
            }
            catch (System.Threading.ThreadAbortException tex)
            {
                //no need to log this
            }
            catch (WebException wex)
            {
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("401"))
                {
                    wex.Response.Close();
                    if (TryLogin())
                    {
                        return Serve(servingsParams);
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("422"))
                {
                    ErrorsResult errs = JsonConvert.DeserializeObject<ErrorsResult>(getResponseJson(wex.Response));
                    if (errs != null)
                    {
                        LastErrors = errs;
                    }
                }

                wex.Response?.Close();
                AddinManager.Log.AddException("WebServiceClient.Serve web ex", wex);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.Serve", ex);
            }

            return ret;
        }

        /// <summary>
        /// Same flow as Share against the consent-requests endpoint; a 422 answer leaves its errors
        /// in LastErrors.
        /// </summary>
        public static ConsentRequestsResult Consent(ConsentRequestsParams consentRequestsParams)
        {
            LastErrors = null;
            ConsentRequestsResult ret = null;
            try
            {
                HttpWebResponse response = getResponse(createRequest(getBaseUrl() + urls.ConsentRequests, consentRequestsParams.ToRequestData()));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<ConsentRequestsResult>(getResponseJson(response));
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    response.Close();
                    response = null;

                    if (TryLogin())
                    {
                        return Consent(consentRequestsParams);
                    }
                    else
                    {
                        return null;
                    }
                }
                
                response.Close();
                response = null;
            }
            catch (System.Threading.ThreadAbortException tex)
            {
                //no need to log this
            }
            catch (WebException wex)
            {
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("401"))
                {
                    wex.Response.Close();
                    if (TryLogin())
                    {
                        return Consent(consentRequestsParams);
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("422"))
                {
                    ErrorsResult errs = JsonConvert.DeserializeObject<ErrorsResult>(getResponseJson(wex.Response));
                    if (errs != null)
                    {
                        LastErrors = errs;
                    }
                }

                wex.Response?.Close();
                AddinManager.Log.AddException("WebServiceClient.Consent web ex", wex);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.Consent", ex);
            }

            return ret;
        }

        /// <summary>
        /// Same flow as Share against the filings endpoint. The name File hides System.IO.File
        /// inside this class, so any file-system call added here must be fully qualified.
        /// </summary>
        public static FilingsResult File(FilingsParams filingsParams)
        {
            LastErrors = null;
            FilingsResult ret = null;
            try
            {
                HttpWebResponse response = getResponse(createRequest(getBaseUrl() + urls.Filings, filingsParams.ToRequestData()));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<FilingsResult>(getResponseJson(response));
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    response.Close();
                    response = null;

                    if (TryLogin())
                    {
                        return File(filingsParams);
                    }
                    else
                    {
                        return null;
                    }
                }
                
                response.Close();
                response = null;
            }
            catch (System.Threading.ThreadAbortException tex)
            {
                //no need to log this
            }
            catch (WebException wex)
            {
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("401"))
                {
                    wex.Response.Close();
                    if (TryLogin())
                    {
                        return File(filingsParams);
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("422"))
                {
                    ErrorsResult errs = JsonConvert.DeserializeObject<ErrorsResult>(getResponseJson(wex.Response));
                    if (errs != null)
                    {
                        LastErrors = errs;
                    }
                }

                wex.Response?.Close();
                AddinManager.Log.AddException("WebServiceClient.File web", wex);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.File", ex);
            }

            return ret;
        }

        /// <summary>
        /// Reads the courthouse reference data with a GET, with the same 200 and 401 handling as
        /// GetRecipientsLists.
        /// </summary>
        public static CourthousesResult GetCourthouses()
        {
            CourthousesResult ret = null;
            try
            {
                HttpWebResponse response = getResponse(createRequest("GET", getBaseUrl() + urls.Courthouses));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<CourthousesResult>(getResponseJson(response));
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    response.Close();
                    response = null;

                    if (TryLogin())
                    {
                        return GetCourthouses();
                    }
                    else
                    {
                        return null;
                    }
                }

                response.Close();
                response = null;
            }
            catch (WebException wex)
            {
                wex.Response?.Close(); // the error response, read by nobody, gives its connection back
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("401"))
                {
                    if (TryLogin())
                    {
                        return GetCourthouses();
                    }
                    else
                    {
                        return null;
                    }
                }

                AddinManager.Log.AddException("WebServiceClient.GetCourthouses web", wex);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.GetCourthouses", ex);
            }

            return ret;
        }

        /// <summary>
        /// Same worker setup as GetRecipientsListsAsync, reporting through
        /// OnGetCourthousesComplete.
        /// </summary>
        public static void GetCourthousesAsync()
        {
            System.Threading.Thread t = new System.Threading.Thread(delegate ()
            {
                try
                {
                    CourthousesResult res = GetCourthouses();
                    if (res != null)
                    {
                        if (OnGetCourthousesComplete != null)
                            OnGetCourthousesComplete(null, new CompleteEventArgs(res));
                    }
                    else
                    {
                        if (OnGetCourthousesComplete != null)
                            OnGetCourthousesComplete(null, new CompleteEventArgs(null));
                    }
                }
                catch (Exception ex)
                {
                    AddinManager.Log.AddException("WebServiceClient.GetCourthousesAsync thread", ex);
                    if (OnGetCourthousesComplete != null)
                        OnGetCourthousesComplete(null, new CompleteEventArgs(null));
                }
            })
            { CurrentUICulture = new System.Globalization.CultureInfo(AddinSettings.Language) };
            t.SetApartmentState(System.Threading.ApartmentState.STA);
            t.Start();
        }

        /// <summary>
        /// Reads the available filing methods with a GET, with the same handling as GetCourthouses.
        /// </summary>
        public static FilingMethodsResult GetFilingMethods()
        {
            FilingMethodsResult ret = null;
            try
            {
                HttpWebResponse response = getResponse(createRequest("GET", getBaseUrl() + urls.FilingMethods));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<FilingMethodsResult>(getResponseJson(response));
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    response.Close();
                    response = null;

                    if (TryLogin())
                    {
                        return GetFilingMethods();
                    }
                    else
                    {
                        return null;
                    }
                }

                response.Close();
                response = null;
            }
            catch (WebException wex)
            {
                wex.Response?.Close(); // the error response, read by nobody, gives its connection back
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("401"))
                {
                    if (TryLogin())
                    {
                        return GetFilingMethods();
                    }
                    else
                    {
                        return null;
                    }
                }

                AddinManager.Log.AddException("WebServiceClient.GetFilingMethods web", wex);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.GetFilingMethods", ex);
            }

            return ret;
        }

        /// <summary>
        /// Same worker setup as GetRecipientsListsAsync, reporting through
        /// OnGetFilingMethodsComplete.
        /// </summary>
        public static void GetFilingMethodsAsync()
        {
            System.Threading.Thread t = new System.Threading.Thread(delegate ()
            {
                try
                {
                    FilingMethodsResult res = GetFilingMethods();
                    if (res != null)
                    {
                        if (OnGetFilingMethodsComplete != null)
                            OnGetFilingMethodsComplete(null, new CompleteEventArgs(res));
                    }
                    else
                    {
                        if (OnGetFilingMethodsComplete != null)
                            OnGetFilingMethodsComplete(null, new CompleteEventArgs(null));
                    }
                }
                catch (Exception ex)
                {
                    AddinManager.Log.AddException("WebServiceClient.GetFilingMethodsAsync thread", ex);
                    if (OnGetFilingMethodsComplete != null)
                        OnGetFilingMethodsComplete(null, new CompleteEventArgs(null));
                }
            })
            { CurrentUICulture = new System.Globalization.CultureInfo(AddinSettings.Language) };
            t.SetApartmentState(System.Threading.ApartmentState.STA);
            t.Start();
        }

        /// <summary>
        /// Posts a document in three ordered steps: get a signed blob URI from the service, upload
        /// the file straight to Azure Blob Storage with it, then register the upload with the
        /// service. Registration happens only after the upload returned true, and a null or empty
        /// URI stops everything before any upload. A 401 at registration repeats all three steps,
        /// with a new client ID and a second upload.
        /// </summary>
        public static DocumentsResult PostDocumentWithAzure(AttachmentWrapper attachment)
        {
            DocumentsResult ret = null;
            try
            {
                //client ID must be unique strngs
                string clientID = Guid.NewGuid().ToString();
                // The same GUID string goes into the signed-URI request and, further down, into
                // the registration parameters.
                string blobUri = GetAzureSignedUri(clientID, attachment);

                if(string.IsNullOrEmpty(blobUri))
                {
                    AddinManager.Log.AddMessage("WebServiceClient.PostDocumentWithAzure blobUri is null or empty");
                    return null;
                }

                // UploadToAzure has already logged the cause; this message only records at which
                // step the post stopped.
                if (UploadToAzure(blobUri, attachment) == false)
                {
                    AddinManager.Log.AddMessage("WebServiceClient.PostDocumentWithAzure UploadToAzure false");
                    return null;
                }

                string requestUri = getBaseUrl() + urls.DocumentUploads;
                // The registration carries the blob URI, the same client ID and the file name, not
                // the file content, which is already in blob storage.
                DocumentUploadsParams uploadParams = new DocumentUploadsParams(blobUri, clientID, attachment.FileName);
                byte[] data = uploadParams.ToRequestData();

                // A short POST with the JSON body; the status handling that follows matches
                // GetRecipientsLists.
                HttpWebResponse response = getResponse(createRequest(requestUri, data));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<DocumentsResult>(getResponseJson(response));
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    response.Close();
                    response = null;

                    if (TryLogin())
                    {
                        return PostDocumentWithAzure(attachment);
                    }
                    else
                    {
                        return null;
                    }
                }

                response.Close();
                response = null;
            }
            catch (System.Threading.ThreadAbortException tex)
            {
                //no need to log this
            }
            catch (WebException wex)
            {
                wex.Response?.Close(); // the error response, read by nobody, gives its connection back
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("401"))
                {
                    if (TryLogin())
                    {
                        return PostDocumentWithAzure(attachment);
                    }
                    else
                    {
                        return null;
                    }
                }

                AddinManager.Log.AddException("WebServiceClient.PostDocumentWithAzure web ex", wex);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.PostDocumentWithAzure", ex);
            }

            return ret;
        }

        /// <summary>
        /// Asks the service for a signed upload URI. Unlike the other queries, it checks IsLoggedIn
        /// first and opens the login dialog before sending anything, returning null if the user
        /// cancels.
        /// </summary>
        public static string GetAzureSignedUri(string clientID, AttachmentWrapper attachment)
        {
            string ret = null;
            try
            {
                if (!IsLoggedIn)
                {
                    if (!TryLogin())
                        return null;
                }

                // clientID, the attachment's extension and Utils.GetTimestamp() fill placeholders
                // 0, 1 and 2 of urls.SignedUriFormat, and the result is appended to the base URL.
                string requestUri = getBaseUrl() + string.Format(urls.SignedUriFormat, clientID, attachment.GetExtension(), Utils.GetTimestamp());
                HttpWebResponse response = getResponse(createRequest("GET", requestUri));

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // The body is returned as raw text, not deserialized, so the whole response is
                    // taken as the URI; an empty body gives an empty string, which
                    // PostDocumentWithAzure treats as failure.
                    ret = getResponseJson(response);
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    response.Close();
                    response = null;

                    if(TryLogin())
                    {
                        return GetAzureSignedUri(clientID, attachment);
                    }
                    else
                    {
                        return null;
                    }
                }

                response.Close();
                response = null;
            }
            catch (System.Threading.ThreadAbortException tex)
            {
                //no need to log this
            }
            catch (WebException wex)
            {
                wex.Response?.Close(); // the error response, read by nobody, gives its connection back
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.ToString().Contains("401"))
                {
                    if (TryLogin())
                    {
                        return GetAzureSignedUri(clientID, attachment);
                    }
                    else
                    {
                        return null;
                    }
                }

                AddinManager.Log.AddException("WebServiceClient.GetAzureSignedUri web ex", wex);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.GetAzureSignedUri", ex);
            }

            return ret;
        }

        /// <summary>
        /// Uploads the local file at attachment.FilePath to the block blob named by the URI,
        /// creating or overwriting it. No credentials are passed besides the URI, so any
        /// authorization must travel inside the URI itself. A storage error and any other exception
        /// are logged the same way and give false.
        /// </summary>
        public static bool UploadToAzure(string uri, AttachmentWrapper attachment)
        {
            try
            {
                CloudBlockBlob blob = new CloudBlockBlob(new Uri(uri));
                blob.UploadFromFile(attachment.FilePath);
                return true;
            }
            catch (Microsoft.WindowsAzure.Storage.StorageException stex)
            {
                AddinManager.Log.AddException("WebServiceClient.UploadToAzure", stex);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("WebServiceClient.UploadToAzure", ex);
            }

            return false;
        }
        #endregion ...queries
    }
}
