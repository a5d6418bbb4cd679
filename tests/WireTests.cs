/*
 * Drives EnomXmlParser and EnomTransport through inputs they must refuse, checking the
 * EnomApiFault each one raises. Parse feeds literal XML straight to the parser. SendAsync builds a
 * transport over a stub handler whose answer function decides the response, sends one GetBalance
 * request and returns the exception that was thrown. ElapsedAtOnce replaces the clock so the
 * timeout path runs without waiting.
 */
using System.Net;
using System.Text;
using Hostpanel.Sdk.Plugins.Provisioning;
using Microsoft.Extensions.Logging.Abstractions;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;
using Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

namespace Renrelia.Hostpanel.Plugins.Enom.Tests;

/// <summary>The parser's and the transport's error paths.</summary>
public sealed class WireTests
{
    /// <summary>
    /// The stub handler never reads the request, so these credentials are never checked.
    /// </summary>
    private static readonly EnomAccount Account = new("resellid", "resellpw", EnomEnvironment.Test);

    /// <summary>
    /// Refused: a DTD, a foreign root element, a missing Done (Incomplete), a missing ErrCount
    /// (Malformed), and a response number that is not all digits.
    /// </summary>
    [Theory]
    [InlineData("<!DOCTYPE x [<!ENTITY a 'b'>]><interface-response><ErrCount>0</ErrCount><Done>true</Done></interface-response>", EnomApiFault.Malformed)]
    [InlineData("<other><ErrCount>0</ErrCount><Done>true</Done></other>", EnomApiFault.Malformed)]
    [InlineData("<interface-response><ErrCount>0</ErrCount></interface-response>", EnomApiFault.Incomplete)]
    [InlineData("<interface-response><Done>true</Done></interface-response>", EnomApiFault.Malformed)]
    [InlineData("<interface-response><ErrCount>1</ErrCount><ResponseNumber>12x</ResponseNumber><Done>true</Done></interface-response>", EnomApiFault.Unclassified)]
    public void EnomXmlParser_refuses_a_document_it_cannot_trust(string xml, object fault) =>
        Assert.Equal((EnomApiFault)fault, Assert.Throws<EnomApiException>(() => Parse(xml)).Fault);

    [Fact]
    public void EnomReader_refuses_an_unknown_flag_word_and_reads_the_known_ones()
    {
        // Done written in upper case and a Yes both read as true.
        var body = Parse("<interface-response><ErrCount>0</ErrCount><Done>TRUE</Done><a>Yes</a><b>maybe</b><c>-5</c></interface-response>").Body;

        Assert.True(body.Flag("a"));
        // An absent element gives null from Flag, whereas RequiredFlag turns absence into
        // Malformed; an unknown word, or a negative Number, raises UnknownValue.
        Assert.Null(body.Flag("missing"));
        Assert.Equal(EnomApiFault.UnknownValue, Assert.Throws<EnomApiException>(() => body.Flag("b")).Fault);
        Assert.Equal(EnomApiFault.UnknownValue, Assert.Throws<EnomApiException>(() => body.Number("c")).Fault);
        Assert.Equal(EnomApiFault.Malformed, Assert.Throws<EnomApiException>(() => body.RequiredFlag("missing")).Fault);
    }

    [Theory]
    [InlineData(429, EnomApiFault.RateLimited)]
    [InlineData(503, EnomApiFault.ServerError)]
    [InlineData(204, EnomApiFault.HttpStatus)]
    public async Task EnomTransport_refuses_any_status_but_200(int status, object fault)
    {
        // RequestMessage is set to the real request so the host check passes and only the status
        // is under test.
        var error = await SendAsync(request => new HttpResponseMessage((HttpStatusCode)status) { RequestMessage = request });

        Assert.Equal(((EnomApiFault)fault, status), (error.Fault, error.HttpStatus));
    }

    [Fact]
    public async Task EnomTransport_refuses_an_answer_from_another_host()
    {
        // The body is valid, so the only thing that can cause RedirectedAway is the response
        // pointing at a request to another host.
        var error = await SendAsync(_ => Ok("<interface-response><ErrCount>0</ErrCount><Done>true</Done></interface-response>",
            new HttpRequestMessage(HttpMethod.Post, "https://elsewhere.test/interface.asp")));

        Assert.Equal(EnomApiFault.RedirectedAway, error.Fault);
    }

    [Fact]
    public async Task EnomTransport_stops_reading_past_the_cap()
    {
        // Spaces are one byte each in UTF-8, so this body is exactly one byte over the cap;
        // getting TooLarge rather than a parse fault shows that reading stops at the cap.
        var error = await SendAsync(request => Ok(new string(' ', EnomTransport.MaxResponseBytes + 1), request));

        Assert.Equal(EnomApiFault.TooLarge, error.Fault);
    }

    [Fact]
    public async Task EnomTransport_times_out_on_its_clock()
    {
        // The handler waits until cancelled and would throw if it were ever asked to answer, so
        // the only way out is the transport's own timeout.
        var handler = new Handler(_ => throw new InvalidOperationException()) { Hang = true };
        // Every timer created on this clock fires at once, so the timeout happens without any real
        // waiting.
        var transport = new EnomTransport(new Transport(handler), NullLogger.Instance, new ElapsedAtOnce());

        var error = await Assert.ThrowsAsync<EnomApiException>(() =>
            transport.SendAsync(Account, EnomCommand.GetBalance, new EnomQuery(), default));

        Assert.Equal(EnomApiFault.Timeout, error.Fault);
    }

    [Theory]
    [InlineData(607000, EnomApiFault.Transient)]
    [InlineData(504000, EnomApiFault.Unclassified)]
    public async Task EnomTransport_raises_a_refusal_it_cannot_name(int number, object fault)
    {
        // A single numbered error that no failure kind covers must still raise, as Transient or
        // Unclassified, and carry its number.
        var error = await SendAsync(request => Ok(
            $"<interface-response><ErrCount>1</ErrCount><ResponseNumber>{number}</ResponseNumber><Done>true</Done></interface-response>",
            request));

        Assert.Equal(((EnomApiFault)fault, number), (error.Fault, Assert.Single(error.ResponseNumbers)));
    }

    private static EnomEnvelope Parse(string xml) =>
        EnomXmlParser.Parse(new MemoryStream(Encoding.UTF8.GetBytes(xml)), EnomCommand.GetBalance);

    private static HttpResponseMessage Ok(string body, HttpRequestMessage request) =>
        new(HttpStatusCode.OK) { RequestMessage = request, Content = new StringContent(body) };

    /// <summary>
    /// The system clock keeps timeouts out of the way of the faults under test.
    /// </summary>
    private static Task<EnomApiException> SendAsync(Func<HttpRequestMessage, HttpResponseMessage> answer) =>
        Assert.ThrowsAsync<EnomApiException>(() =>
            new EnomTransport(new Transport(new Handler(answer)), NullLogger.Instance, TimeProvider.System)
                .SendAsync(Account, EnomCommand.GetBalance, new EnomQuery(), default));

    private sealed class Handler(Func<HttpRequestMessage, HttpResponseMessage> answer) : HttpMessageHandler
    {
        public bool Hang { get; init; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            // When the transport cancels the token, Task.Delay throws, so answer is never called.
            if (Hang)
                await Task.Delay(Timeout.Infinite, ct);
            return answer(request);
        }
    }

    private sealed class Transport(HttpMessageHandler handler) : IPanelTransport
    {
        /// <summary>
        /// With disposeHandler false, each client the transport creates can be disposed without
        /// disposing the shared stub handler.
        /// </summary>
        public HttpClient CreateClient() => new(handler, disposeHandler: false);
    }

    /// <summary>A clock on which every timer is already due.</summary>
    private sealed class ElapsedAtOnce : TimeProvider
    {
        /// <summary>
        /// The requested due time and period are ignored, so each timer fires once, immediately.
        /// </summary>
        public override ITimer CreateTimer(TimerCallback callback, object? state, TimeSpan dueTime, TimeSpan period) =>
            System.CreateTimer(callback, state, TimeSpan.Zero, Timeout.InfiniteTimeSpan);
    }
}
