// Stand-in for the outside sign-in service: prints a bearer token signed with the Jwt settings of
// Api/appsettings.json (HS256, issuer, audience, key), for the user that Defaults.UserRef names.
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using Microsoft.IdentityModel.Tokens;

namespace Torleza.Stubs.SignIn
{
    public static class TokenMaker
    {
        public static string Make( string issuer, string audience, string key, string user ) =>
            new JwtSecurityTokenHandler().WriteToken( new JwtSecurityToken( issuer, audience,
                new[] { new Claim( ClaimTypes.NameIdentifier, user ) }, DateTime.UtcNow, DateTime.UtcNow.AddHours( 8 ),
                new SigningCredentials( new SymmetricSecurityKey( Encoding.UTF8.GetBytes( key ) ), SecurityAlgorithms.HmacSha256 ) ) );

        public static void Main( string[] args )
        {
            var folder = new DirectoryInfo( Directory.GetCurrentDirectory() );
            while ( folder != null && !File.Exists( Path.Combine( folder.FullName, "Api", "appsettings.json" ) ) ) folder = folder.Parent;
            if ( folder == null )
            {
                Console.Error.WriteLine( "Api/appsettings.json not found above the current folder" );
                Environment.Exit( 1 );
            }
            using var settings = JsonDocument.Parse( File.ReadAllText( Path.Combine( folder.FullName, "Api", "appsettings.json" ) ) );
            var jwt = settings.RootElement.GetProperty( "Jwt" );
            Console.WriteLine( Make( jwt.GetProperty( "Issuer" ).GetString()!, jwt.GetProperty( "Audience" ).GetString()!,
                jwt.GetProperty( "Key" ).GetString()!, settings.RootElement.GetProperty( "Defaults" ).GetProperty( "UserRef" ).ToString() ) );
        }
    }
}
