/*
 * Loads an Enom response from a stream and reduces it to an envelope holding the error count,
 * response numbers and registry code, with the reader kept for callers. Unparseable XML or a wrong
 * root element becomes Malformed. A Done value other than true becomes Incomplete, which is raised
 * before any error count is looked at.
 */
using System.Xml;
using System.Xml.Linq;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>Turns Enom's XML answer into an <see cref="EnomEnvelope"/>. DTDs are refused, no external
/// resources are resolved and the document size is capped.</summary>
internal static class EnomXmlParser
{
    private const long MaxCharacters = 4_000_000;

    private static readonly XmlReaderSettings Settings = new()
    {
        DtdProcessing = DtdProcessing.Prohibit,
        XmlResolver = null,
        MaxCharactersInDocument = MaxCharacters,
        IgnoreComments = true,
        IgnoreProcessingInstructions = true,
    };

    public static EnomEnvelope Parse(Stream stream, EnomCommand command)
    {
        XDocument document;
        try
        {
            using var reader = XmlReader.Create(stream, Settings);
            document = XDocument.Load(reader);
        }
        catch (XmlException)
        {
            throw new EnomApiException(EnomApiFault.Malformed, command);
        }

        var root = document.Root;
        if (root is null || !string.Equals(root.Name.LocalName, "interface-response", StringComparison.OrdinalIgnoreCase))
            throw new EnomApiException(EnomApiFault.Malformed, command);

        var response = new EnomReader(root, command);
        var errorCount = response.RequiredNumber("ErrCount");
        if (!string.Equals(response.Text("Done"), "true", StringComparison.OrdinalIgnoreCase))
            throw new EnomApiException(EnomApiFault.Incomplete, command);

        var numbers = new List<int>();
        foreach (var text in response.AllTexts("ResponseNumber"))
        {
            // A single unreadable response number aborts the parse as Unclassified and passes only
            // the numbers read before it; if the second of three fails, only the first is
            // reported.
            if (!EnomResponseNumber.TryParse(text, out var number))
                throw new EnomApiException(EnomApiFault.Unclassified, command, responseNumbers: numbers);
            numbers.Add(number.Value);
        }

        var rrpCode = response.Number("RRPCode");
        // Values above int.MaxValue are clamped instead of overflowing on the cast, so a huge
        // error count still reads as nonzero. A missing RRPCode stays null.
        return new EnomEnvelope(
            response,
            ErrorCount: (int)Math.Min(errorCount, int.MaxValue),
            ResponseNumbers: numbers,
            RrpCode: rrpCode is null ? null : (int)Math.Min(rrpCode.Value, int.MaxValue));
    }
}
