// Stands in for Katana's Microsoft.Owin core: OwinMiddleware, IOwinContext with an in-memory request and response, PathString, OwinStartupAttribute.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace Microsoft.Owin
{
    public abstract class OwinMiddleware
    {
        protected OwinMiddleware(OwinMiddleware next)
        {
            Next = next;
        }

        protected OwinMiddleware Next { get; set; }

        public abstract Task Invoke(IOwinContext context);
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class OwinStartupAttribute : Attribute
    {
        public OwinStartupAttribute(Type startupType)
        {
            StartupType = startupType;
        }

        public Type StartupType { get; private set; }
    }

    public struct PathString : IEquatable<PathString>
    {
        public PathString(string value)
        {
            if (!string.IsNullOrEmpty(value) && value[0] != '/')
            {
                throw new ArgumentException("The path must start with '/'.", "value");
            }
            Value = value;
        }

        public string Value { get; }

        public bool HasValue => !string.IsNullOrEmpty(Value);

        // Paths compare case-insensitively, as IIS URLs and Web API routes do.
        public bool Equals(PathString other) => string.Equals(Value ?? "", other.Value ?? "", StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => obj is PathString && Equals((PathString)obj);

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Value ?? "");

        /// <summary>
        /// This gives the raw Value, whereas Katana's ToString returns the escaped URI form
        /// (ToUriComponent), so a path with spaces or other reserved characters prints differently
        /// here.
        /// </summary>
        public override string ToString() => Value ?? "";

        public static bool operator ==(PathString left, PathString right) => left.Equals(right);

        public static bool operator !=(PathString left, PathString right) => !left.Equals(right);
    }

    public interface IHeaderDictionary : IDictionary<string, string[]>
    {
        /// <summary>The values joined with commas, or null.</summary>
        string Get(string key);

        IList<string> GetValues(string key);

        void Set(string key, string value);

        void Append(string key, string value);
    }

    /// <summary>Header names compare case-insensitively.</summary>
    public class HeaderDictionary : Dictionary<string, string[]>, IHeaderDictionary
    {
        public HeaderDictionary()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public string Get(string key)
        {
            string[] values;
            return TryGetValue(key, out values) && values != null ? string.Join(",", values) : null;
        }

        public IList<string> GetValues(string key)
        {
            string[] values;
            // This returns the stored array as it is, so a value held as one comma-joined string
            // comes back as one entry; Katana's GetValues splits such values at commas outside
            // quotes.
            return TryGetValue(key, out values) ? values : null;
        }

        public void Set(string key, string value)
        {
            // A null or blank value is stored here as a one-element array, and Get then gives an
            // empty string rather than null; Katana's Set removes the header in that case.
            this[key] = new[] { value };
        }

        public void Append(string key, string value)
        {
            string[] values;
            this[key] = TryGetValue(key, out values) && values != null ? values.Concat(new[] { value }).ToArray() : new[] { value };
        }
    }

    public interface IFormCollection : IEnumerable<KeyValuePair<string, string[]>>
    {
        /// <summary>The first value, or null.</summary>
        string Get(string key);

        IList<string> GetValues(string key);
    }

    public class FormCollection : IFormCollection
    {
        private readonly NameValueCollection _values;

        /// <summary>Parses an application/x-www-form-urlencoded body.</summary>
        public FormCollection(string urlEncoded)
        {
            _values = HttpUtility.ParseQueryString(urlEncoded ?? "", Encoding.UTF8);
        }

        /// <summary>
        /// With a repeated key this gives only the first value; Katana's Get joins all the values
        /// with commas.
        /// </summary>
        public string Get(string key) => _values.GetValues(key)?.FirstOrDefault();

        public IList<string> GetValues(string key) => _values.GetValues(key);

        public IEnumerator<KeyValuePair<string, string[]>> GetEnumerator() =>
            _values.AllKeys.Where(k => k != null).Select(k => new KeyValuePair<string, string[]>(k, _values.GetValues(k))).GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IOwinRequest
    {
        string Method { get; set; }

        string Scheme { get; set; }

        bool IsSecure { get; }

        PathString PathBase { get; set; }

        PathString Path { get; set; }

        /// <summary>The query string without its '?'.</summary>
        string QueryString { get; set; }

        IHeaderDictionary Headers { get; }

        string ContentType { get; set; }

        Stream Body { get; set; }

        string RemoteIpAddress { get; set; }

        /// <summary>The signed-in user; the bearer middleware sets it and the host hands it on to HttpContext.User.</summary>
        IPrincipal User { get; set; }

        /// <summary>The form of an application/x-www-form-urlencoded body (empty for other bodies); read once.</summary>
        Task<IFormCollection> ReadFormAsync();
    }

    public interface IOwinResponse
    {
        int StatusCode { get; set; }

        string ReasonPhrase { get; set; }

        IHeaderDictionary Headers { get; }

        string ContentType { get; set; }

        Stream Body { get; set; }

        void Write(string text);

        Task WriteAsync(string text);
    }

    public interface IOwinContext
    {
        IOwinRequest Request { get; }

        IOwinResponse Response { get; }

        /// <summary>Free-form per-request values; the System.Web host puts the HttpContextBase under "System.Web.HttpContextBase".</summary>
        IDictionary<string, object> Environment { get; }
    }

    public class OwinRequest : IOwinRequest
    {
        private Stream _body;
        private IFormCollection _form;

        public string Method { get; set; } = "GET";

        public string Scheme { get; set; } = "http";

        public bool IsSecure => string.Equals(Scheme, "https", StringComparison.OrdinalIgnoreCase);

        public PathString PathBase { get; set; }

        public PathString Path { get; set; }

        /// <summary>
        /// This is a plain string here; in Katana, IOwinRequest.QueryString is a QueryString
        /// struct.
        /// </summary>
        public string QueryString { get; set; } = "";

        public IHeaderDictionary Headers { get; } = new HeaderDictionary();

        public string ContentType
        {
            get { return Headers.Get("Content-Type"); }
            set { Headers.Set("Content-Type", value); }
        }

        public Stream Body
        {
            get
            {
                if (_body == null && BodySource != null)
                {
                    _body = BodySource();
                }
                return _body;
            }
            set
            {
                _body = value;
            }
        }

        /// <summary>Opens the body on first use (the host's input stream is read only if a middleware asks).</summary>
        public Func<Stream> BodySource { get; set; }

        public string RemoteIpAddress { get; set; }

        public IPrincipal User { get; set; }

        public Task<IFormCollection> ReadFormAsync()
        {
            if (_form == null)
            {
                string text = "";
                var contentType = ContentType ?? "";
                // A body is parsed only when its content type is
                // application/x-www-form-urlencoded, and other bodies give an empty form; Katana's
                // ReadFormAsync reads and parses the body whatever its content type.
                if (Body != null && contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                {
                    using (var reader = new StreamReader(Body, Encoding.UTF8, false, 4096, true))
                    {
                        text = reader.ReadToEnd();
                    }
                }
                _form = new FormCollection(text);
            }
            return Task.FromResult(_form);
        }
    }

    public class OwinResponse : IOwinResponse
    {
        public int StatusCode { get; set; } = 200;

        public string ReasonPhrase { get; set; }

        public IHeaderDictionary Headers { get; } = new HeaderDictionary();

        public string ContentType
        {
            get { return Headers.Get("Content-Type"); }
            set { Headers.Set("Content-Type", value); }
        }

        public Stream Body { get; set; } = new MemoryStream();

        public void Write(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text ?? "");
            Body.Write(bytes, 0, bytes.Length);
        }

        public Task WriteAsync(string text)
        {
            Write(text);
            return Task.FromResult(0);
        }
    }

    /// <summary>A request and a response held in memory: the System.Web host fills the request and copies the response back; tests can use it directly.</summary>
    public class OwinContext : IOwinContext
    {
        public OwinContext()
        {
            Request = new OwinRequest();
            Response = new OwinResponse();
            Environment = new Dictionary<string, object>(StringComparer.Ordinal);
        }

        public IOwinRequest Request { get; private set; }

        public IOwinResponse Response { get; private set; }

        public IDictionary<string, object> Environment { get; private set; }
    }
}
