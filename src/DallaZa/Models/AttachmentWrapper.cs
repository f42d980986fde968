/*
 * Wraps an Outlook attachment or a file on disk, loads its content into Bytes, optionally
 * stripping document metadata first, and builds a multipart/form-data upload body from it. Data
 * flows from a constructor (or a later FillBytes call) into a uniquely named copy in
 * Utils.TempFolderPath, then through tryClearMetadata, and back into Bytes, after which the
 * temporary copy is deleted. Metadata is cleared with the Open XML SDK when the file is a zip
 * package, and otherwise through Word automation over COM. GetFormData reads Bytes, so content
 * must be filled before a body is built; equality depends only on FileName and Index.
 */
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Linq;

namespace DallaZa
{
    public class AttachmentWrapper
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string DisplayName { get; set; }
        public bool Selected { get; set; }
        public bool ClearMetadata { get; set; }
        public int Index { get; set; }
        public byte[] Bytes { get; set; }
        public string DocumentID { get; set; }
        public long Size { get; set; }

        /// <summary>
        /// Leaves every field at the defaults from defaultInit; FilePath stays empty, so
        /// FillBytes() without a path only logs a missing file until a path is set.
        /// </summary>
        public AttachmentWrapper()
        {
            defaultInit();
        }

        /// <summary>
        /// Copies the identifying fields from the Outlook attachment; FilePath stays empty because
        /// only the bytes, not a kept file, are produced. With fullData the attachment is saved,
        /// cleaned and read right away, so Bytes is ready for GetFormData.
        /// </summary>
        public AttachmentWrapper(Attachment attachment, bool fullData, bool clearMetadata)
        {
            defaultInit();

            this.FileName = attachment.FileName;
            this.DisplayName = attachment.DisplayName;
            this.Index = attachment.Index;
            this.ClearMetadata = clearMetadata;
            this.Size = attachment.Size;

            if (fullData)
                FillBytes(attachment);
        }

        /// <summary>
        /// DisplayName and Size are not set here, so DisplayName keeps its default of null and Size
        /// stays 0. With fullData the file at filePath is read, and a copy is cleaned when it lies
        /// outside the temp folder.
        /// </summary>
        public AttachmentWrapper(string fileName, string filePath, int index, bool fullData, bool clearMetadata)
        {
            defaultInit();

            this.FileName = fileName;
            this.Index = index;
            this.FilePath = filePath;
            this.ClearMetadata = clearMetadata;

            if (fullData)
                FillBytes(this.FilePath);
        }

        /// <summary>
        /// Every constructor calls this first so that its own assignments override these values.
        /// Index -1 stands for no position, and ClearMetadata defaults to true.
        /// </summary>
        void defaultInit()
        {
            this.FileName = string.Empty;
            this.FilePath = string.Empty;
            this.Selected = true;
            this.ClearMetadata = true;
            this.Index = -1;
            this.DocumentID = string.Empty;
            this.Bytes = null;
        }

        /// <summary>
        /// Clears metadata in a document that Word already has open: blanks every built-in
        /// property, accepts tracked changes and deletes comments. Each property or comment that
        /// fails is logged and skipped, so a single failure never stops the rest. Every COM object
        /// taken here is released in a finally block.
        /// </summary>
        static void clearMetadataWithWord(Microsoft.Office.Interop.Word.Document document)
        {
            dynamic builtInProperties = null;
            Microsoft.Office.Interop.Word.Comments comments = null;

            try
            {
                builtInProperties = document.BuiltInDocumentProperties;
                int count = 0;

                if (builtInProperties != null)
                {
                    // The property collection is late-bound, so Count and Item are read through
                    // reflection rather than through a typed interface.
                    count = builtInProperties.GetType().InvokeMember("Count",
                        System.Reflection.BindingFlags.GetProperty,
                        null, builtInProperties, new object[] { });

                    // Word collections are 1-based, so indices run from 1 to Count inclusive.
                    for (int propIndex = 1; propIndex <= count; propIndex++)
                    {
                        dynamic property = null;

                        try
                        {
                            property = builtInProperties.GetType().InvokeMember("Item",
                                System.Reflection.BindingFlags.GetProperty,
                                null, builtInProperties, new Object[] { propIndex });

                            if (property != null)
                            {
                                // Setting Value to null blanks the property; read-only properties
                                // throw here and are only logged.
                                property.GetType().InvokeMember("Value",
                                    System.Reflection.BindingFlags.SetProperty,
                                    null, property, new Object[] { null });
                            }
                        }
                        catch (Exception ex)
                        {
                            AddinManager.Log.AddException("AddinManager.clearMetadataWithWord", ex);
                        }
                        finally
                        {
                            if (property != null)
                                Marshal.ReleaseComObject(property);
                            property = null;
                        }
                    }
                }

                document.AcceptAllRevisions();

                comments = document.Comments;
                count = comments.Count;

                // Deletes from the last comment down, because each deletion shifts the indices
                // after it. With 3 comments the loop deletes 3, 2, then 1, whereas counting up
                // would skip comments as the collection shrinks.
                for (int i = count; i >= 1; i--)
                {
                    Microsoft.Office.Interop.Word.Comment comment = null;

                    try
                    {
                        comment = comments[i];
                        comment.Delete();
                    }
                    catch (Exception ex)
                    {
                        AddinManager.Log.AddException("AddinManager.clearMetadataWithWord", ex);
                    }
                    finally
                    {
                        if (comment != null)
                            Marshal.ReleaseComObject(comment);
                        comment = null;
                    }
                }
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("AddinManager.clearMetadataWithWord", ex);
            }
            finally
            {
                if (builtInProperties != null)
                    Marshal.ReleaseComObject(builtInProperties);
                builtInProperties = null;

                if (comments != null)
                    Marshal.ReleaseComObject(comments);
                comments = null;
            }

        }

        /// <summary>
        /// Returns without doing anything unless Utils.IsWordFile accepts the path. Otherwise it
        /// reuses a running Word if one is found, or starts a new one and quits it afterwards,
        /// opens the file, clears it and saves it in place. Any failure is logged, and the file may
        /// then be left unchanged.
        /// </summary>
        static void tryClearWithWord(string filePath)
        {
            if (!Utils.IsWordFile(filePath))
                return;

            dynamic application = null;
            dynamic documents = null;
            dynamic document = null;

            bool closeApplicationOnFinish = false;

            try
            {
                Type wordType = Type.GetTypeFromProgID("Word.Application", false);

                try
                {
                    // Throws when no Word instance is registered as running; the exception is
                    // swallowed so that a new instance is tried next.
                    application = Marshal.GetActiveObject("Word.Application");
                }
                catch (Exception)
                { }

                if (application == null)
                {
                    try
                    {
                        // If the ProgID is not registered, wordType is null and this throws; the
                        // catch then leaves application null and the method returns.
                        application = Activator.CreateInstance(wordType);
                        // Only an instance started here is quit at the end, so a Word session the
                        // user already had open is left running.
                        closeApplicationOnFinish = true;
                    }
                    catch (Exception)
                    { }
                }

                if (application == null)
                    return;

                documents = application.Documents;

                // The positional arguments are FileName, ConfirmConversions, ReadOnly and
                // AddToRecentFiles; opening for writing is required for the save on Close to
                // change the file.
                document = documents.Open(filePath, true, false, false);
                if (document == null)
                    return;

                clearMetadataWithWord(document);

                // Closing with wdSaveChanges writes the cleared document back over filePath, which
                // is the file that FillBytes reads next.
                document.GetType().InvokeMember("Close",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, document, new object[] { Microsoft.Office.Interop.Word.WdSaveOptions.wdSaveChanges });
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("AddinManager.tryClearWithWord clear metadata", ex);
            }
            finally
            {
                // the Word started here is quit however the clearing ended
                try
                {
                    if (closeApplicationOnFinish && application != null)
                        application.GetType().InvokeMember("Quit",
                            System.Reflection.BindingFlags.InvokeMethod,
                            null, application, new object[] { });
                }
                catch (Exception ex)
                {
                    AddinManager.Log.AddException("AddinManager.tryClearWithWord quit", ex);
                }

                if (application != null)
                    Marshal.ReleaseComObject(application);
                application = null;

                if (documents != null)
                    Marshal.ReleaseComObject(documents);
                documents = null;

                if (document != null)
                    Marshal.ReleaseComObject(document);
                document = null;
            }
        }

        /// <summary>
        /// Accepts tracked changes directly in the XML: formatting-change records and deleted
        /// content are dropped, and inserted runs are unwrapped into plain runs. Any exception is
        /// logged and the remaining steps are skipped, leaving the document partly processed.
        /// </summary>
        static void acceptAllRevisions(DocumentFormat.OpenXml.Packaging.WordprocessingDocument document)
        {
            try
            {
                var body = document.MainDocumentPart.Document.Body;

                // ToList takes a snapshot before any element is removed, because changing the tree
                // while enumerating Descendants would break the enumeration.
                foreach (var paragraphPropertiesChange in body.Descendants<DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesChange>().Cast<DocumentFormat.OpenXml.OpenXmlElement>().ToList())
                    paragraphPropertiesChange.Remove();

                var elementsToDelete = body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Deleted>().Cast<DocumentFormat.OpenXml.OpenXmlElement>().ToList();
                elementsToDelete.AddRange(body.Descendants<DocumentFormat.OpenXml.Wordprocessing.DeletedRun>().Cast<DocumentFormat.OpenXml.OpenXmlElement>().ToList());
                elementsToDelete.AddRange(body.Descendants<DocumentFormat.OpenXml.Wordprocessing.DeletedMathControl>().Cast<DocumentFormat.OpenXml.OpenXmlElement>().ToList());

                // Removing the deletion markup removes the text they hold as well, which is what
                // accepting a deletion means.
                foreach (var element in elementsToDelete)
                    element.Remove();

                var elementsToFix = body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Inserted>().Cast<DocumentFormat.OpenXml.OpenXmlElement>().ToList();
                elementsToFix.AddRange(body.Descendants<DocumentFormat.OpenXml.Wordprocessing.InsertedRun>().Cast<DocumentFormat.OpenXml.OpenXmlElement>().ToList());
                elementsToFix.AddRange(body.Descendants<DocumentFormat.OpenXml.Wordprocessing.InsertedMathControl>().Cast<DocumentFormat.OpenXml.OpenXmlElement>().ToList());

                // Each Run child is copied out after the wrapper in order, and then the wrapper is
                // removed. For an insertion with runs A and B, A is placed after the wrapper, B
                // after A's copy, and the result is A, B with no insertion markup. Non-run
                // children are removed along with the wrapper.
                foreach (var element in elementsToFix)
                {
                    DocumentFormat.OpenXml.OpenXmlElement lastCopy = element;
                    foreach (var child in element.Elements<DocumentFormat.OpenXml.Wordprocessing.Run>())
                    {
                        // lastCopy starts as the wrapper itself, so the first run is inserted
                        // after the wrapper in either branch.
                        if (child == element.FirstChild)
                            lastCopy = element.InsertAfterSelf(new DocumentFormat.OpenXml.Wordprocessing.Run(child.OuterXml));
                        else
                            lastCopy = lastCopy.InsertAfterSelf(new DocumentFormat.OpenXml.Wordprocessing.Run(child.OuterXml));
                    }

                    element.RemoveAttribute("rsidR", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                    element.RemoveAttribute("rsidRPr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                    element.Remove();
                }
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("AddinManager.acceptAllRevisions clear metadata", ex);
            }
        }

        /// <summary>
        /// Returns early when the document has no comments part. It removes every comment from the
        /// comments part and then any range start, range end and reference marks in the body whose
        /// ids match, saving each part after it changes.
        /// </summary>
        static void removeAllComments(DocumentFormat.OpenXml.Packaging.WordprocessingDocument document)
        {
            try
            {
                var commentPart = document.MainDocumentPart.WordprocessingCommentsPart;

                if (commentPart == null)
                    return;

                var comments = commentPart.Comments.Elements<DocumentFormat.OpenXml.Wordprocessing.Comment>().ToList();

                // comments is already a materialized list, so these ids are still available after
                // the elements below are removed from the tree.
                var commentIds = comments.Select(r => r.Id.Value);

                foreach (var comment in comments)
                    comment.Remove();

                commentPart.Comments.Save();

                var mainDocument = document.MainDocumentPart.Document;
                
                foreach (var commentRangeStart in mainDocument.Descendants<DocumentFormat.OpenXml.Wordprocessing.CommentRangeStart>().Where(c => commentIds.Contains(c.Id.Value)).ToList())
                    commentRangeStart.Remove();

                foreach (var commentEnd in mainDocument.Descendants<DocumentFormat.OpenXml.Wordprocessing.CommentRangeEnd>().Where(c => commentIds.Contains(c.Id.Value)).ToList())
                    commentEnd.Remove();

                foreach (var commentReference in mainDocument.Descendants<DocumentFormat.OpenXml.Wordprocessing.CommentReference>().Where(c => commentIds.Contains(c.Id.Value)).ToList())
                    commentReference.Remove();

                mainDocument.Save();
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("AddinManager.removeAllComments clear metadata", ex);
            }
        }

        // only a zip with [Content_Types].xml is opened as a package: Mono's System.IO.Packaging would turn any other file into an empty one
        static bool isPackage(string filePath)
        {
            // The ZipArchive takes ownership of the file stream and closes it when disposed. A
            // file that is not a zip makes the constructor throw, and tryClearMetadata treats that
            // throw as a signal to fall back to Word.
            using (System.IO.Compression.ZipArchive zip = new System.IO.Compression.ZipArchive(File.OpenRead(filePath)))
                return zip.GetEntry("[Content_Types].xml") != null;
        }

        /// <summary>
        /// Tries the Open XML path first and uses Word only when that path is not completed.
        /// Non-packages, files that fail to open, and exceptions thrown while properties are being
        /// set all leave useWord true.
        /// </summary>
        void tryClearMetadata(string filePath)
        {
            bool useWord = true;

            try
            {
                if (isPackage(filePath))
                using (DocumentFormat.OpenXml.Packaging.WordprocessingDocument mydoc = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(filePath, true))
                {
                    // Setting each core property to null removes it from docProps/core.xml instead
                    // of leaving an empty value.
                    mydoc.PackageProperties.Category = null;
                    mydoc.PackageProperties.ContentStatus = null;
                    mydoc.PackageProperties.ContentType = null;
                    mydoc.PackageProperties.Created = null;
                    mydoc.PackageProperties.Creator = null;
                    mydoc.PackageProperties.Description = null;
                    mydoc.PackageProperties.Identifier = null;
                    mydoc.PackageProperties.Keywords = null;
                    mydoc.PackageProperties.Language = null;
                    mydoc.PackageProperties.LastModifiedBy = null;
                    mydoc.PackageProperties.LastPrinted = null;
                    mydoc.PackageProperties.Modified = null;
                    mydoc.PackageProperties.Revision = null;
                    mydoc.PackageProperties.Subject = null;
                    mydoc.PackageProperties.Title = null;
                    mydoc.PackageProperties.Version = null;

                    if (mydoc.ExtendedFilePropertiesPart != null) // a document without docProps/app.xml still has its revisions and comments cleared
                    {
                        mydoc.ExtendedFilePropertiesPart.Properties.Company = null;
                        mydoc.ExtendedFilePropertiesPart.Properties.Manager = null;
                    }

                    // Both helpers catch and log their own errors, so a failure inside them does
                    // not bring in Word; useWord is still set to false.
                    acceptAllRevisions(mydoc);
                    removeAllComments(mydoc);

                    useWord = false;
                }
            }
            catch (Exception)
            { }

            if (useWord)
                tryClearWithWord(filePath);
        }

        /// <summary>
        /// Falls back to ".doc" when FileName has no extension, so "report" gives ".doc" while
        /// "report.docx" gives ".docx". The temp copy then carries an extension that
        /// Utils.IsWordFile and Word can recognise.
        /// </summary>
        public string GetExtension()
        {
            string result = Path.GetExtension(this.FileName);
            if (string.IsNullOrEmpty(result))
                result = ".doc";

            return result;
        }

        /// <summary>
        /// Saves the attachment under a new GUID name in the temp folder and records the path only
        /// if the file actually appears. No metadata is cleared, and the file is kept so that
        /// FillBytes() can read it later.
        /// </summary>
        public void SaveAsFile(Attachment attachment)
        {
            try
            {
                string extension = GetExtension();

                string fileName = Guid.NewGuid().ToString() + extension;
                string filePath = Path.Combine(Utils.TempFolderPath, fileName);

                // The GUID name makes a clash unlikely, but any file already at that path is
                // removed first so the save starts from a clean slate.
                Utils.RemoveFiles(filePath);

                attachment.SaveAsFile(filePath);

                if (!File.Exists(filePath))
                {
                    AddinManager.Log.AddMessage("AttachmentWrapper.SaveAsFile(attachment) filePath file doesn't exists - " + filePath);
                    return;
                }

                this.FilePath = filePath;
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("AttachmentWrapper.SaveAsFile(attachment)", ex);
            }
        }

        /// <summary>
        /// Saves the attachment to a temporary copy, cleans it when ClearMetadata is set, reads it
        /// into Bytes and deletes the copy. If the save produces no file, Bytes keeps its previous
        /// value, which is null after construction.
        /// </summary>
        public void FillBytes(Attachment attachment)
        {
            try
            {
                string extension = GetExtension();

                string fileName = Guid.NewGuid().ToString() + extension;
                string filePath = Path.Combine(Utils.TempFolderPath, fileName);

                Utils.RemoveFiles(filePath);

                attachment.SaveAsFile(filePath);

                if (!File.Exists(filePath))
                {
                    AddinManager.Log.AddMessage("AttachmentWrapper.FillBytes(attachment) filePath file doesn't exists - " + filePath);
                    return;
                }

                if (this.ClearMetadata)
                    tryClearMetadata(filePath);

                this.Bytes = Utils.ReadFile(filePath);

                Utils.RemoveFiles(filePath);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("AttachmentWrapper.FillBytes(attachment)", ex);
            }
        }

        /// <summary>
        /// Uses the path set by the path constructor or by SaveAsFile; an empty FilePath fails the
        /// existence check and is only logged.
        /// </summary>
        public void FillBytes()
        {
            FillBytes(this.FilePath);
        }

        /// <summary>
        /// Files outside Utils.TempFolderPath are copied there first so that clearing never changes
        /// the caller's original. A file already in the temp folder is cleaned in place and kept,
        /// because only copies made here are deleted afterwards.
        /// </summary>
        public void FillBytes(string sourceFilePath)
        {
            try
            {
                if (!File.Exists(sourceFilePath))
                {
                    AddinManager.Log.AddMessage("AttachmentWrapper.FillBytes(sourceFilePath) sourceFilePath file doesn't exists - " + sourceFilePath);
                    return;
                }

                string filePath = sourceFilePath;
                // This is an exact string comparison of directory paths, so the same folder
                // written differently counts as outside and is copied.
                if (Path.GetDirectoryName(sourceFilePath) != Utils.TempFolderPath)
                {
                    // The copy takes its extension from FileName, not from sourceFilePath, because
                    // the extension of the copy decides how tryClearMetadata treats it.
                    string extension = GetExtension();

                    string fileName = Guid.NewGuid().ToString() + extension;
                    filePath = Path.Combine(Utils.TempFolderPath, fileName);

                    Utils.RemoveFiles(filePath);

                    File.Copy(sourceFilePath, filePath);
                }

                if (!File.Exists(filePath))
                {
                    AddinManager.Log.AddMessage("AttachmentWrapper.FillBytes(sourceFilePath) filePath file doesn't exists - " + filePath);
                    return;
                }

                if (this.ClearMetadata)
                    tryClearMetadata(filePath);

                this.Bytes = Utils.ReadFile(filePath);

                if (filePath != sourceFilePath)
                    Utils.RemoveFiles(filePath);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("AttachmentWrapper.FillBytes(sourceFilePath)", ex);
            }
        }

        public override string ToString()
        {
            return this.FileName;
        }

        /// <summary>
        /// Two wrappers are equal when FileName and Index match; bytes, paths and flags are
        /// ignored, so the same attachment loaded twice compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is AttachmentWrapper))
                return false;

            if (this.FileName != (obj as AttachmentWrapper).FileName)
                return false;

            if (this.Index != (obj as AttachmentWrapper).Index)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Consistent with Equals, since equal name and index give equal hashes. Index -1 XORed
            // in flips every bit of the name's hash.
            return (this.FileName ?? string.Empty).GetHashCode() ^ this.Index;
        }

        public string GetContentType()
        {
            return Utils.GetContentType(this.FileName);
        }

        /// <summary>
        /// Returns the body and, through contentType, the matching header value. The body is laid
        /// out as the file part, then Bytes, then CRLF, then one part per form value, then the
        /// closing boundary. Bytes must already be filled, because Concat cannot take a null
        /// sequence.
        /// </summary>
        public byte[] GetFormData(out string contentType)
        {
            NameValueCollection values = new NameValueCollection();

            values["document[clear_metadata]"] = this.ClearMetadata ? "true" : "false";

            string fileContentType = Utils.GetContentType(this.FileName);

            if (string.IsNullOrEmpty(fileContentType))
                fileContentType = "application/octet-stream";

            // The boundary is the current tick count in lowercase hex after a run of dashes; a
            // tick count of 255 would end it with "ff".
            string boundary = string.Format("-------------------------{0}", DateTime.Now.Ticks.ToString("x", System.Globalization.CultureInfo.InvariantCulture));
            contentType = string.Format("multipart/form-data; boundary={0}", boundary);

            StringBuilder stringHeader = new StringBuilder();
            StringBuilder stringFooter = new StringBuilder();

            stringHeader.AppendFormat("--{0}\r\n", boundary);
            // The file name is percent-escaped, so "a b.docx" is sent as "a%20b.docx", which keeps
            // quotes and non-ASCII characters out of the header.
            stringHeader.AppendFormat("Content-Disposition: form-data; name=\"{0}\"; {1}\r\n",
                "document[file]", string.Format(System.Globalization.CultureInfo.InvariantCulture, "filename=\"{0}\"", Uri.EscapeDataString(this.FileName)));
            stringHeader.AppendFormat("Content-Type: {0}\r\n\r\n",
                fileContentType);

            // This CRLF ends the binary file content before the next boundary line begins.
            stringFooter.Append("\r\n");

            foreach (string key in values.AllKeys)
            {
                string[] allValues = values.GetValues(key);

                if (allValues != null)
                {
                    foreach (string value in allValues)
                    {
                        stringFooter.AppendFormat("--{0}\r\n", boundary);
                        stringFooter.AppendFormat("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}\r\n",
                            key, value);
                    }
                }
            }

            stringFooter.AppendFormat("--{0}--\r\n", boundary);

            byte[] header = Encoding.UTF8.GetBytes(stringHeader.ToString());
            byte[] footer = Encoding.UTF8.GetBytes(stringFooter.ToString());

            // Header and footer are UTF-8 text around the raw file bytes, which are inserted
            // unchanged.
            return header.Concat(this.Bytes).Concat(footer).ToArray();
        }
    }
}
