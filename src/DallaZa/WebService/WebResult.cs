/*
 * Response shapes that Json.NET fills from the web service's replies, plus a converter for flags
 * that arrive as numbers or text. Each reply for a created item has a wrapper holding one inner
 * object. On it, Valid() checks that the inner object and its id exist, ID returns that id or
 * null, and GetErrors() turns the inner errors value into a message. Reading deeper fields before
 * checking Valid() can throw, because the inner objects perform no null checks. Lookup items such
 * as courthouses, filing methods and collaborators compare equal by id alone.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace DallaZa.WebService
{
    /// <summary>
    /// Reads booleans from numbers, numeric strings or boolean text, and writes them back as 1 or
    /// 0.
    /// </summary>
    public class BoolConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A true value is written as the number 1, not as the JSON literal true.
            writer.WriteValue((bool)value ? 1 : 0);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                // Numbers are tried first, and any non-zero integer is true: 2 or "2" gives true,
                // and 0 gives false.
                if (int.TryParse(reader.Value.ToString(), out var vint))
                    return Convert.ToBoolean(vint);
                // Otherwise the raw value goes to Convert.ToBoolean: a JSON true gives true, the
                // text "True" or "false" parses ignoring case, and other text such as "yes"
                // throws.
                return Convert.ToBoolean(reader.Value);
            }
            catch
            {
                // Any failure reads as false rather than stopping deserialization; this includes a
                // JSON null, whose missing value makes ToString throw.
                return false;
            }
        }

        /// <summary>
        /// Claims only bool properties when the converter is registered globally; the attributes on
        /// SessionResult attach it to specific properties directly.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(bool));
        }
    }

    /// <summary>
    /// Login reply; the four flag properties return false whenever session or its api_token is
    /// missing, even if the flag itself was sent as true.
    /// </summary>
    public class AuthentificationResult
    {
        public SessionResult session { get; set; }
        /// <summary>
        /// Unlike the flags, Token has no null checks: it throws NullReferenceException when
        /// session or api_token is null, so check Valid() first.
        /// </summary>
        public string Token => session.api_token.id;
        public bool UseClientNumber { get { if (session == null) return false; if (session.api_token == null) return false; return session.use_client_number; } }
        public bool UseLawyerNumber { get { if (session == null) return false; if (session.api_token == null) return false; return session.use_lawyer_number; } }
        public bool EnableReplyTo { get { if (session == null) return false; if (session.api_token == null) return false; return session.enable_replyto; } }
        public bool ShowInternalFileNumberInReport { get { if (session == null) return false; if (session.api_token == null) return false; return session.show_internal_file_number_in_report; } }

        /// <summary>
        /// A session counts as valid only when an api_token exists with a non-empty id; user and
        /// the flags are not checked.
        /// </summary>
        public bool Valid()
        {
            if (session == null)
                return false;
            if (session.api_token == null)
                return false;
            if (string.IsNullOrEmpty(session.api_token.id))
                return false;
            return true;
        }
    }

    public class SessionResult
    {
        public UserResult user { get; set; }
        public ApiTokenResult api_token { get; set; }

        /// <summary>
        /// Each flag goes through BoolConverter, so 1, "1", true or "true" all read as true, and
        /// unreadable values read as false.
        /// </summary>
        [JsonConverter(typeof(BoolConverter))]
        public bool use_client_number { get; set; }
        [JsonConverter(typeof(BoolConverter))]
        public bool use_lawyer_number { get; set; }
        [JsonConverter(typeof(BoolConverter))]
        public bool enable_replyto { get; set; }
        [JsonConverter(typeof(BoolConverter))]
        public bool show_internal_file_number_in_report { get; set; }
    }

    public class UserResult
    {
        public string id { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string full_name { get; set; }
        public bool super_admin { get; set; }
        public string locale { get; set; }
        public string time_zone_name { get; set; }
    }

    public class ApiTokenResult
    {
        public string id { get; set; }
        /// <summary>
        /// Typed as object, so any JSON shape for the timestamp is accepted without conversion.
        /// </summary>
        public object created_at { get; set; }
    }

    public class DocumentsResult
    {
        public DocumentResult document { get; set; }
        public bool Valid()
        {
            if (document == null)
                return false;
            if (string.IsNullOrEmpty(document.id))
                return false;
            return true;
        }
        /// <summary>
        /// Returns null instead of throwing when document or its id is missing.
        /// </summary>
        public string ID { get { if (!Valid()) return null; return document.id; } }
    }

    public class DocumentResult
    {
        public string id { get; set; }
        public string file_name { get; set; }
        public string file_content_type { get; set; }
        public long file_size { get; set; }
        public string file_url { get; set; }
    }

    public class RecipientsLists
    {
        public RecipientListResult[] recipient_lists { get; set; }
        /// <summary>
        /// Counts through LINQ, so it throws ArgumentNullException when recipient_lists is null,
        /// for example when the key is absent from the reply.
        /// </summary>
        public int Count { get { return recipient_lists.Count(); } }
    }

    public class RecipientsListResult
    {
        public RecipientListResult recipient_list { get; set; }
    }

    public class RecipientListResult
    {
        public string id { get; set; }
        public string name { get; set; }
        public int recipients_count { get; set; }
        public object errors { get; set; }
        public object deleted_at { get; set; }
        public RecipientResult[] recipients { get; set; }
        public RecipientListResult()
        {
        }
        /// <summary>
        /// Builds a list holding only an id, with the name, counts and recipients left at their
        /// defaults.
        /// </summary>
        public RecipientListResult(string idVal)
        {
            id = idVal;
        }
    }

    public class RecipientResult
    {
        public string id { get; set; }
        public string full_name { get; set; }
        public string email { get; set; }
        public object errors { get; set; }
    }

    public class CollaboratorResult
    {
        public string id { get; set; }
        public string full_name { get; set; }
        public string email { get; set; }

        /// <summary>
        /// Not part of equality, which uses the id only.
        /// </summary>
        public string text { get; set; }

        /// <summary>
        /// Two collaborators are equal when their ids match, whatever their names, emails or text;
        /// two with null ids are equal as well.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is CollaboratorResult c))
                return false;

            if (c.id != id)
                return false;

            return true;
        }
        public override int GetHashCode()
        {
            // A null id hashes to 0, which agrees with Equals treating all null-id collaborators
            // as equal.
            return id == null ? 0 : id.GetHashCode();
        }
    }

    public class CollaboratorsResult
    {
        public CollaboratorResult[] users { get; set; }
    }

    public class SharingsResult
    {
        public SharingResult sharing { get; set; }
        public bool Valid()
        {
            if (sharing == null)
                return false;
            if (string.IsNullOrEmpty(sharing.id))
                return false;
            return true;
        }
        public string ID { get { if (!Valid()) return null; return sharing.id; } }

        /// <summary>
        /// An empty result means either that there are no errors or that reading them failed, for
        /// example when sharing itself is null, since every exception is swallowed.
        /// </summary>
        public string GetErrors()
        {
            try
            {
                if (sharing.errors == null)
                    return string.Empty;
                //try get a string first
                var strError = Utils.GetStringErrorFromJSONError(sharing.errors);
                // When errors exist but yield no text, the generic ErrorCantShare message is
                // returned, so errors that are present give a non-empty message unless an
                // exception occurs.
                return string.IsNullOrEmpty(strError) ? strings.ErrorCantShare : strError;
            }
            catch (Exception) { }
            return string.Empty;
        }
    }

    public class SharingResult
    {
        public string id { get; set; }
        public string owner_id { get; set; }
        public string type { get; set; }
        public int recipients_count { get; set; }
        public int documents_count { get; set; }
        public object errors { get; set; }

        public object created_at { get; set; }

        public RecipientResult[] recipients { get; set; }
        public DocumentResult[] documents { get; set; }
    }

    public class ServingsResult
    {
        public ServingResult serving { get; set; }
        public bool Valid()
        {
            if (serving == null)
                return false;
            if (string.IsNullOrEmpty(serving.id))
                return false;
            return true;
        }
        public string ID { get { if (!Valid()) return null; return serving.id; } }

        public string GetErrors()
        {
            try
            {
                if (serving.errors == null)
                    return string.Empty;

                var strError = Utils.GetStringErrorFromJSONError(serving.errors);
                // Same pattern as for sharings, with ErrorCantServe as the generic message.
                return string.IsNullOrEmpty(strError) ? strings.ErrorCantServe : strError;
            }
            catch (Exception) { }
            return string.Empty;
        }
    }

    public class ServingResult
    {
        public string id { get; set; }
        public string owner_id { get; set; }
        public string type { get; set; }
        public string court_file_number { get; set; }
        public string internal_file_number { get; set; }
        public string case_name { get; set; }
        public int recipients_count { get; set; }
        public int documents_count { get; set; }
        public object errors { get; set; }

        public object created_at { get; set; }

        public RecipientResult[] recipients { get; set; }
        public DocumentResult[] documents { get; set; }
    }

    public class ConsentRequestsResult
    {
        public ConsentResult consent_request { get; set; }
        public bool Valid()
        {
            if (consent_request == null)
                return false;
            if (string.IsNullOrEmpty(consent_request.id))
                return false;
            return true;
        }
        public string ID { get { if (!Valid()) return null; return consent_request.id; } }

        public string GetErrors()
        {
            try
            {
                if (consent_request.errors == null)
                    return string.Empty;

                var strError = Utils.GetStringErrorFromJSONError(consent_request.errors);
                // The generic message here is ErrorCantServe, the same one servings use.
                return string.IsNullOrEmpty(strError) ? strings.ErrorCantServe : strError;
            }
            catch (Exception) { }
            return string.Empty;
        }
    }

    public class ConsentResult
    {
        public string id { get; set; }
        public string owner_id { get; set; }
        public string type { get; set; }
        public string court_file_number { get; set; }
        public string internal_file_number { get; set; }
        public string case_name { get; set; }
        public int recipients_count { get; set; }
        public int documents_count { get; set; }
        public object errors { get; set; }

        public object created_at { get; set; }

        /// <summary>
        /// Consentors arrive under their own key, matching consentors in ConsentRequestParams.
        /// </summary>
        public RecipientResult[] consentors { get; set; }
        public DocumentResult[] documents { get; set; }
    }

    public class FilingsResult
    {
        public FilingResult filing { get; set; }
        public bool Valid()
        {
            if (filing == null)
                return false;
            if (string.IsNullOrEmpty(filing.id))
                return false;
            return true;
        }
        public string ID { get { if (!Valid()) return null; return filing.id; } }

        public string GetErrors()
        {
            try
            {
                if (filing.errors == null)
                    return string.Empty;
                var strError = Utils.GetStringErrorFromJSONError(filing.errors);
                // The generic message for filings is ErrorCantFile.
                return string.IsNullOrEmpty(strError) ? strings.ErrorCantFile : strError;
            }
            catch (Exception) { }
            return string.Empty;
        }
    }

    public class FilingResult
    {
        public string id { get; set; }
        public string owner_id { get; set; }
        public string type { get; set; }
        public string court_file_number { get; set; }
        public string internal_file_number { get; set; }
        public string case_name { get; set; }
        public int recipients_count { get; set; }
        public int documents_count { get; set; }
        /// <summary>
        /// The pickup fields and instructions are typed as object, so whatever JSON type the reply
        /// uses is kept as it is.
        /// </summary>
        public object pickup_documents { get; set; }
        public object pickup_city { get; set; }
        public object pickup_postal_code { get; set; }
        public object pickup_street_address { get; set; }
        public object instructions { get; set; }
        /// <summary>
        /// The courthouse and filing method arrive as nested objects rather than the plain ids sent
        /// in FilingParams.
        /// </summary>
        public CourthouseResult courthouse { get; set; }
        public FilingMethodResult filing_method { get; set; }
        public object errors { get; set; }

        public object created_at { get; set; }

        public RecipientResult[] recipients { get; set; }

        public DocumentResult[] documents { get; set; }
    }

    public class CourthousesResult
    {
        public CourthouseResult[] courthouses { get; set; }
    }

    public class CourthouseResult
    {
        public string id { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public CourthouseResult()
        {

        }
        public CourthouseResult(string idVal, string nameVal)
        {
            id = idVal;
            name = nameVal;
        }
        /// <summary>
        /// Returning the name lets item lists that display ToString show the courthouse name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
        /// <summary>
        /// Equality is by id only: new CourthouseResult("7", "A") equals new CourthouseResult("7",
        /// "B").
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is CourthouseResult c))
                return false;

            if (c.id != id)
                return false;

            return true;
        }
        public override int GetHashCode()
        {
            return id == null ? 0 : id.GetHashCode();
        }
    }

    public class FilingMethodsResult
    {
        public FilingMethodResult[] filing_methods { get; set; }
    }

    /// <summary>
    /// Works like CourthouseResult: ToString gives the name, and equality and hashing use the id
    /// alone, with a null id hashing to 0.
    /// </summary>
    public class FilingMethodResult
    {
        public string id { get; set; }
        public string name { get; set; }
        public FilingMethodResult()
        {

        }
        public FilingMethodResult(string idVal, string nameVal)
        {
            id = idVal;
            name = nameVal;
        }
        public override string ToString()
        {
            return name;
        }
        public override bool Equals(object obj)
        {
            if (!(obj is FilingMethodResult c))
                return false;

            if (c.id != id)
                return false;

            return true;
        }
        public override int GetHashCode()
        {
            return id == null ? 0 : id.GetHashCode();
        }
    }

    /// <summary>
    /// One error entry with status, title and detail, all kept as strings.
    /// </summary>
    public class ErrorResult
    {
        public string status { get; set; }
        public string title { get; set; }
        public string detail { get; set; }
    }
    /// <summary>
    /// Wrapper for a reply whose errors key holds a list of ErrorResult entries.
    /// </summary>
    public class ErrorsResult
    {
        public ErrorResult[] errors { get; set; }
    }

}
