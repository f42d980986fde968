/*
 * Request bodies for the web service: property bags whose snake_case names become JSON keys when
 * Json.NET serializes them. The Servings, ConsentRequests and Filings wrappers each hold one inner
 * object under a single key, giving bodies such as {"serving": {...}}. Constructor defaults decide
 * whether an unset key is written as [], an empty string or null. Properties marked
 * NullValueHandling.Ignore are left out entirely while they are null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DallaZa.WebService
{
    /// <summary>
    /// Sharing request body; unlike the serving, consent request and filing bodies, it derives from
    /// nothing and is not nested inside a wrapper class.
    /// </summary>
    public class SharingParams
    {
        /// <summary>
        /// Ignore only omits this key when it is null; the constructor sets an empty list, so by
        /// default it is written as [].
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<string> document_ids { get; set; }
        public List<RecipientParams> recipients { get; set; }
        /// <summary>
        /// No Ignore attribute, so a null here is written as an explicit null unless the
        /// serializer's settings drop nulls.
        /// </summary>
        public string recipient_list_id { get; set; }
        public string subject { get; set; }
        public string instructions { get; set; }
        public string sender_full_name { get; set; }
        public bool enable_replies { get; set; }
        public int documents_expiration { get; set; }
        public bool secure { get; set; }
        /// <summary>
        /// Nullable, so null means no scheduled date; it is still written as null because it has no
        /// Ignore attribute.
        /// </summary>
        public DateTime? future_send_date { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, string> recipient_list_pins { get; set; }

        /// <summary>
        /// Null by default and therefore omitted; a caller must assign a list for any documents
        /// entry to be written.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<DocumentParams> documents { get; set; }

        /// <summary>
        /// Both language flags start false, and nothing here stops a caller from setting both.
        /// </summary>
        public bool enable_french_only { get; set; }

        public bool enable_english_only { get; set; }

        public string internal_file_number { get; set; }

        public SharingParams()
        {
            document_ids = new List<string>();
            recipients = new List<RecipientParams>();
            recipient_list_id = null;
            recipient_list_pins = null;
            enable_replies = false;
            documents_expiration = 0;
            documents = null;

            enable_french_only = false;
            enable_english_only = false;

            future_send_date = null;

            // Empty string rather than null, so by default this key is written as an empty string
            // instead of null.
            internal_file_number = string.Empty;
        }
    }

    /// <summary>
    /// Wraps a ServingParams under the key serving; the constructor fills it, so serving is not
    /// null right after construction.
    /// </summary>
    public class ServingsParams : RequestParams
    {
        public ServingParams serving { get; set; }
        public ServingsParams()
        {
            serving = new ServingParams();
        }
    }

    public class ServingParams
    {
        public string court_file_number { get; set; }
        public string internal_file_number { get; set; }
        public string case_name { get; set; }
        public List<string> document_ids { get; set; }
        public List<RecipientParams> recipients { get; set; }
        public string recipient_list_id { get; set; }
        public string subject { get; set; }
        public string instructions { get; set; }
        public string sender_full_name { get; set; }
        public string lawyer_number { get; set; }
        public string client_number { get; set; }
        public bool enable_replies { get; set; }
        public bool secure { get; set; }
        public bool show_internal_file_number { get; set; }
        public DateTime? future_send_date { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, string> recipient_list_pins { get; set; }
        public List<string> collaborator_user_ids { get; set; }

        public bool enable_french_only { get; set; }

        public bool enable_english_only { get; set; }

        public ServingParams()
        {
            court_file_number = string.Empty;
            internal_file_number = string.Empty;
            case_name = string.Empty;
            document_ids = new List<string>();
            recipients = new List<RecipientParams>();
            recipient_list_id = null;
            recipient_list_pins = null;
            // The only default set to true in this class: the internal file number is shown unless
            // a caller turns it off.
            show_internal_file_number = true;
            // Starts empty rather than null and has no Ignore attribute, so [] is written when no
            // collaborators are added.
            collaborator_user_ids = new List<string>();
            lawyer_number = null;
            client_number = null;
            enable_replies = false;

            enable_french_only = false;
            enable_english_only = false;

            future_send_date = null;
        }
    }

    /// <summary>
    /// Wraps a ConsentRequestParams under the key consent_request, created in the constructor.
    /// </summary>
    public class ConsentRequestsParams : RequestParams
    {
        public ConsentRequestParams consent_request { get; set; }
        public ConsentRequestsParams()
        {
            consent_request = new ConsentRequestParams();
        }
    }

    public class ConsentRequestParams
    {
        public string court_file_number { get; set; }
        public string internal_file_number { get; set; }
        public string case_name { get; set; }
        public List<string> document_ids { get; set; }
        /// <summary>
        /// The people asked for consent go under the key consentors instead of recipients.
        /// </summary>
        public List<RecipientParams> consentors { get; set; }
        public string recipient_list_id { get; set; }
        public string subject { get; set; }
        public string instructions { get; set; }
        public string sender_full_name { get; set; }
        public string lawyer_number { get; set; }
        public string client_number { get; set; }
        public bool enable_replies { get; set; }
        public bool secure { get; set; }
        public bool show_internal_file_number { get; set; }

        public DateTime? future_send_date { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, string> recipient_list_pins { get; set; }
        public List<string> collaborator_user_ids { get; set; }

        public bool enable_french_only { get; set; }

        public bool enable_english_only { get; set; }

        public ConsentRequestParams()
        {
            court_file_number = string.Empty;
            internal_file_number = string.Empty;
            case_name = string.Empty;
            // Unlike the serving and filing bodies, document_ids starts null, so it is written as
            // null rather than [] until a caller assigns a list.
            document_ids = null;
            consentors = new List<RecipientParams>();
            recipient_list_id = null;
            recipient_list_pins = null;
            show_internal_file_number = true;
            collaborator_user_ids = new List<string>();
            lawyer_number = null;
            client_number = null;
            enable_replies = false;

            enable_french_only = false;
            enable_english_only = false;

            future_send_date = null;
        }
    }

    /// <summary>
    /// Wraps a FilingParams under the key filing, created in the constructor.
    /// </summary>
    public class FilingsParams : RequestParams
    {
        public FilingParams filing { get; set; }
        public FilingsParams()
        {
            filing = new FilingParams();
        }
    }

    public class FilingParams
    {
        public string court_file_number { get; set; }
        public string internal_file_number { get; set; }
        public string case_name { get; set; }
        public List<string> document_ids { get; set; }
        public List<RecipientParams> recipients { get; set; }
        public string recipient_list_id { get; set; }
        public string courthouse_id { get; set; }
        public string filing_method_id { get; set; }
        /// <summary>
        /// The pickup address fields default to empty strings and are written even when
        /// pickup_documents is false.
        /// </summary>
        public bool pickup_documents { get; set; }
        public string pickup_city { get; set; }
        public string pickup_postal_code { get; set; }
        public string pickup_street_address { get; set; }
        public string subject { get; set; }
        public string instructions { get; set; }
        public string sender_full_name { get; set; }
        public bool secure { get; set; }
        public FilingParams()
        {
            court_file_number = string.Empty;
            internal_file_number = string.Empty;
            case_name = string.Empty;
            document_ids = new List<string>();
            recipients = new List<RecipientParams>();
            recipient_list_id = null;
            courthouse_id = string.Empty;
            filing_method_id = string.Empty;
            pickup_documents = false;
            pickup_city = string.Empty;
            pickup_postal_code = string.Empty;
            pickup_street_address = string.Empty;
            // instructions starts empty while subject and sender_full_name stay null, so these
            // three are written differently when unset; secure stays false.
            instructions = string.Empty;
        }
    }

    /// <summary>
    /// Upload body built in one step; the constructor copies the same value into both bloburi and
    /// blob, so the two keys carry the same text unless one is reassigned.
    /// </summary>
    public class DocumentUploadsParams : RequestParams
    {
        public string bloburi { get; set; }
        public string blob { get; set; }
        public string uuid { get; set; }
        public string name { get; set; }
        public DocumentUploadsParams(string blobVal, string uuidVal, string nameVal)
        {
            bloburi = blobVal;
            blob = blobVal;
            uuid = uuidVal;
            name = nameVal;
        }
    }

    /// <summary>
    /// Describes one document by id, name, content type and size; file_size is a long, so sizes
    /// above 2 GB fit.
    /// </summary>
    public class DocumentParams
    {
        public string id { get; set; }
        public string file_name { get; set; }
        public string file_content_type { get; set; }
        public long file_size { get; set; }

        public DocumentParams()
        {
        }
    }
}
