// Plays the control panel's part: loads EnomRegistrar with its settings, a logger and a transport to the Enom
// stand-in, then runs one job for each line read from standard input ("MethodName {json}") and prints the result.
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using EnomStandIn;
using Hostpanel.Sdk.Plugins.Registrar;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Renrelia.Hostpanel.Plugins.Enom.Application;

var settings = new ConfigurationBuilder().AddCommandLine(args).Build();
using var logging = LoggerFactory.Create(builder =>
    builder.AddConsole(options => options.LogToStandardErrorThreshold = LogLevel.Trace));
var registrar = new EnomRegistrar(new EnomStandInTransport(new EnomStandInHandler(Console.Error)), settings,
    logging.CreateLogger<EnomRegistrar>());
// A test_mode value that bool.TryParse can read, such as false, is used as read. A missing or
// unreadable one, such as yes, gives true, so test mode stays on unless it is turned off plainly.
var connection = new RegistrarConnection(settings["account_id"], settings["api_key"], null, null,
    !bool.TryParse(settings["test_mode"], out var testMode) || testMode);
var json = new JsonSerializerOptions
{
    PropertyNameCaseInsensitive = true,
    Converters = { new JsonStringEnumConverter() },
    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
};

// Each line is handled on its own, and a failure is printed as an error object instead of ending
// the loop. Reading stops when ReadLine gives null at the end of input.
while (Console.ReadLine() is { } line)
{
    if (string.IsNullOrWhiteSpace(line))
        continue;
    var cut = line.IndexOf(' ');
    var name = cut < 0 ? line.Trim() : line[..cut];
    try
    {
        var method = typeof(EnomRegistrar).GetMethod(name, BindingFlags.Public | BindingFlags.Instance)
            ?? throw new ArgumentException($"EnomRegistrar has no method {name}.");
        var parameters = method.GetParameters();
        var arguments = new object?[parameters.Length];
        // Every method called is taken to end with a CancellationToken. Only two-parameter methods
        // also get a context, read from the JSON after the first space, or from {} when the line
        // holds only the name.
        arguments[^1] = CancellationToken.None;
        if (parameters.Length == 2)
        {
            var context = JsonSerializer.Deserialize(cut < 0 ? "{}" : line[(cut + 1)..], parameters[0].ParameterType, json);
            // Contexts that carry a connection get the one built from the settings in place of
            // whatever the JSON held, so the account id and key come from the command line.
            arguments[0] = context switch
            {
                RegistrarConnectionContext withConnection => withConnection with { Connection = connection },
                RegistrarTestConnectionContext => new RegistrarTestConnectionContext(connection),
                _ => context,
            };
        }

        var task = (Task)method.Invoke(registrar, arguments)!;
        await task;
        // Result is read by reflection because each method's task carries a different result type.
        Console.WriteLine(JsonSerializer.Serialize(task.GetType().GetProperty("Result")!.GetValue(task), json));
    }
    catch (Exception ex)
    {
        // Invoke wraps an exception thrown before the first await in TargetInvocationException, so
        // the inner one is reported. Fault is printed only for exception types that have such a
        // property.
        var error = ex is TargetInvocationException { InnerException: { } inner } ? inner : ex;
        Console.WriteLine(JsonSerializer.Serialize(new
        {
            Error = error.GetType().Name,
            error.Message,
            Fault = error.GetType().GetProperty("Fault")?.GetValue(error)?.ToString(),
        }, json));
    }
}
