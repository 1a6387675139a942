using System.Collections.Generic;
using Xunit;
using ZalraLixOnline.Transfer;

public class OnlineTransferTests
{
    [Fact]
    public void UploadMessageIsWrittenAndReadBack()
    {
        var collection = new Collection();
        collection.Details.Name = "Finale";
        collection.Details.ID = 7;
        collection.Effects.Add(new Effect("<Effect><General><Name>Peony</Name><Author>Ann</Author></General></Effect>", new byte[] { 1, 2, 3 }));
        var message = new UploadCollectionMessage { Collection = collection };

        // The message goes to its text code and back; the collection's name, ID, effect thumbnail
        // bytes and the name and author inside the effect's XML must all survive.
        UploadCollectionMessage back = UploadCollectionMessage.FromCode(message.ToCode());

        Assert.Equal("Finale", back.Collection.Details.Name);
        Assert.Equal(7, back.Collection.Details.ID);
        Assert.Equal(new byte[] { 1, 2, 3 }, back.Collection.Effects[0].Thumbnail);
        string name, author;
        back.Collection.Effects[0].GetID(out name, out author);
        Assert.Equal("Peony", name);
        Assert.Equal("Ann", author);
    }

    [Fact]
    public void ReadingAnotherMessageTypeFails()
    {
        // A download message's code must throw when read as an upload, not come back as an empty
        // upload.
        string code = new DownloadCollectionMessage().ToCode();
        Assert.Throws<System.InvalidOperationException>(() => UploadCollectionMessage.FromCode(code));
    }
}
