// Stand-in for the control panel's plug-in SDK (Hostpanel.Sdk), which no package registry serves.
using Hostpanel.Sdk.Plugins.Enums;

namespace Hostpanel.Sdk.Plugins.Http;

public sealed class PluginHttpException(PluginHttpFault fault, Exception? inner = null)
    : Exception($"The HTTP exchange failed: {fault}.", inner)
{
    public PluginHttpFault Fault { get; } = fault;
}

/// <summary>Sends a plug-in's requests with a deadline kept on the given clock and a cap on what is read back.</summary>
public sealed class PluginHttp(TimeProvider time)
{
    public async Task<HttpResponseMessage> SendAsync(HttpClient client, HttpRequestMessage request, TimeSpan timeout,
        CancellationToken ct)
    {
        using var deadline = new CancellationTokenSource(timeout, time);
        using var linked = CancellationTokenSource.CreateLinkedTokenSource(ct, deadline.Token);
        try
        {
            return await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, linked.Token);
        }
        catch (OperationCanceledException ex) when (deadline.IsCancellationRequested && !ct.IsCancellationRequested)
        {
            throw new PluginHttpException(PluginHttpFault.Timeout, ex);
        }
        catch (HttpRequestException ex)
        {
            throw new PluginHttpException(PluginHttpFault.Transport, ex);
        }
    }

    /// <summary>Reads the body, failing with <see cref="PluginHttpFault.TooLarge"/> once it passes
    /// <paramref name="maxBytes"/>.</summary>
    public async Task<byte[]> ReadBoundedAsync(HttpResponseMessage response, long maxBytes, TimeSpan timeout,
        CancellationToken ct)
    {
        using var deadline = new CancellationTokenSource(timeout, time);
        using var linked = CancellationTokenSource.CreateLinkedTokenSource(ct, deadline.Token);
        try
        {
            await using var stream = await response.Content.ReadAsStreamAsync(linked.Token);
            using var buffer = new MemoryStream();
            var chunk = new byte[81920];
            int read;
            while ((read = await stream.ReadAsync(chunk, linked.Token)) > 0)
            {
                if (buffer.Length + read > maxBytes)
                    throw new PluginHttpException(PluginHttpFault.TooLarge);
                buffer.Write(chunk, 0, read);
            }

            return buffer.ToArray();
        }
        catch (OperationCanceledException ex) when (deadline.IsCancellationRequested && !ct.IsCancellationRequested)
        {
            throw new PluginHttpException(PluginHttpFault.Timeout, ex);
        }
        catch (IOException ex)
        {
            throw new PluginHttpException(PluginHttpFault.Transport, ex);
        }
    }

    /// <summary>Fails with <see cref="PluginHttpFault.RedirectedAway"/> when the answer came from another host
    /// than the endpoint's.</summary>
    public static void EnsureFinalHost(HttpResponseMessage response, Uri endpoint)
    {
        var final = response.RequestMessage?.RequestUri;
        if (final is null || !string.Equals(final.Host, endpoint.Host, StringComparison.OrdinalIgnoreCase))
            throw new PluginHttpException(PluginHttpFault.RedirectedAway);
    }
}
