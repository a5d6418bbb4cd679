/*
 * Names the numeric parameter figures a reply can carry. They run from domain and nameserver
 * fields, through host records and contacts, to the access refusals 378 to 383. Any figure not
 * listed casts to an unnamed value.
 */
namespace Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

/// <summary>RrpResponseParameters.</summary>
internal enum EnomResponseParameter
{
    RegistrantContact = 145,
    Sld = 151,
    Tld = 152,
    DomainName = 153,
    NameServerName = 158,
    NameServerAddress = 159,
    HostRecords = 171,
    AuthorizationAnswer = 185,
    HostName = 194,
    HostAddress = 195,
    DomainNameId = 229,
    ContactGeneric = 232,
    Authorization = 258,
    NameServers = 285,
    ContactInformation = 290,
    MxPreference = 292,
    RecordType = 293,
    AccessStoredProcedure = 378,
    AccessControlLock = 379,
    DomainNotUnderAccount = 380,
    AccessEscrowHold = 381,
    AccessInvalidPartyId = 382,
    AccessInvalidAccessType = 383,
}
