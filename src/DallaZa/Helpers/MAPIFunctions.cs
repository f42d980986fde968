/*
 * Reads addresses and string properties from Outlook COM objects through late-bound reflection
 * calls; each failure is logged and a fallback value is returned instead of an exception.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DallaZa
{
    public static class MAPIFunctions
    {
        private const string PropTagSchema = "http://schemas.microsoft.com/mapi/proptag/0x";

        // An Exchange ("EX") entry's SMTP address: its Exchange user's primary address, else the entry's own address.
        public static string GetSMTPAddressViaOutlookObjectModel(Microsoft.Office.Interop.Outlook.AddressEntry addressEntry)
        {
            object exchangeUser = null;
            try
            {
                // GetExchangeUser returns null for entries that are not Exchange users, which
                // falls through to the entry's own address.
                exchangeUser = addressEntry.GetType().InvokeMember("GetExchangeUser", BindingFlags.InvokeMethod, null, addressEntry, new object[0]);
                if (exchangeUser != null)
                {
                    object smtp = exchangeUser.GetType().InvokeMember("PrimarySmtpAddress", BindingFlags.GetProperty, null, exchangeUser, new object[0]);
                    if (smtp != null && !string.IsNullOrEmpty(smtp.ToString())) return smtp.ToString();
                }
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("MAPIFunctions.GetSMTPAddressViaOutlookObjectModel", ex);
            }
            finally
            {
                // The ExchangeUser object is released on every path; addressEntry belongs to the
                // caller and is not released here.
                if (exchangeUser != null) Marshal.ReleaseComObject(exchangeUser);
                exchangeUser = null;
            }
            // Reached when there is no Exchange user, when the SMTP address is empty, or after an
            // exception.
            return addressEntry.Address;
        }

        // A string MAPI property (e.g. 0x39FE001E, PR_SMTP_ADDRESS) read through the object's GetProperty(schema name).
        public static string GetMAPIProp(object mapiObject, int tag)
        {
            try
            {
                // A null object, a null value and any failure all give an empty string, so callers
                // cannot tell a missing property from an error.
                if (mapiObject == null) return string.Empty;
                object value = mapiObject.GetType().InvokeMember("GetProperty", BindingFlags.InvokeMethod, null, mapiObject,
                    new object[] { PropTagSchema + tag.ToString("X8") });
                return value == null ? string.Empty : value.ToString();
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("MAPIFunctions.GetMAPIProp", ex);
            }
            return string.Empty;
        }
    }
}
