using System;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// One DNS resource record the way eNom models it — a typed, named host with its address and,
/// for MX records, a preference.
/// </summary>
/// <remarks>
/// <para><see cref="Name"/> is the host part only, with no domain suffix.</para>
/// <para>
/// A null <see cref="Preference"/> on an MX record is treated as the RFC 5321 default of 10 when
/// records are compared.
/// </para>
/// </remarks>
internal sealed record EnomHostRecord(EnomHostType Type, string Name, string Address, int? Preference)
{
    /// <summary>The RFC 5321 mail-exchange preference applied when an MX record names none.</summary>
    public const int DefaultMxPreference = 10;

    /// <summary>
    /// Only this one character is stripped, repeatedly from the end: "mail.example.com.." becomes
    /// "mail.example.com".
    /// </summary>
    private const char RootDot = '.';

    /// <summary>
    /// Whether this record and <paramref name="other"/> name the same DNS record, by the comparison
    /// the registry applies when it rewrites a zone rather than by ordinal equality.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Every text field compares ignoring case and surrounding whitespace, so a record read back
    /// with a different case still matches the one asked for and an already-present record is not
    /// resubmitted forever.
    /// </para>
    /// <para>
    /// For MX and TXT records the address additionally drops trailing dots: <c>mail.example.com.</c>
    /// and <c>mail.example.com</c> are one record.
    /// </para>
    /// <para>
    /// The MX preference is significant within an MX record and not across record types, so it is
    /// only consulted when both records are MX.
    /// </para>
    /// </remarks>
    public bool Matches(EnomHostRecord other)
    {
        // other must not be null, since its fields are read without a check. Records of different
        // types never match, even with equal name and address.
        if (Type != other.Type)
        {
            return false;
        }

        if (!string.Equals(Name.Trim(), other.Name.Trim(), StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // A missing preference counts as 10, so null matches 10 but not 20; non-MX records ignore
        // Preference entirely.
        if (Type == EnomHostType.Mx && (Preference ?? DefaultMxPreference) != (other.Preference ?? DefaultMxPreference))
        {
            return false;
        }

        // The target host of each record is compared under the same case-insensitive rule as
        // the name above.
        return string.Equals(AddressKey(), other.AddressKey(), StringComparison.OrdinalIgnoreCase);
    }

    private string AddressKey()
    {
        var address = Address.Trim();
        // Other types keep trailing dots, so an A or CNAME value "target." does not match
        // "target".
        if (Type is not (EnomHostType.Mx or EnomHostType.Txt))
        {
            return address;
        }

        // Trailing dots are not part of either type's value. An MX target is a host and is read
        // as one (`mail.example.com.` and `mail.example.com` are one place), and a TXT value is
        // free text where a trailing full stop is a sentence ending rather than content — so a
        // value the registry returns bare must match the one asked for dotted. All of them.
        return address.TrimEnd(RootDot);
    }
}
