/*
 * Builds and runs the web API. It registers controllers and binds settings, then picks one
 * database connection factory. Every concrete class in the module assemblies is registered against
 * its interfaces, and JWT bearer authentication is set up. Finally it maps the controllers behind
 * the authentication and authorization middleware. All registrations must be made before
 * builder.Build(), and tests reach this same pipeline through the public partial Program class.
 */
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.IdentityModel.Tokens;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Models;
using Torleza.Modules.Shared.Repositories;
using Torleza.Stubs.SqlServer;

var builder = WebApplication.CreateBuilder( args );

// The controllers' own checks decide which body fields are required.
var mvc = builder.Services.AddControllers( options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true );
builder.Services.Configure<TorlezaSettings>( builder.Configuration );

// When the Database section is absent, `?? new()` lets startup go on with default settings;
// StandIn is then blank, so the SQL factory is chosen with the default ConnectionString.
var database = builder.Configuration.GetSection( "Database" ).Get<DatabaseSettings>() ?? new();
// A non-blank Database:StandIn selects SqlServerStandIn built from that value, and a blank or
// missing one selects SqlDbConnectionFactory. Either way one instance serves every request for the
// life of the host.
builder.Services.AddSingleton<IDbConnectionFactory>( string.IsNullOrWhiteSpace( database.StandIn )
    ? new SqlDbConnectionFactory( database.ConnectionString )
    : new SqlServerStandIn( database.StandIn ) );
builder.Services.AddScoped<IIdGenerationRepository, IdGenerationRepository>();

// Every repository and service of every part: each interface of the parts to the class that implements it.
var parts = mvc.PartManager.ApplicationParts.OfType<AssemblyPart>().Select( p => p.Assembly )
    .Where( a => a.GetReferencedAssemblies().Any( r => r.Name == typeof( IDbConnectionFactory ).Assembly.GetName().Name ) ).ToList();
// Only assemblies that reference the assembly of IDbConnectionFactory count as parts, which keeps
// framework assemblies out. Abstract and nested classes are skipped, and interfaces from outside
// the parts, such as IDisposable, are ignored. When two classes implement one interface, resolving
// it yields the one registered last.
foreach ( var type in parts.SelectMany( a => a.GetTypes() ).Where( t => t.IsClass && !t.IsAbstract && !t.IsNested ) )
    foreach ( var contract in type.GetInterfaces().Where( i => parts.Contains( i.Assembly ) ) )
        builder.Services.AddScoped( contract, type );

var jwt = builder.Configuration.GetSection( "Jwt" );
// Tokens must carry the configured issuer and audience and be signed with HMAC-SHA256 using the
// UTF-8 bytes of Jwt:Key; a token signed with any other algorithm is rejected.
builder.Services.AddAuthentication( JwtBearerDefaults.AuthenticationScheme ).AddJwtBearer( options =>
    options.TokenValidationParameters = new TokenValidationParameters
    {
        ValidIssuer = jwt["Issuer"],
        ValidAudience = jwt["Audience"],
        IssuerSigningKey = new SymmetricSecurityKey( Encoding.UTF8.GetBytes( jwt["Key"]! ) ),
        ValidAlgorithms = new[] { SecurityAlgorithms.HmacSha256 }
    } );
builder.Services.AddAuthorization();
builder.Services.AddEndpointsApiExplorer();
builder.Services.AddSwaggerGen( options => options.EnableAnnotations() );

var app = builder.Build();
app.UseSwagger();
app.UseSwaggerUI();
// Authentication has to run before authorization so the user is known when the endpoint's
// authorization is checked.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();

public partial class Program { }
