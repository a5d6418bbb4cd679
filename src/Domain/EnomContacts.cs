namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>The registrar handles for a domain covered by one privacy state.</summary>
/// <param name="Registrant">The registrant contact handle.</param>
/// <param name="Privacy">The privacy state these handles were observed under.</param>
internal sealed record EnomContacts(EnomContactDetails Registrant, EnomPrivacyState Privacy);
