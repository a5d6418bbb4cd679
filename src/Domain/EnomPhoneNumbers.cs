using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// Parsing and formatting for the telephone numbers Enom accepts.
/// 
/// <para>
/// Enom expresses a number as a calling code and a subscriber number, joined by a
/// dot and preceded by a <c>+</c>: <c>+1.2025550100</c>. The calling codes are
/// checked against <see cref="EnomCallingCodes"/>.
/// </para>
/// 
/// <para>
/// The formatter is deliberately conservative. A number is either unmistakably
/// international and rewritten into Enom's shape, <b>or it is not touched at
/// all</b> and the caller's value is sent verbatim. Guessing a country for a
/// number written without one would register a domain with a phone number the
/// caller never gave.
/// </para>
/// </summary>
internal static class EnomPhoneNumbers
{
    /// <summary>The international prefix character.</summary>
    private const char InternationalSign = '+';

    /// <summary>
    /// The international dialling prefix written in place of the plus sign.
    /// </summary>
    private const string InternationalPrefix = "00";

    /// <summary>Enom's separator between the calling code and the subscriber number.</summary>
    private const char CodeSeparator = '.';

    /// <summary>
    /// The shortest a subscriber number can be and still be accepted.
    /// </summary>
    private const int MinSubscriberDigits = 4;

    /// <summary>
    /// E.164: no international number — country code plus subscriber — exceeds
    /// fifteen digits.
    /// </summary>
    private const int MaxTotalDigits = 15;

    /// <summary>
    /// Characters a phone number may carry but Enom does not want:
    ///
    /// <list type="bullet">
    ///   <item><description>Space — <c>+1 202 555 0100</c>.</description></item>
    ///   <item><description>Hyphen — <c>+1-2025550100</c>.</description></item>
    ///   <item><description>Parentheses — <c>+1 (202) 5550100</c>.</description></item>
    /// </list>
    /// </summary>
    private static readonly char[] Separators = [' ', '-', '(', ')'];

    /// <summary>
    /// Tries to express a caller's telephone number in Enom's shape.
    ///
    /// <para>
    /// <c>true</c> only when the number is unmistakably international and its
    /// calling code is an assigned one — so the caller may be sent
    /// <paramref name="formatted"/>. <c>false</c> means <b>send the original,
    /// untouched</b>: a domestic number, a blank, a number that is too short or
    /// too long, or a prefix that is not an assigned calling code.
    /// </para>
    /// </summary>
    public static bool TryFormat(string phone, [NotNullWhen(true)] out string? formatted)
    {
        formatted = null;

        if (string.IsNullOrWhiteSpace(phone))
        {
            return false;
        }

        // Trimming first lets a leading space before the plus sign still count as international.
        // The string is non-empty here, because a whitespace-only value has already returned.
        var trimmed = phone.Trim();

        // Which shape is this number written in? Both mean the same thing; the
        // `00` is just the long-hand international prefix.
        string body;
        // A number written with both forms, such as "+00…", keeps its "00" in the body and is then
        // judged as digits.
        if (trimmed[0] == InternationalSign)
        {
            // A lone "+" leaves an empty body, which fails in TrySplit because at least one digit
            // is required.
            body = trimmed[1..];
        }
        else if (trimmed.StartsWith(InternationalPrefix, StringComparison.Ordinal))
        {
            body = trimmed[InternationalPrefix.Length..];
        }
        else
        {
            // No international prefix: the caller wrote a domestic number, and
            // guessing which country it belongs to is not safe.
            return false;
        }

        if (!TrySplit(body, out var code, out var subscriber))
        {
            return false;
        }

        // The subscriber needs at least four digits, so "+1.202" is rejected. The total may be at
        // most fifteen digits: a 1-digit code plus a 14-digit subscriber passes, but a 15-digit
        // subscriber does not.
        if (subscriber.Length < MinSubscriberDigits
            || code.Length + subscriber.Length > MaxTotalDigits)
        {
            return false;
        }

        // If 1 is assigned, "+1.202-555-0100" becomes "+1.2025550100", with the separators
        // dropped.
        formatted = $"{InternationalSign}{code}{CodeSeparator}{subscriber}";
        return true;
    }

    /// <summary>
    /// Divides an international body into its calling code and its subscriber
    /// number: Enom's dotted form first, then a prefix match against the
    /// assigned calling codes.
    ///
    /// <para>
    /// In the dotted form each half is checked on its own, and the part before
    /// the dot must itself be an assigned calling code.
    /// </para>
    /// </summary>
    private static bool TrySplit(
        string body,
        [NotNullWhen(true)] out string? code,
        [NotNullWhen(true)] out string? subscriber)
    {
        code = null;
        subscriber = null;

        // Only the first dot splits the number. A second dot lands in the subscriber half, where
        // TryDigits rejects it.
        var dot = body.IndexOf(CodeSeparator);
        if (dot >= 0)
        {
            // Each half may carry its own separators, but an empty half fails because it has no
            // digits. The code half is only accepted when it is an assigned calling code.
            if (!TryDigits(body[..dot], out var dotted)
                || !EnomCallingCodes.IsAssigned(dotted)
                || !TryDigits(body[(dot + 1)..], out var number))
            {
                return false;
            }

            code = dotted;
            subscriber = number;
            return true;
        }

        if (!TryDigits(body, out var digits))
        {
            return false;
        }

        var prefix = EnomCallingCodes.PrefixOf(digits);
        if (prefix is null)
        {
            return false;
        }

        code = prefix;
        // This can be empty when the digits are only a calling code. The length check in TryFormat
        // rejects that case.
        subscriber = digits[prefix.Length..];
        return true;
    }

    /// <summary>
    /// <c>true</c> when <paramref name="text"/> is made only of digits and the
    /// tolerated separators, and carries at least one digit. Anything else —
    /// letters, a second plus sign, another dot — means the caller wrote
    /// something the formatter does not understand.
    /// </summary>
    private static bool TryDigits(string text, [NotNullWhen(true)] out string? digits)
    {
        var builder = new StringBuilder(text.Length);
        foreach (var character in text)
        {
            if (char.IsAsciiDigit(character))
            {
                builder.Append(character);
            }
            else if (Array.IndexOf(Separators, character) < 0)
            {
                digits = null;
                return false;
            }
        }

        digits = builder.ToString();
        // Text made only of separators, such as "( )", yields no digits and fails.
        return digits.Length > 0;
    }
}
