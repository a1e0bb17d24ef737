/*
 * Checks that LocalCrypt's crypt and decrypt undo each other on one stream, and that decrypt_rij
 * reads AES data encrypted in ECB mode with PKCS7 padding.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xunit;

public class LocalCryptTests
{
    private static readonly byte[] Data = Encoding.UTF8.GetBytes("coins=400;fruit_time=3;language=Russian");

    [Fact]
    public void CryptThenDecryptGivesTheBytesBack()
    {
        var stream = new MemoryStream();
        stream.Write(Data, 0, Data.Length);

        // crypt changes the stream's contents in place, so ToArray shows the altered bytes.
        LocalCrypt.crypt(stream);
        Assert.NotEqual(Data, stream.ToArray());

        LocalCrypt.decrypt(stream);
        Assert.Equal(Data, stream.ToArray());
    }

    [Fact]
    public void DecryptRijReadsAes128InEcbMode()
    {
        var aes = Aes.Create();
        // A 16-byte key makes this AES-128.
        aes.Key = Encoding.UTF8.GetBytes("PLACEHOLDER_KEY!");
        var encrypted = aes.EncryptEcb(Data, PaddingMode.PKCS7);

        Assert.Equal(Data, LocalCrypt.decrypt_rij(new MemoryStream(encrypted)).ToArray());
    }
}
