// Stand-in for Microsoft.Office.Interop.Word: the types the add-in names; Word never runs here.
namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveOptions { wdPromptToSaveChanges = -2, wdSaveChanges = -1, wdDoNotSaveChanges = 0 }

    public interface Document
    {
        object BuiltInDocumentProperties { get; }
        Comments Comments { get; }
        void AcceptAllRevisions();
    }

    public interface Comments
    {
        int Count { get; }
        Comment this[int Index] { get; }
    }

    public interface Comment
    {
        void Delete();
    }
}
