/*
 * Request bodies for the web service. Each class's public property names become the JSON field
 * names, and ToRequestData turns a request object into compact UTF-8 bytes. The wrapper classes
 * create their nested objects and lists in their constructors, so callers can fill them in
 * directly.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DallaZa.WebService
{
   public class RequestParams
   {
      /// <summary>
      /// Serializes the runtime type, so the derived request's own properties are included.
      /// </summary>
      public byte[] ToRequestData()
      {
         string data = JsonConvert.SerializeObject(this, Formatting.None);
         return Encoding.UTF8.GetBytes(data);
      }
   }

   public class AuthentificationParams : RequestParams
   {
      public string email { get; set; }
      public string password { get; set; }
      public string addin_version { get; set; }

      private string getVersion()
      {
         return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
      }

      public AuthentificationParams(string emailVal, string passwordVal) : base()
      {
         this.email = emailVal;
         this.password = passwordVal;
         this.addin_version = getVersion();
      }
   }

   public class AddRecipientListParams : RequestParams
   {
      public RecipientListParams recipient_list { get; set; }

      public AddRecipientListParams()
      {
         recipient_list = new RecipientListParams();
      }
   }

   public class RecipientListParams
   {
      public string name { get; set; }
      public List<RecipientParams> recipients { get; set; }

      public RecipientListParams()
      {
         recipients = new List<RecipientParams>();
      }
   }

   public class RecipientParams
   {
      public string full_name { get; set; }
      public string email { get; set; }
      public string id { get; set; }
      public string pin { get; set; }

      /// <summary>
      /// Omitted from the JSON when null, while the other null properties are written out as null.
      /// </summary>
      [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
      public string description { get; set; }

      /// <summary>
      /// A string rather than a bool, and "false" unless the four-argument constructor is given
      /// destroy set to true.
      /// </summary>
      public string _destroy { get; set; } = "false";

      public RecipientParams() { }

      public RecipientParams(string emailVal, string nameVal)
      {
         this.email = emailVal;
         this.full_name = nameVal;
      }

      public RecipientParams(string emailVal, string nameVal, string pinVal)
      {
         this.email = emailVal;
         this.full_name = nameVal;
         this.pin = pinVal;
      }

      public RecipientParams(string emailVal, string nameVal, string idVal, bool destroy)
      {
         this.email = emailVal;
         this.full_name = nameVal;

         // A null or empty ID leaves id unset.
         if (!String.IsNullOrEmpty(idVal))
            this.id = idVal;

         if (destroy)
            this._destroy = destroy ? "true" : "false";
      }
   }

   public class SharingsParams : RequestParams
   {
      public SharingParams sharing { get; set; }

      /// <summary>
      /// Creates the nested sharing object so the builders can set its fields right away.
      /// </summary>
      public SharingsParams()
      {
         sharing = new SharingParams();
      }
   }
}
