namespace DallaZa
{
    // Stored as its int in the item's "Evtenix-status" user property: keep the order.
    public enum MailItemStatus
    {
        None,
        Share,
        Sharing,
        Shared,
        LargeShare,
        LargeSharing,
        LargeShared,
        Serve,
        Serving,
        Served,
        Consent,
        ConsentInProgress,
        ConsentDone,
        File,
        Filling,
        Filed
    }

    public enum SendingLanguage
    {
        None,
        En,
        Fr
    }

    public enum RecipientType
    {
        To
    }

    public enum AddinEditions
    {
        Default,
        Garnotix,
        Stg
    }
}
