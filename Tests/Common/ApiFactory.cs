/*
 * Hosts the real API in memory for tests, giving each factory instance its own temporary database
 * folder so test classes do not share data. Client lazily creates one HttpClient carrying a Bearer
 * token from TokenMaker, and PostAsync sends JSON bodies through it. The token is built from the
 * running host's Jwt settings and Defaults:UserRef. Dispose shuts the host down and then removes
 * the folder.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Torleza.Stubs.SignIn;

namespace Torleza.Tests
{
    // The real program over the SQL Server stand-in in a fresh folder, called with a token as the sign-in stand-in makes it.
    public class ApiFactory : WebApplicationFactory<Program>
    {
        private readonly string _folder = Path.Combine( Path.GetTempPath(), "torleza-tests-" + Guid.NewGuid().ToString( "N" ) );
        private HttpClient? _client;

        /// <summary>
        /// The setting is applied before Program reads its configuration, so Program takes the
        /// SqlServerStandIn branch with this folder.
        /// </summary>
        protected override void ConfigureWebHost( IWebHostBuilder builder ) => builder.UseSetting( "Database:StandIn", _folder );

        /// <summary>
        /// Created on first use and reused for every later call without a client of its own.
        /// </summary>
        public HttpClient Client => _client ??= SignedIn();

        private HttpClient SignedIn()
        {
            var client = CreateClient();
            // The host's own configuration supplies the issuer, audience and key, so the token
            // matches what the JWT middleware validates.
            var configuration = Services.GetRequiredService<IConfiguration>();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue( "Bearer",
                TokenMaker.Make( configuration["Jwt:Issuer"]!, configuration["Jwt:Audience"]!, configuration["Jwt:Key"]!, configuration["Defaults:UserRef"]! ) );
            return client;
        }

        public async Task<(HttpStatusCode Status, JsonElement Body)> PostAsync( string route, object? body, HttpClient? client = null )
        {
            var response = await ( client ?? Client ).PostAsJsonAsync( route, body );
            var text = await response.Content.ReadAsStringAsync();
            // A body that does not start with '{', such as an empty one, yields a default
            // JsonElement whose ValueKind is Undefined. Clone makes the element independent of the
            // parsed document.
            return (response.StatusCode, !text.StartsWith( '{' ) ? default : JsonDocument.Parse( text ).RootElement.Clone());
        }

        protected override void Dispose( bool disposing )
        {
            // The host is disposed first, so no request can still be using the folder when it is
            // deleted with everything in it.
            base.Dispose( disposing );
            if ( Directory.Exists( _folder ) ) Directory.Delete( _folder, true );
        }
    }
}
