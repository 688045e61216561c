/*
 * Tests two shared helpers: Secure.DecryptString and the LanguageConvertor letter conversions. The
 * decryption test encrypts a known text with .NET Aes defaults and a fixed key and IV, then checks
 * that DecryptString gets the same text back. Input that is not Base64 gives an error text instead
 * of an exception. The convertors map letters in both directions and pass null through.
 */
using System.Security.Cryptography;
using System.Text;
using Torleza.Modules.Shared.Security;
using Torleza.Modules.Shared.Utilities;

namespace Torleza.Tests.Shared
{
    public class SharedTests
    {
        [Fact]
        public void DecryptString_reads_a_text_encrypted_with_the_code_key()
        {
            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes( "REPLACE_ME_KEY16" );
            aes.IV = new byte[16];
            var plain = Encoding.UTF8.GetBytes( "سلام 123" );
            // The ciphertext is Base64-encoded because DecryptString takes Base64 text.
            var cipher = Convert.ToBase64String( aes.CreateEncryptor().TransformFinalBlock( plain, 0, plain.Length ) );

            Assert.Equal( "سلام 123", new Secure().DecryptString( cipher ) );
        }

        [Fact]
        public void DecryptString_answers_bad_input_with_an_error_text()
        {
            // Text that is not valid Base64 does not throw; DecryptString returns a string
            // beginning with this prefix.
            Assert.StartsWith( "Application Error : ", new Secure().DecryptString( "not base64!" ) );
        }

        [Fact]
        public void The_convertors_turn_persian_and_arabic_letters_into_each_other()
        {
            Assert.Equal( "كيك", LanguageConvertor.ArabicConvertor( "کیک" ) );
            Assert.Equal( "کیک", LanguageConvertor.PersianConvertor( "كيك" ) );
            // A null input comes back as null rather than causing an exception.
            Assert.Null( LanguageConvertor.ArabicConvertor( null ) );
        }
    }
}
