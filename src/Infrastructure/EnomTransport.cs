using System.Net;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Http;
using Hostpanel.Sdk.Plugins.Provisioning;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;
using Renrelia.Hostpanel.Plugins.Enom.Infrastructure.Configuration;
using Microsoft.Extensions.Logging;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>One request to the Enom interface and its XML answer. This class gives HTTP and wire
/// failures their meaning.</summary>
internal sealed class EnomTransport
{
    private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(30);

    internal const int MaxResponseBytes = 8 * 1024 * 1024;

    private readonly IPanelTransport _transport;
    private readonly ILogger _logger;
    private readonly PluginHttp _http;

    public EnomTransport(IPanelTransport transport, ILogger logger, TimeProvider time)
    {
        _transport = transport;
        _logger = logger;
        _http = new PluginHttp(time);
    }

    /// <summary>Sends one call and returns Enom's answer; when Enom reports errors the kind of refusal
    /// is attached as <see cref="EnomEnvelope.Failure"/>. Cancellation by the caller is passed through
    /// as it is.</summary>
    public async Task<EnomEnvelope> SendAsync(EnomAccount account, EnomCommand command,
        EnomQuery query, CancellationToken ct)
    {
        // The command, credentials and response type go in the form body of a POST, not the URL;
        // the caller's query is appended after them.
        var parameters = new EnomQuery()
            .Add("command", EnomWireNames.Command(command))
            .Add("uid", account.Uid)
            .Add("pw", account.Token)
            .Add("responsetype", "xml")
            .AddAll(query);

        var endpoint = new Uri(EnomEndpoints.For(account.Environment));
        EnomEnvelope envelope;
        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, endpoint)
            {
                Content = parameters.ToFormContent(),
            };
            using var response = await _http.SendAsync(_transport.CreateClient(), request,
                RequestTimeout, ct);
            PluginHttp.EnsureFinalHost(response, endpoint);
            // Only 200 is accepted; every other status, including other 2xx codes, fails with its
            // number attached.
            if (response.StatusCode != HttpStatusCode.OK)
                throw new EnomApiException(FaultOf(response.StatusCode), command, (int)response.StatusCode);

            // The body is capped at MaxResponseBytes (8 × 1024 × 1024 = 8,388,608 bytes) before
            // the parser sees it.
            var bytes = await _http.ReadBoundedAsync(response, MaxResponseBytes, RequestTimeout, ct);
            await using var stream = new MemoryStream(bytes);
            envelope = EnomXmlParser.Parse(stream, command);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // The caller stopped waiting; that is not a registry failure and must not be dressed up as one.
            throw;
        }
        catch (PluginHttpException ex)
        {
            throw new EnomApiException(FaultOf(ex.Fault), command);
        }
        catch (EnomApiException)
        {
            // Faults already raised by the status check or the parser pass through unchanged;
            // without this clause the catch-all below would relabel them as Transport.
            throw;
        }
        catch (Exception)
        {
            // Any other failure ends up here, including an OperationCanceledException when the
            // caller's token was not cancelled.
            throw new EnomApiException(EnomApiFault.Transport, command);
        }

        // Only a nonzero ErrCount is a refusal; Resolve either names its kind or throws.
        return envelope.ErrorCount != 0
            ? envelope with { Failure = Resolve(envelope, command) }
            : envelope;
    }

    /// <summary>
    /// The ranges do not overlap, so the order does not matter: 503 gives ServerError, 429 gives
    /// RateLimited, 404 gives HttpStatus.
    /// </summary>
    private static EnomApiFault FaultOf(HttpStatusCode status) => (int)status switch
    {
        >= 500 => EnomApiFault.ServerError,
        429 => EnomApiFault.RateLimited,
        _ => EnomApiFault.HttpStatus,
    };

    private static EnomApiFault FaultOf(PluginHttpFault fault) => fault switch
    {
        PluginHttpFault.TooLarge => EnomApiFault.TooLarge,
        PluginHttpFault.RedirectedAway => EnomApiFault.RedirectedAway,
        PluginHttpFault.Timeout => EnomApiFault.Timeout,
        _ => EnomApiFault.Transport,
    };

    /// <summary>Names the kind of a refusal from Enom's response numbers or, when there are none, from
    /// the registry code. A refusal that cannot be named is logged and raised as an exception.</summary>
    private EnomFailureKind Resolve(EnomEnvelope envelope, EnomCommand command)
    {
        var numbers = envelope.ResponseNumbers.Select(value =>
            EnomFailures.Classify(new EnomResponseNumber(value))).ToList();
        // Every response number must classify. One unrecognised number sends the whole answer to
        // the unrecognised path, and when all classify the first one decides.
        if (numbers.Count >= 1 && numbers.All(kind => kind.HasValue))
        {
            var kind = numbers[0]!.Value;
            _logger.LogInformation("Enom {Command} was refused as {Kind}, response numbers {ResponseNumbers}.",
                command, kind, string.Join(", ", envelope.ResponseNumbers));
            return kind;
        }

        // The registry code is consulted only when Enom sent no response numbers at all.
        if (numbers.Count == 0 && envelope.RrpCode is { } code)
        {
            var kind = EnomFailures.Classify(code);
            if (kind is not null)
            {
                _logger.LogInformation("Enom {Command} was refused as {Kind}, registry code {RrpCode}.",
                    command, kind.Value, code);
                return kind.Value;
            }
        }

        // If any number or the code is transient, the refusal is Transient; otherwise it is
        // Unclassified.
        var transient = envelope.ResponseNumbers.Any(value =>
                EnomFailures.IsTransient(new EnomResponseNumber(value)))
            || (envelope.RrpCode is { } numeric && EnomFailures.IsTransient(numeric));
        _logger.LogWarning("Enom {Command} was refused in a way the plugin does not recognise, response numbers {ResponseNumbers}, registry code {RrpCode}.",
            command, string.Join(", ", envelope.ResponseNumbers), envelope.RrpCode);
        throw new EnomApiException(transient ? EnomApiFault.Transient : EnomApiFault.Unclassified, command,
            responseNumbers: envelope.ResponseNumbers);
    }
}
