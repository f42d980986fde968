/*
 * Static helpers built around the user's roaming application-data folder: its Temp subfolder and
 * cleanup, file reading and deletion, content types and Word detection by extension, timestamps
 * and round-trip dates, and flattening of service error JSON into text. A family of switches maps
 * a mail item status to its next status, icon index, subject, description, colour, images and
 * ribbon caption. These switches share one scheme: each kind (share, large share, serve, consent,
 * file) moves from a requested status through an in-progress one to a done one.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DallaZa
{
    public static class Utils
    {
        /// <summary>
        /// Looked up case-insensitively by extension, dot included; GetContentType falls back to
        /// application/octet-stream for anything missing.
        /// </summary>
        private static readonly Dictionary<string, string> contentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".pdf", "application/pdf" },
            { ".doc", "application/msword" },
            { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { ".xls", "application/vnd.ms-excel" },
            { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { ".ppt", "application/vnd.ms-powerpoint" },
            { ".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { ".rtf", "application/rtf" },
            { ".txt", "text/plain" },
            { ".csv", "text/csv" },
            { ".htm", "text/html" },
            { ".html", "text/html" },
            { ".xml", "application/xml" },
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".png", "image/png" },
            { ".gif", "image/gif" },
            { ".tif", "image/tiff" },
            { ".tiff", "image/tiff" },
            { ".zip", "application/zip" },
            { ".msg", "application/vnd.ms-outlook" },
            { ".eml", "message/rfc822" }
        };

        /// <summary>
        /// Extensions IsWordFile accepts, compared case-insensitively.
        /// </summary>
        private static readonly string[] wordExtensions = { ".doc", ".docx", ".docm", ".dot", ".dotx", ".dotm", ".rtf" };

        public static AddinModule CurrentModule
        {
            get { return AddinModule.CurrentInstance; }
        }

        public static string DefaultFolderPath
        {
            // Each read creates the folder if it is missing (CreateDirectory does nothing when it
            // exists) and returns its full path, so callers can write straight into it.
            get { return Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evtenix")).FullName; }
        }

        public static string TempFolderPath
        {
            get { return Directory.CreateDirectory(Path.Combine(DefaultFolderPath, "Temp")).FullName; }
        }

        public static void ClearTempFolder()
        {
            try
            {
                DirectoryInfo temp = new DirectoryInfo(TempFolderPath);
                // Files go first, then each subfolder recursively. Every deletion is tried and
                // logged on its own, so one locked item does not stop the rest.
                RemoveFiles(temp.GetFiles().Select(f => f.FullName).ToArray());
                foreach (DirectoryInfo dir in temp.GetDirectories())
                {
                    try { dir.Delete(true); }
                    catch (Exception ex) { AddinManager.Log.AddException("Utils.ClearTempFolder", ex); }
                }
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("Utils.ClearTempFolder", ex);
            }
        }

        public static void RemoveFiles(params string[] filePaths)
        {
            foreach (string filePath in filePaths)
            {
                try
                {
                    // Missing paths are skipped silently. The attribute reset clears read-only, on
                    // which File.Delete would fail.
                    if (File.Exists(filePath))
                    {
                        File.SetAttributes(filePath, FileAttributes.Normal);
                        File.Delete(filePath);
                    }
                }
                catch (Exception ex)
                {
                    AddinManager.Log.AddException("Utils.RemoveFiles", ex);
                }
            }
        }

        public static byte[] ReadFile(string filePath)
        {
            // FileShare.ReadWrite lets this read a file that another process still holds open for
            // writing; the whole file is buffered in memory.
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        public static bool IsWordFile(string filePath)
        {
            // GetExtension gives an empty string for a name without a dot, and null only for a
            // null path, which the ?? turns into a non-match. For example, "Report.DOCX" matches
            // through its ".DOCX".
            return wordExtensions.Contains(Path.GetExtension(filePath) ?? string.Empty, StringComparer.OrdinalIgnoreCase);
        }

        public static string GetContentType(string fileName)
        {
            string contentType;
            // Example: "scan.PDF" gives application/pdf, while "data.tar.gz" is looked up by ".gz"
            // and gets application/octet-stream.
            return contentTypes.TryGetValue(Path.GetExtension(fileName) ?? string.Empty, out contentType) ? contentType : "application/octet-stream";
        }

        // milliseconds since 1970 (UTC): names an uploaded blob
        public static string GetTimestamp()
        {
            // The cast to long drops the fraction of a millisecond; the invariant culture keeps
            // the text the same on every machine.
            return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString(CultureInfo.InvariantCulture);
        }

        // The "errors" of a sharing/serving/consent/filing answer: a text, a list of {status, title, detail}
        // or an object of field name -> messages; returns its lines, empty when it holds none.
        public static string GetStringErrorFromJSONError(object errors)
        {
            if (errors == null) return string.Empty;
            List<string> lines = new List<string>();
            // A value that isn't already a JToken, such as a string or a list, is converted first;
            // lines that come out blank are dropped.
            collectErrors(errors as JToken ?? JToken.FromObject(errors), null, lines);
            return string.Join(Environment.NewLine, lines.Where(l => !string.IsNullOrWhiteSpace(l)));
        }

        /// <summary>
        /// Walks the token depth-first, passing down the nearest property name as field. For
        /// example, {"email":["is invalid"],"name":"blank"} yields "email is invalid" and "name
        /// blank", and a plain "Oops" yields "Oops".
        /// </summary>
        private static void collectErrors(JToken token, string field, List<string> lines)
        {
            if (token.Type == JTokenType.Array)
            {
                foreach (JToken child in token) collectErrors(child, field, lines);
            }
            else if (token.Type == JTokenType.Object)
            {
                JObject obj = (JObject)token;
                // An object with a title or detail counts as one error, written "title: detail" or
                // just whichever part is non-empty, e.g. "Invalid: Too large". Its other fields,
                // such as status, are ignored.
                if (obj["title"] != null || obj["detail"] != null)
                {
                    lines.Add(string.Join(": ", new[] { (string)obj["title"], (string)obj["detail"] }.Where(s => !string.IsNullOrEmpty(s))));
                    return;
                }
                // Nested objects pass the inner property name on, so {"a":{"b":"x"}} gives "b x",
                // not "a b x".
                foreach (JProperty property in obj.Properties()) collectErrors(property.Value, property.Name, lines);
            }
            else if (token.Type != JTokenType.Null)
            {
                // Null values add nothing. Other scalars are written by JToken.ToString, with the
                // field name first when there is one.
                lines.Add(string.IsNullOrEmpty(field) ? token.ToString() : field + " " + token);
            }
        }

        public static string DateToString(DateTime date)
        {
            // "o" is the round-trip format: it keeps fractional seconds and marks UTC values with
            // Z or local values with their offset. StringToDate's RoundtripKind reads these back
            // with the same Kind.
            return date.ToString("o", CultureInfo.InvariantCulture);
        }

        public static DateTime StringToDate(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public static int GetStringWidth(Control control, string text)
        {
            // Width in pixels as GDI would draw the text in the control's current font.
            return TextRenderer.MeasureText(text, control.Font).Width;
        }

        public static MailItemStatus GetProcessingStatus(MailItemStatus status)
        {
            // Maps a requested status to its in-progress one; statuses already in progress, done
            // or outside the five kinds come back unchanged.
            switch (status)
            {
                case MailItemStatus.Share: return MailItemStatus.Sharing;
                case MailItemStatus.LargeShare: return MailItemStatus.LargeSharing;
                case MailItemStatus.Serve: return MailItemStatus.Serving;
                case MailItemStatus.Consent: return MailItemStatus.ConsentInProgress;
                case MailItemStatus.File: return MailItemStatus.Filling;
                default: return status;
            }
        }

        public static MailItemStatus GetCompleteStatus(MailItemStatus status)
        {
            // Accepts both the requested and the in-progress status of a kind, so either stage
            // maps to the done status; others come back unchanged.
            switch (status)
            {
                case MailItemStatus.Share: case MailItemStatus.Sharing: return MailItemStatus.Shared;
                case MailItemStatus.LargeShare: case MailItemStatus.LargeSharing: return MailItemStatus.LargeShared;
                case MailItemStatus.Serve: case MailItemStatus.Serving: return MailItemStatus.Served;
                case MailItemStatus.Consent: case MailItemStatus.ConsentInProgress: return MailItemStatus.ConsentDone;
                case MailItemStatus.File: case MailItemStatus.Filling: return MailItemStatus.Filed;
                default: return status;
            }
        }

        // PR_ICON_INDEX values: unsent mail while a draft, submitted while processing, then by kind
        public static int GetIconForStatus(MailItemStatus status)
        {
            // Statuses outside the five kinds return -1. The done statuses split into three
            // values, with ConsentDone apart from the rest.
            switch (status)
            {
                case MailItemStatus.Share: case MailItemStatus.LargeShare: case MailItemStatus.Serve:
                case MailItemStatus.Consent: case MailItemStatus.File:
                    return 0x103;
                case MailItemStatus.Sharing: case MailItemStatus.LargeSharing: case MailItemStatus.Serving:
                case MailItemStatus.ConsentInProgress: case MailItemStatus.Filling:
                    return 0x102;
                case MailItemStatus.Shared: case MailItemStatus.LargeShared:
                    return 0x106;
                case MailItemStatus.ConsentDone:
                    return 0x104;
                case MailItemStatus.Served: case MailItemStatus.Filed:
                    return 0x108;
                default:
                    return -1;
            }
        }

        public static string GetStatusSubject(MailItemStatus status)
        {
            // Only requested statuses have a subject, LargeShare sharing Share's; every later
            // status gets an empty string.
            switch (status)
            {
                case MailItemStatus.Share: case MailItemStatus.LargeShare: return strings.SubjectShare;
                case MailItemStatus.Serve: return strings.SubjectServe;
                case MailItemStatus.Consent: return strings.SubjectConsent;
                case MailItemStatus.File: return strings.SubjectFile;
                default: return string.Empty;
            }
        }

        public static string GetStatusDescription(MailItemStatus status)
        {
            switch (status)
            {
                // All five requested statuses share one description, while in-progress and done
                // statuses are described per kind, with large share using the share texts.
                case MailItemStatus.Share: case MailItemStatus.LargeShare: case MailItemStatus.Serve:
                case MailItemStatus.Consent: case MailItemStatus.File:
                    return strings.StatusShare;
                case MailItemStatus.Sharing: case MailItemStatus.LargeSharing: return strings.StatusSharing;
                case MailItemStatus.Shared: case MailItemStatus.LargeShared: return strings.StatusShared;
                case MailItemStatus.Serving: return strings.StatusServing;
                case MailItemStatus.Served: return strings.StatusServed;
                case MailItemStatus.ConsentInProgress: return strings.StatusConsentInProgress;
                case MailItemStatus.ConsentDone: return strings.StatusConsentDone;
                case MailItemStatus.Filling: return strings.StatusFiling;
                case MailItemStatus.Filed: return strings.StatusFiled;
                default: return string.Empty;
            }
        }

        public static Color GetStatusColor(MailItemStatus status)
        {
            // In-progress statuses get an orange, done ones a green, and requested or unknown ones
            // silver.
            switch (status)
            {
                case MailItemStatus.Sharing: case MailItemStatus.LargeSharing: case MailItemStatus.Serving:
                case MailItemStatus.ConsentInProgress: case MailItemStatus.Filling:
                    return Color.FromArgb(240, 173, 78);
                case MailItemStatus.Shared: case MailItemStatus.LargeShared: case MailItemStatus.Served:
                case MailItemStatus.ConsentDone: case MailItemStatus.Filed:
                    return Color.FromArgb(92, 184, 92);
                default:
                    return Color.Silver;
            }
        }

        public static Image GetBigStatusImage(MailItemStatus status)
        {
            // Share, LargeShare and any status outside the other three kinds fall to the share
            // image.
            switch (status)
            {
                case MailItemStatus.Serve: case MailItemStatus.Serving: case MailItemStatus.Served:
                    return AddinSettings.Notification64;
                case MailItemStatus.Consent: case MailItemStatus.ConsentInProgress: case MailItemStatus.ConsentDone:
                    return AddinSettings.Consent64;
                case MailItemStatus.File: case MailItemStatus.Filling: case MailItemStatus.Filed:
                    return AddinSettings.File64;
                default:
                    return AddinSettings.Share64;
            }
        }

        public static string GetRibbonButtonCaption(MailItemStatus status)
        {
            // Unlike GetRibbonButtonImage, the large-share kind has its own caption here, while
            // its image is the share one.
            switch (status)
            {
                case MailItemStatus.LargeShare: case MailItemStatus.LargeSharing: case MailItemStatus.LargeShared: return strings.ButtonLargeShare;
                case MailItemStatus.Serve: case MailItemStatus.Serving: case MailItemStatus.Served: return strings.ButtonServe;
                case MailItemStatus.Consent: case MailItemStatus.ConsentInProgress: case MailItemStatus.ConsentDone: return strings.ButtonConsent;
                case MailItemStatus.File: case MailItemStatus.Filling: case MailItemStatus.Filed: return strings.ButtonFile;
                default: return strings.ButtonShare;
            }
        }

        public static Image GetRibbonButtonImage(MailItemStatus status)
        {
            switch (status)
            {
                case MailItemStatus.Serve: case MailItemStatus.Serving: case MailItemStatus.Served: return AddinSettings.Notification32;
                case MailItemStatus.Consent: case MailItemStatus.ConsentInProgress: case MailItemStatus.ConsentDone: return AddinSettings.Consent32;
                case MailItemStatus.File: case MailItemStatus.Filling: case MailItemStatus.Filed: return AddinSettings.File32;
                default: return AddinSettings.Share32;
            }
        }
    }
}
