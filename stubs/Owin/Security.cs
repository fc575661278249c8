// Stands in for Katana's Microsoft.Owin.Security tickets and token providers (AuthenticationTicket, AuthenticationProperties, ticket protection, Infrastructure).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.Owin.Security
{
    public class AuthenticationTicket
    {
        public AuthenticationTicket(ClaimsIdentity identity, AuthenticationProperties properties)
        {
            Identity = identity;
            Properties = properties ?? new AuthenticationProperties();
        }

        public ClaimsIdentity Identity { get; private set; }

        public AuthenticationProperties Properties { get; private set; }
    }

    /// <summary>IssuedUtc and ExpiresUtc live in Dictionary under ".issued" and ".expires" (round-trip format, UTC).</summary>
    public class AuthenticationProperties
    {
        public AuthenticationProperties()
            : this(null)
        {
        }

        public AuthenticationProperties(IDictionary<string, string> dictionary)
        {
            Dictionary = dictionary ?? new Dictionary<string, string>(StringComparer.Ordinal);
        }

        public IDictionary<string, string> Dictionary { get; private set; }

        public DateTimeOffset? IssuedUtc
        {
            get { return GetDate(".issued"); }
            set { SetDate(".issued", value); }
        }

        public DateTimeOffset? ExpiresUtc
        {
            get { return GetDate(".expires"); }
            set { SetDate(".expires", value); }
        }

        private DateTimeOffset? GetDate(string key)
        {
            string text;
            DateTimeOffset value;
            if (Dictionary.TryGetValue(key, out text) && DateTimeOffset.TryParseExact(text, "o", CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
            {
                return value;
            }
            return null;
        }

        private void SetDate(string key, DateTimeOffset? value)
        {
            if (value.HasValue)
            {
                // Katana stores these dates in RFC 1123 form ("r"), to the whole second. This stub
                // keeps the round-trip form with fractional seconds, so a date written by one is
                // not read by the other.
                Dictionary[key] = value.Value.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture);
            }
            else
            {
                Dictionary.Remove(key);
            }
        }
    }

    public interface ISecureDataFormat<TData>
    {
        string Protect(TData data);

        /// <summary>The data, or default(TData) for anything that was not protected by this format.</summary>
        TData Unprotect(string protectedText);
    }

    /// <summary>
    /// Serializes a ticket (claims, authentication type, properties), encrypts it (AES-256-CBC) and signs it (HMAC-SHA256) with keys
    /// derived from the purpose and a random key made once per process; the text is URL-safe Base64.
    /// </summary>
    public class TicketDataFormat : ISecureDataFormat<AuthenticationTicket>
    {
        private const byte FormatVersion = 1;
        /// <summary>
        /// This key is random and lives only as long as the process, so no ticket survives a
        /// restart or works across servers. Katana's TicketDataFormat wraps an IDataProtector and
        /// serializes with its compressed TicketSerializer, so text protected by either format does
        /// not unprotect with the other.
        /// </summary>
        private static readonly byte[] ProcessKey = NewKey();
        private readonly byte[] _encryptionKey;
        private readonly byte[] _signingKey;

        public TicketDataFormat(string purpose)
        {
            using (var hmac = new HMACSHA256(ProcessKey))
            {
                _encryptionKey = hmac.ComputeHash(Encoding.UTF8.GetBytes("encrypt:" + purpose));
                _signingKey = hmac.ComputeHash(Encoding.UTF8.GetBytes("sign:" + purpose));
            }
        }

        public string Protect(AuthenticationTicket ticket)
        {
            byte[] plain;
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                var identity = ticket.Identity ?? new ClaimsIdentity();
                writer.Write(FormatVersion);
                WriteString(writer, identity.AuthenticationType);
                WriteString(writer, identity.NameClaimType);
                WriteString(writer, identity.RoleClaimType);
                var claims = identity.Claims.ToList();
                writer.Write(claims.Count);
                foreach (var claim in claims)
                {
                    WriteString(writer, claim.Type);
                    WriteString(writer, claim.Value);
                    WriteString(writer, claim.ValueType);
                }
                writer.Write(ticket.Properties.Dictionary.Count);
                foreach (var pair in ticket.Properties.Dictionary)
                {
                    WriteString(writer, pair.Key);
                    WriteString(writer, pair.Value);
                }
                writer.Flush();
                plain = stream.ToArray();
            }
            using (var aes = Aes.Create())
            using (var hmac = new HMACSHA256(_signingKey))
            {
                aes.Key = _encryptionKey;
                aes.GenerateIV();
                byte[] cipher;
                using (var encryptor = aes.CreateEncryptor())
                {
                    cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                }
                var data = aes.IV.Concat(cipher).ToArray();
                var bytes = data.Concat(hmac.ComputeHash(data)).ToArray();
                return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            }
        }

        public AuthenticationTicket Unprotect(string protectedText)
        {
            try
            {
                var text = protectedText.Replace('-', '+').Replace('_', '/');
                var bytes = Convert.FromBase64String(text + new string('=', (4 - text.Length % 4) % 4));
                if (bytes.Length < 16 + 16 + 32)
                {
                    return null;
                }
                var data = bytes.Take(bytes.Length - 32).ToArray();
                byte[] mac;
                using (var hmac = new HMACSHA256(_signingKey))
                {
                    mac = hmac.ComputeHash(data);
                }
                int diff = 0;
                for (int i = 0; i < 32; i++)
                {
                    diff |= mac[i] ^ bytes[data.Length + i];
                }
                if (diff != 0)
                {
                    return null;
                }
                byte[] plain;
                using (var aes = Aes.Create())
                {
                    aes.Key = _encryptionKey;
                    aes.IV = data.Take(16).ToArray();
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        plain = decryptor.TransformFinalBlock(data, 16, data.Length - 16);
                    }
                }
                using (var reader = new BinaryReader(new MemoryStream(plain), Encoding.UTF8))
                {
                    if (reader.ReadByte() != FormatVersion)
                    {
                        return null;
                    }
                    string authenticationType = ReadString(reader), nameType = ReadString(reader), roleType = ReadString(reader);
                    var claims = new List<Claim>();
                    for (int i = reader.ReadInt32(); i > 0; i--)
                    {
                        claims.Add(new Claim(ReadString(reader), ReadString(reader), ReadString(reader)));
                    }
                    var properties = new Dictionary<string, string>(StringComparer.Ordinal);
                    for (int i = reader.ReadInt32(); i > 0; i--)
                    {
                        properties[ReadString(reader)] = ReadString(reader);
                    }
                    return new AuthenticationTicket(new ClaimsIdentity(claims, authenticationType, nameType, roleType), new AuthenticationProperties(properties));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static byte[] NewKey()
        {
            var key = new byte[32];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(key);
            }
            return key;
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            writer.Write(value != null);
            if (value != null)
            {
                writer.Write(value);
            }
        }

        private static string ReadString(BinaryReader reader)
        {
            return reader.ReadBoolean() ? reader.ReadString() : null;
        }
    }
}

namespace Microsoft.Owin.Security.Infrastructure
{
    public abstract class BaseContext
    {
        protected BaseContext(IOwinContext context)
        {
            OwinContext = context;
        }

        public IOwinContext OwinContext { get; private set; }

        public IOwinRequest Request => OwinContext.Request;

        public IOwinResponse Response => OwinContext.Response;
    }

    public class AuthenticationTokenCreateContext : BaseContext
    {
        private readonly ISecureDataFormat<AuthenticationTicket> _format;

        public AuthenticationTokenCreateContext(IOwinContext context, ISecureDataFormat<AuthenticationTicket> secureDataFormat, AuthenticationTicket ticket)
            : base(context)
        {
            _format = secureDataFormat;
            Ticket = ticket;
        }

        public AuthenticationTicket Ticket { get; private set; }

        public string Token { get; private set; }

        public void SetToken(string tokenValue)
        {
            Token = tokenValue;
        }

        /// <summary>The ticket, protected.</summary>
        public string SerializeTicket()
        {
            return _format.Protect(Ticket);
        }
    }

    public class AuthenticationTokenReceiveContext : BaseContext
    {
        private readonly ISecureDataFormat<AuthenticationTicket> _format;

        public AuthenticationTokenReceiveContext(IOwinContext context, ISecureDataFormat<AuthenticationTicket> secureDataFormat, string token)
            : base(context)
        {
            _format = secureDataFormat;
            Token = token;
        }

        public string Token { get; private set; }

        public AuthenticationTicket Ticket { get; private set; }

        /// <summary>Sets Ticket to the unprotected ticket, or to null when the text does not unprotect.</summary>
        public void DeserializeTicket(string protectedData)
        {
            Ticket = _format.Unprotect(protectedData);
        }

        public void SetTicket(AuthenticationTicket ticket)
        {
            Ticket = ticket;
        }
    }

    public interface IAuthenticationTokenProvider
    {
        void Create(AuthenticationTokenCreateContext context);

        Task CreateAsync(AuthenticationTokenCreateContext context);

        void Receive(AuthenticationTokenReceiveContext context);

        Task ReceiveAsync(AuthenticationTokenReceiveContext context);
    }

    /// <summary>Create and Receive call OnCreate and OnReceive; the middlewares call CreateAsync and ReceiveAsync, which call Create and Receive.</summary>
    public class AuthenticationTokenProvider : IAuthenticationTokenProvider
    {
        /// <summary>
        /// Katana's class also has OnCreateAsync and OnReceiveAsync, which CreateAsync and
        /// ReceiveAsync await when they are set. This stub has only the synchronous callbacks.
        /// </summary>
        public Action<AuthenticationTokenCreateContext> OnCreate { get; set; }

        public Action<AuthenticationTokenReceiveContext> OnReceive { get; set; }

        public virtual void Create(AuthenticationTokenCreateContext context)
        {
            OnCreate?.Invoke(context);
        }

        public virtual Task CreateAsync(AuthenticationTokenCreateContext context)
        {
            Create(context);
            return Task.FromResult(0);
        }

        public virtual void Receive(AuthenticationTokenReceiveContext context)
        {
            OnReceive?.Invoke(context);
        }

        public virtual Task ReceiveAsync(AuthenticationTokenReceiveContext context)
        {
            Receive(context);
            return Task.FromResult(0);
        }
    }
}
