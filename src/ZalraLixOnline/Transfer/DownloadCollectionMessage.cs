/*
 * Message holding one Collection; XML conversion comes from TransferObject.
 */
namespace ZalraLixOnline.Transfer
{
    public class DownloadCollectionMessage : TransferObject<DownloadCollectionMessage>
    {
        public Collection Collection { get; set; }
    }
}
