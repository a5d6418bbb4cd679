using System.Text;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// One eNom email forwarding rule: a local part the domain receives mail on and the single
/// address it is delivered to.
/// </summary>
/// <remarks>
/// <para>
/// Both fields are redacted from the type's <c>ToString()</c> output. A forwarding destination is a
/// real mailbox address, and a rule list is a configuration a support trace has no reason to carry
/// in the clear.
/// </para>
/// </remarks>
internal sealed record EnomForwardingRule(string Alias, string Destination)
{
    /// <summary>
    /// Replaces the record's default member listing, so ToString shows only masks; a property added
    /// later stays out of ToString unless appended here.
    /// </summary>
    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("Alias = ").Append("***");
        builder.Append(", Destination = ").Append("***");
        return true;
    }
}
