/*
 * Message holding one Collection; XML conversion comes from TransferObject.
 */
namespace ZalraLixOnline.Transfer
{
    public class UploadCollectionMessage : TransferObject<UploadCollectionMessage>
    {
        public Collection Collection { get; set; }
    }
}
