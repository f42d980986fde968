/*
 * Represents one message recipient, built either from an Outlook recipient or from a name and
 * address. It can carry a per-address PIN taken from a lookup map. Equality and hashing use only
 * Name and Address, so two wrappers that differ only in PIN, Type or Description count as the same
 * recipient.
 */
using System;
using System.Collections.Generic;
using DallaZa.WebService;

using Outlook = Microsoft.Office.Interop.Outlook;

namespace DallaZa
{
   public class RecipientWrapper
   {
      public String Name { get; set; }
      public String Address { get; set; }
      public RecipientType Type { get; set; }
      public String ID { get; set; }
      public String PIN { get; set; }
      public String Description { get; set; }

      public bool HasName
      {
         get {
            return !String.IsNullOrEmpty(Name);
         }
      }

      public RecipientWrapper()
      {
         
      }

      public RecipientWrapper(Outlook.Recipient outlookRecipient, Dictionary<string, string> pins)
      {
         // A null Outlook recipient leaves every property at its default, including a null Address
         // and Type's default value.
         if (outlookRecipient == null) return;

         Name = outlookRecipient.Name;
         Address = OutlookUtils.GetSMTPAddressFromRecipient(outlookRecipient);
         Description = null;

         // Every Outlook recipient type, including CC and BCC, is mapped to To.
         switch (outlookRecipient.Type)
         {
            case (int)Outlook.OlMailRecipientType.olTo:
               Type = RecipientType.To;
               break;
            case (int)Outlook.OlMailRecipientType.olCC:
               Type = RecipientType.To;
               break;
            case (int)Outlook.OlMailRecipientType.olBCC:
               Type = RecipientType.To;
               break;
            default:
               Type = RecipientType.To;
               break;
         }

         // The PIN is looked up under the resolved SMTP address, so the map's keys must be the
         // addresses that GetSMTPAddressFromRecipient returns.
         if (pins != null && pins.ContainsKey(Address)) PIN = pins[Address];
      }

      public RecipientWrapper(String name, String email, Dictionary<string, string> pins)
		{
         Name = name;
         Address = email;
         Type = RecipientType.To;
         Description = null;

         if (pins != null && pins.ContainsKey(Address)) PIN = pins[Address];
      }

      public override int GetHashCode()
      {
         // XOR of the two string hashes, with null treated as empty, using the same two fields
         // that Equals compares.
         return (Name ?? String.Empty).GetHashCode() ^ (Address ?? String.Empty).GetHashCode();
      }

      public override bool Equals(object obj)
      {
         if (!(obj is RecipientWrapper)) return false;
         if (Name != (obj as RecipientWrapper).Name) return false;
         if (Address != (obj as RecipientWrapper).Address) return false;
         return true;
      }
   }
}
