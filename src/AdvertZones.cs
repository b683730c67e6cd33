/// <summary>
/// Where an AdvertEntryPoint plays its advert; the name is reported to analytics.
/// </summary>
public enum AdvertZones
{
    ArenaTraining,
    ArenaChallenge
}
