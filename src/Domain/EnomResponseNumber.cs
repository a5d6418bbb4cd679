using System.Globalization;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// A six-digit number from Enom's error and warning vocabulary: which system
/// raised it, what went wrong, and which input it is about.
///
/// <code>
///   1 57 008
///   │ └┬┘ └┬┘
///   │  │   └── parameter number (last three digits)
///   │  └────── error code (the two digits after the first)
///   └────────── system (the first digit)
/// </code>
/// </summary>
internal readonly record struct EnomResponseNumber(int Value)
{
    /// <summary>The smallest well-formed number: a leading digit and five zeros.</summary>
    public const int MinValue = 100000;

    /// <summary>The largest representable number.</summary>
    public const int MaxValue = 999999;

    // Named, because a reader should not have to remember that 79 is where
    // contact fields stop.

    /// <summary>The first contact-object field an error may name.</summary>
    public const int FirstContactField = 1;

    /// <summary>
    /// The last contact-object field an error may name.
    /// </summary>
    public const int LastContactField = 79;

    /// <summary>
    /// Dividing by this leaves the leading system digit, surfaced as
    /// <see cref="Origin"/>.
    /// </summary>
    private const int SystemDivisor = 100_000;

    /// <summary>
    /// Dividing by this drops the three-digit parameter number.
    /// </summary>
    private const int ErrorDivisor = 1_000;

    /// <summary>The error code is the two digits that follow the system digit.</summary>
    private const int ErrorModulus = 100;

    /// <summary>The parameter number is the last three digits.</summary>
    private const int ParameterModulus = 1_000;

    /// <summary>
    /// The constructor takes any int, and only TryParse enforces the six-digit range. As an
    /// example, 157008 gives Origin 157008 / 100000 = 1, Error 157008 / 1000 % 100 = 57 and
    /// ParameterNumber 157008 % 1000 = 8.
    /// </summary>
    public int Value { get; init; } = Value;

    /// <summary>Which system raised the number.</summary>
    public EnomResponseSystem Origin => (EnomResponseSystem)(Value / SystemDivisor);

    /// <summary>What went wrong.</summary>
    public EnomResponseError Error => (EnomResponseError)(Value / ErrorDivisor % ErrorModulus);

    /// <summary>The parameter number the error is about.</summary>
    public int ParameterNumber => Value % ParameterModulus;

    /// <summary>Which input the error is about.</summary>
    public EnomResponseParameter Parameter => (EnomResponseParameter)ParameterNumber;

    /// <summary>Whether the number names one of the contact-object fields
    /// (<see cref="FirstContactField"/>..<see cref="LastContactField"/>).</summary>
    public bool IsContactField()
    {
        // 157008 names field 8, which is a contact field. 157000 names parameter 0, which falls
        // outside 1..79, so it is not.
        var parameter = ParameterNumber;
        return parameter >= FirstContactField && parameter <= LastContactField;
    }

    /// <summary>
    /// Reads <paramref name="text"/> as a number from Enom's vocabulary. Strict:
    /// the value must be plain digits in the six-digit range.
    /// </summary>
    public static bool TryParse(string? text, out EnomResponseNumber number)
    {
        // The out parameter must be assigned before the early return, and default is left there on
        // failure.
        number = default;

        // NumberStyles.None rejects signs, surrounding whitespace and group separators. Null also
        // fails. Leading zeros still parse, so "0157008" is read as 157008, while "099999" becomes
        // 99999 and falls below MinValue.
        if (!int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out var value)
            || value < MinValue
            || value > MaxValue)
        {
            return false;
        }

        number = new EnomResponseNumber(value);
        return true;
    }
}
