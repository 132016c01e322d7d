/*
 * Exercises the REST client from the service collection against a local HttpListener. For each
 * call it checks what goes on the wire (method, body, content type and common headers) and what
 * comes back: the typed or raw reply, the status, the response headers, and the error code taken
 * from the error body. Each test fills the server's path-to-reply table before calling, then reads
 * the recorded requests. A fresh free port that nothing listens on plays the unreachable host.
 * Failures are expected as empty, null or "Unknown" results rather than exceptions, and a proxy
 * answering 502 must not stop a request from reaching the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Torritix.SupportAssist.Client.DomainModel;
using Torritix.SupportAssist.Client.SecurityHelper;
using Torritix.SupportAssist.Client.Utilities;
using Xunit;

namespace Torritix.SupportAssist.Client.RestFramework.Tests
{
    /// <summary>
    /// JSON body and reply shape; PenJson is its serialized form with Name "pen" and Count 3, and
    /// the PUT test compares it exactly with what the client sends.
    /// </summary>
    public class Dto
    {
        public string Name { get; set; }

        public int Count { get; set; }
    }

    /// <summary>
    /// Target of the XML reply; XmlSerializer needs the public type and settable property to fill
    /// Value from &lt;SoapReply&gt;&lt;Value&gt;42&lt;/Value&gt;&lt;/SoapReply&gt;.
    /// </summary>
    public class SoapReply
    {
        public string Value { get; set; }
    }

    public class RestClientTests : IDisposable
    {
        private const string PenJson = "{\"Name\":\"pen\",\"Count\":3}";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test has its own provider, server and
        /// recorded requests, and Dispose closes both when the test ends.
        /// </summary>
        private readonly ServiceProvider _provider = new ServiceCollection().AddRestClient().BuildServiceProvider();
        private readonly TestServer _server = new TestServer();
        private readonly IRestClient _client;

        public RestClientTests()
        {
            _client = _provider.GetRequiredService<IRestClient>();
        }

        public void Dispose()
        {
            _server.Dispose();
            _provider.Dispose();
        }

        [Fact]
        public void GetResponse_GivesTheTypedObject_AndTheErrorCodeOfEachErrorShape()
        {
            // One path per error shape: a success body, a body with "code", one with "statusCode",
            // and a non-JSON page, which must give "Unknown".
            _server.Answer("/item", HttpStatusCode.OK, PenJson);
            _server.Answer("/rest", HttpStatusCode.BadRequest, "{\"code\":\"E42\",\"message\":\"m\"}");
            _server.Answer("/azure", HttpStatusCode.NotFound, "{\"statusCode\":\"404\",\"message\":\"m\",\"activityId\":\"a\"}");
            _server.Answer("/html", HttpStatusCode.InternalServerError, "<html>failure</html>");

            Dto item = _client.GetResponse<Dto>(_server.Url + "item", new(), null, out string errorCode);
            // A success reply leaves the error code empty, not null.
            Assert.Equal(("pen", 3, ""), (item.Name, item.Count, errorCode));

            // On a 400 the typed result is null and the code comes from the "code" field.
            Assert.Null(_client.GetResponse<Dto>(_server.Url + "rest", new(), null, out errorCode));
            Assert.Equal("E42", errorCode);
            // The "statusCode" shape gives its value as the code, here "404".
            _client.GetResponse<Dto>(_server.Url + "azure", new(), null, out errorCode);
            Assert.Equal("404", errorCode);
            _client.GetResponse<Dto>(_server.Url + "html", new(), null, out errorCode);
            Assert.Equal("Unknown", errorCode);
        }

        [Fact]
        public void GetResponseString_GivesBodyAndStatus_AndAnErrorCodeInsteadOfAnException()
        {
            _server.Answer("/text", HttpStatusCode.OK, "hello");

            string body = _client.GetResponseString(_server.Url + "text", new(), null, out string errorCode, out HttpStatusCode status);
            Assert.Equal(("hello", "", HttpStatusCode.OK), (body, errorCode, status));

            // No reply is set for /missing, so the server's fallback sends 404 with an empty body;
            // the status still comes back while the code falls to "Unknown".
            _client.GetResponseString(_server.Url + "missing", new(), null, out errorCode, out status);
            Assert.Equal(("Unknown", HttpStatusCode.NotFound), (errorCode, status));

            // Nothing listens on the free port, so the connection fails; the call must still
            // return, with "Unknown" as the code.
            _client.GetResponseString($"http://127.0.0.1:{TestServer.FreePort()}/", new(), null, out errorCode, out status);
            Assert.Equal("Unknown", errorCode);
        }

        [Fact]
        public void CheckNetworkConnectivity_GivesTheStatus_OrNoneWhenNothingAnswers()
        {
            _server.Answer("/up", HttpStatusCode.OK, string.Empty);
            _server.Answer("/down", HttpStatusCode.InternalServerError, string.Empty);

            ConnectivityResponse up = _client.CheckNetworkConnectivity(_server.Url + "up", HttpMethod.Get, new());
            Assert.Equal((HttpStatusCode.OK, true), (up.StatusCode, up.IsSuccessStatusCode));
            // A null method is accepted, and a 500 still gives its status, with
            // IsSuccessStatusCode false.
            ConnectivityResponse down = _client.CheckNetworkConnectivity(_server.Url + "down", null, new());
            Assert.Equal((HttpStatusCode.InternalServerError, false), (down.StatusCode, down.IsSuccessStatusCode));
            // With nothing to answer there is no status, so StatusCode is null rather than an
            // exception being thrown.
            ConnectivityResponse closed = _client.CheckNetworkConnectivity($"http://127.0.0.1:{TestServer.FreePort()}/", null, new());
            Assert.Null(closed.StatusCode);
        }

        [Fact]
        public void PerformAction_SendsTheDtoWithTheCommonHeaders_AndGivesTheReplyOrTheErrorCodeAndMessage()
        {
            // Common headers as the caller gives them; the asserts below expect SubClientType
            // upper-cased, clientType as "SA" followed by it, and InstallId added from DeviceID.
            var common = new Dictionary<string, string> { { "ClientVersion", "1.2" }, { "SubClientType", "agent" }, { "DeviceID", "TAG7" } };
            _server.Answer("/act", HttpStatusCode.OK, "{\"Name\":\"done\",\"Count\":1}");

            // PUT with a DTO body; the reply is read as Dto and both error outputs stay empty.
            Dto reply = _client.PerformAction<Dto, Dto>(EHttpRestVerb.PUT, _server.Url + "act", new(), new Dto { Name = "pen", Count = 3 }, common, out string errorCode, out string errorMessage);
            Assert.Equal(("done", "", ""), (reply.Name, errorCode, errorMessage));

            // Single also checks that exactly one request reached the server.
            Received received = _server.Requests.Single();
            // The body must equal PenJson exactly: the declared property names, in declaration
            // order, with no extra whitespace.
            Assert.Equal(("PUT", PenJson), (received.Method, received.Text));
            Assert.StartsWith("application/json", received.Headers["Content-Type"]);
            Assert.Equal(("1.2", "AGENT", "TAG7", "SAAGENT"), (received.Headers["ClientVersion"], received.Headers["SubClientType"], received.Headers["DeviceID"], received.Headers["clientType"]));
            // GetInstallIdfrServiceTag upper-cases the tag before hashing, so "tag7" here gives
            // the same GUID as the "TAG7" sent as DeviceID.
            Assert.Equal(CommonUtility.GetInstallIdfrServiceTag("tag7"), received.Headers["InstallId"]);
            // Guards against both sides being empty, which the Equal above would accept on its
            // own.
            Assert.NotEmpty(received.Headers["InstallId"]);
            Assert.Contains("agent", received.Headers["UserAgent"]);

            // Answer replaces the reply for /act; this call passes null common headers, and the
            // body's "message" field comes back as the error message.
            _server.Answer("/act", HttpStatusCode.BadRequest, "{\"code\":\"E42\",\"message\":\"bad thing\"}");
            Assert.Null(_client.PerformAction<Dto, Dto>(EHttpRestVerb.POST, _server.Url + "act", new(), new Dto(), null, out errorCode, out errorMessage));
            Assert.Equal(("E42", "bad thing"), (errorCode, errorMessage));
        }

        [Fact]
        public void PerformAction_WithAStringBody_SendsItAsIsWithTheGivenContentType()
        {
            _server.Answer("/text", HttpStatusCode.OK, "received");

            // A string body, with a Content-Type entry in the request headers, is sent unchanged.
            string reply = _client.PerformAction(EHttpRestVerb.POST, _server.Url + "text", new() { { "Content-Type", "text/plain" } }, "plain body", null, out string errorCode);

            Assert.Equal(("received", ""), (reply, errorCode));
            Received received = _server.Requests.Single();
            // The server sees the given media type with a UTF-8 charset added.
            Assert.Equal(("plain body", "text/plain; charset=utf-8"), (received.Text, received.Headers["Content-Type"]));
        }

        [Fact]
        public void PerformActionAndGetResponseHeader_GivesTheNamedHeader_OrNullWhenAbsent()
        {
            // The trailing arguments are one header name and value that the server sends back.
            _server.Answer("/token", HttpStatusCode.OK, string.Empty, "X-Token", "abc");

            Assert.Equal("abc", _client.PerformActionAndGetResponseHeader(EHttpRestVerb.POST, _server.Url + "token", new(), new Dto(), "X-Token", null, out string errorCode));
            Assert.Equal(string.Empty, errorCode);
            // A header the reply lacks gives null.
            Assert.Null(_client.PerformActionAndGetResponseHeader(EHttpRestVerb.POST, _server.Url + "token", new(), new Dto(), "X-Other", null, out errorCode));
        }

        [Fact]
        public void PerformActionAndGetResponseString_GivesTheBody_OrADownloadResponse()
        {
            _server.Answer("/echo", HttpStatusCode.OK, "answer", "X-Token", "abc");
            _server.Answer("/fail", HttpStatusCode.BadRequest, "{\"code\":\"E42\",\"message\":\"m\"}");

            // This overload returns only the body text.
            Assert.Equal("answer", _client.PerformActionAndGetResponseString(EHttpRestVerb.POST, _server.Url + "echo", new(), new Dto(), null, out string errorCode));
            Assert.Equal(string.Empty, errorCode);

            // The overload taking the URL first returns a DownloadResponse holding the body,
            // response headers, status and DownloadStatus.
            DownloadResponse response = _client.PerformActionAndGetResponseString(_server.Url + "echo", EHttpRestVerb.POST, new(), "body", out errorCode);
            Assert.Equal(("answer", "abc", HttpStatusCode.OK, true, ""), (response.Content, response.ResponseHeaders["X-Token"], response.StatusCode, response.DownloadStatus, errorCode));

            // On a 400, DownloadStatus is false and the code comes from the error body.
            response = _client.PerformActionAndGetResponseString(_server.Url + "fail", EHttpRestVerb.POST, new(), "body", out errorCode);
            Assert.Equal((false, "E42"), (response.DownloadStatus, errorCode));
        }

        [Fact]
        public void PerformActionForFileUpload_SendsTheBytesUnchanged()
        {
            _server.Answer("/upload", HttpStatusCode.OK, PenJson);
            // Bytes 128 and 255 are not valid UTF-8 on their own, so getting equal bytes back
            // shows the payload did not pass through text encoding.
            byte[] bytes = { 0, 1, 127, 128, 255 };

            Dto reply = _client.PerformActionForFileUpload<Dto>(EHttpRestVerb.POST, _server.Url + "upload", new(), bytes, null, out string errorCode);

            Assert.Equal(("pen", ""), (reply.Name, errorCode));
            Assert.Equal(bytes, _server.Requests.Single().Body);
        }

        [Fact]
        public void PerformActionForMyAccount_SendsThePairsFormEncoded_AndGivesTheErrorDescription()
        {
            _server.Answer("/token", HttpStatusCode.OK, PenJson);
            // grant_type appears twice and "a b" holds a space, to check that duplicates keep
            // their order and that a space is form-encoded as "+".
            var pairs = new List<KeyValuePair<string, string>> { new("grant_type", "password"), new("username", "a b"), new("grant_type", "x") };

            Dto reply = _client.PerformActionForMyAccount<Dto>(EHttpRestVerb.POST, _server.Url + "token", new(), pairs, null, out string errorCode);
            Assert.Equal(("pen", ""), (reply.Name, errorCode));
            Received received = _server.Requests.Single();
            Assert.Equal(("grant_type=password&username=a+b&grant_type=x", "application/x-www-form-urlencoded"), (received.Text, received.Headers["Content-Type"]));

            // The form call takes the error_description field as the error code, not a "code"
            // field.
            _server.Answer("/token", HttpStatusCode.BadRequest, "{\"error\":\"invalid_grant\",\"error_description\":\"bad password\"}");
            Assert.Null(_client.PerformActionForMyAccount<Dto>(EHttpRestVerb.POST, _server.Url + "token", new(), pairs, null, out errorCode));
            Assert.Equal("bad password", errorCode);

            // A non-JSON error page again gives "Unknown".
            _server.Answer("/token", HttpStatusCode.InternalServerError, "<html>failure</html>");
            _client.PerformActionForMyAccount<Dto>(EHttpRestVerb.POST, _server.Url + "token", new(), pairs, null, out errorCode);
            Assert.Equal("Unknown", errorCode);
        }

        [Fact]
        public void PerformSoapAction_SendsTheEnvelopeAsXml_AndGivesTheTextOrTheTypedReply()
        {
            const string envelope = "<Envelope><Body>ask</Body></Envelope>";
            _server.Answer("/soap", HttpStatusCode.OK, "<SoapReply><Value>42</Value></SoapReply>");
            // This reply is not XML, so the typed call must give null.
            _server.Answer("/plain", HttpStatusCode.OK, "not xml");

            // The untyped call returns the raw reply text.
            Assert.Equal("<SoapReply><Value>42</Value></SoapReply>", _client.PerformSoapAction(EHttpRestVerb.POST, _server.Url + "soap", new(), envelope, null, out string errorCode));
            Assert.Equal(string.Empty, errorCode);
            Received received = _server.Requests.Single();
            // The envelope is sent as-is, as text/xml in UTF-8.
            Assert.Equal((envelope, "text/xml; charset=utf-8"), (received.Text, received.Headers["Content-Type"]));

            Assert.Equal("42", _client.PerformSoapAction<SoapReply>(EHttpRestVerb.POST, _server.Url + "soap", new(), envelope, null, out errorCode).Value);
            Assert.Null(_client.PerformSoapAction<SoapReply>(EHttpRestVerb.POST, _server.Url + "plain", new(), envelope, null, out errorCode));
        }

        [Fact]
        public void DownloadContent_SendsTheVerbAndBody_AndReplacesTheFile_OrWritesNoneOnAFailure()
        {
            // Unique temp names keep runs apart; the test itself never creates missingFile.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            string missingFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            _server.Answer("/file", HttpStatusCode.OK, "file content", "X-Token", "abc");

            // The file starts longer than the reply, so reading back exactly "file content" shows
            // it was replaced, not overwritten in place with a leftover tail.
            File.WriteAllText(file, "an older and longer file content");
            try
            {
                // The returned dictionary holds the response headers.
                Dictionary<string, string> headers = _client.DownloadContent(_server.Url + "file", file, EHttpRestVerb.POST, new(), new Dto { Name = "pen", Count = 3 }, out string errorCode);
                Assert.Equal(("file content", "abc", ""), (File.ReadAllText(file), headers["X-Token"], errorCode));
                Assert.Equal(("POST", PenJson), (_server.Requests.Single().Method, _server.Requests.Single().Text));

                // A 404 download gives "Unknown" and must not create the target file.
                _client.DownloadContent<Dto>(_server.Url + "missing", missingFile, EHttpRestVerb.GET, new(), null, out errorCode);
                Assert.Equal("Unknown", errorCode);
                Assert.False(File.Exists(missingFile));
            }
            finally
            {
                // missingFile needs no cleanup, since the test asserts it was never made.
                File.Delete(file);
            }
        }

        [Fact]
        public void ProxyFailures_AreRetriedDirectly()
        {
            // A second server acts as a proxy that answers 502 to every path through its "*"
            // entry.
            using var proxy = new TestServer();
            proxy.Answer("*", HttpStatusCode.BadGateway, string.Empty);
            _server.Answer("/item", HttpStatusCode.OK, PenJson);
            // The process-wide default proxy is saved and restored in finally, so later tests do
            // not go through this proxy.
            IWebProxy original = WebRequest.DefaultWebProxy;
            // The clients' handlers are made at their first use, so they take this proxy.
            WebRequest.DefaultWebProxy = new WebProxy(proxy.Url);

            try
            {
                Assert.Equal("pen", _client.GetResponse<Dto>(_server.Url + "item", new(), null, out string errorCode).Name);
                Assert.Equal(string.Empty, errorCode);
                Assert.Equal("pen", _client.PerformAction<Dto, Dto>(EHttpRestVerb.POST, _server.Url + "item", new(), new Dto(), null, out errorCode).Name);
                Assert.Equal(string.Empty, errorCode);
                // Both the GET and the POST went to the proxy first; the "pen" replies above show
                // that each was then sent straight to the server.
                Assert.Equal(new[] { "GET", "POST" }, proxy.Requests.Select(r => r.Method));
            }
            finally
            {
                WebRequest.DefaultWebProxy = original;
            }
        }

        [Fact]
        public void CertificateUtility_AcceptsOnlyACertificateWithoutPolicyErrors()
        {
            // A self-signed ECDsa certificate valid from a day ago to a day ahead; its chain is
            // never built here, since only the given policy errors decide.
            using var key = ECDsa.Create();
            using X509Certificate2 certificate = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256)
                .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            // GetRequiredService would throw if AddRestClient did not register
            // ICertificateUtility.
            var utility = _provider.GetRequiredService<ICertificateUtility>();

            // With null thumbprints no pinning applies, so having no policy errors means accepted.
            Assert.True(utility.ValidateUrlCertificate(certificate, SslPolicyErrors.None, null));
            // Any policy error rejects the certificate, whatever the thumbprints.
            Assert.False(utility.ValidateUrlCertificate(certificate, SslPolicyErrors.RemoteCertificateChainErrors, null));
        }
    }
}
