/*
 * Three static routines that transform a MemoryStream with the constant key p. crypt and decrypt
 * apply a reversible byte-wise shift in place, while decrypt_rij runs Rijndael decryption and
 * returns a new stream.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class LocalCrypt
{
    // key для шифрования
    private const string p = "PLACEHOLDER_KEY!";

    /// <summary>
    /// Overwrites the stream in place. It rewinds to 0, writes back one byte per input byte, and
    /// rewinds again for the reader. Each byte gets the key character at index j modulo the key
    /// length added to it, wrapping modulo 256. For example, 250 with a key byte of 10 becomes 4.
    /// </summary>
    public static void crypt(MemoryStream stream)
    {
        // подготовка паролей
        char[] l = p.ToCharArray();
        byte[] b = stream.ToArray();
        int i = 0;
        stream.Position = 0;

        byte carry = 0;

        // проходим по всему блоку байт
        for (int j = 0; j < b.Length; j++)
        {
            byte pass = (byte) l[i%l.Length];

            byte encByte = (byte) (b[j] + pass + carry);
            stream.WriteByte(encByte);

            i++;
        }

        stream.Position = 0;
    }

    public static void decrypt(MemoryStream stream)
    {
        // подготовка паролей
        char[] l = p.ToCharArray();
        byte[] b = stream.ToArray();
        int i = 0;
        stream.Position = 0;

        int carry = 0;

        // проходим по всему блоку байт
        for (int j = 0; j < b.Length; j++)
        {
            byte pass = (byte) l[i%l.Length];

            // Adding 512 keeps the int result positive before the byte cast wraps it. Reversing
            // the example above gives 4 + 512 − 10 = 506, which wraps to 250.
            byte dectByte = (byte) (b[j] + 512 - pass - carry);
            stream.WriteByte(dectByte);

            i++;
        }

        stream.Position = 0;
    }

    public static MemoryStream decrypt_rij(MemoryStream stream)
    {
        stream.Position = 0;

        byte[] encryptedBytes = stream.ToArray();

        // The key and IV are the UTF-8 bytes of p. FlushFinalBlock strips the padding and throws
        // CryptographicException when the input is not valid ciphertext for this key. The input
        // stream's bytes are left unchanged.
        RijndaelManaged com = new RijndaelManaged();
        com.Mode = CipherMode.ECB;
        com.Key = Encoding.UTF8.GetBytes(p);
        com.IV = Encoding.UTF8.GetBytes(p);

        using (MemoryStream output = new MemoryStream())
        {
            using (var decryptor = new CryptoStream(output,
                                                    com.CreateDecryptor(),
                                                    CryptoStreamMode.Write))
            {
                // Write the encrypted buffer through the
                // decryptor and into the output buffer.
                decryptor.Write(encryptedBytes, 0,
                                encryptedBytes.Length);
                decryptor.FlushFinalBlock();

                // Get the output buffer's array.
                return new MemoryStream(output.ToArray());
            }
        }
    }
}
