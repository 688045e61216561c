/*
 * Decrypts a Base64 string with AES in its default CBC mode and PKCS7 padding, using a fixed key
 * and a new 16-byte IV, and returns the plaintext or an error text instead of throwing.
 */
using System.Security.Cryptography;
using System.Text;

namespace Torleza.Modules.Shared.Security
{
    public class Secure
    {
        public string DecryptString( string text )
        {
            try
            {
                //  این رشته را مثل دیکد کردن کدهای تولید شده در سمت سپیدار باشد  
                var key = "REPLACE_ME_KEY16";


                byte[] iv = new byte[16];
                byte[] array = Convert.FromBase64String( text );

                using ( Aes aes = Aes.Create() )
                {
                    // Aes accepts only 16-, 24- or 32-byte keys, so the UTF-8 length of the key
                    // string must be one of these, or this setter throws into the catch.
                    aes.Key = Encoding.UTF8.GetBytes( key );
                    aes.IV = iv;

                    ICryptoTransform decryptor = aes.CreateDecryptor( aes.Key, aes.IV );

                    using ( MemoryStream memoryStream = new MemoryStream( array ) )
                    {
                        using ( CryptoStream cryptoStream = new CryptoStream( memoryStream, decryptor, CryptoStreamMode.Read ) )
                        {
                            using ( StreamReader streamReader = new StreamReader( cryptoStream ) )
                            {
                                return streamReader.ReadToEnd();
                            }
                        }
                    }
                }
            }


            catch ( Exception ex )
            {

                // Any failure, such as input that is not Base64 or bad padding from a mismatched
                // key, comes back as this prefixed message, so callers can tell failure from
                // plaintext only by the prefix.
                return "Application Error : " + ex.Message;

            }

        }
    }
}
