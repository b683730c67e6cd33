using PriveTec.Core;
using PriveTec.Utils;

/// <summary>
/// The remote config under the name the adverts use: the RemoteConfigS3 service GameLoader registers.
/// </summary>
public static class STRemoteConfig
{
    public static RemoteConfigS3 instance
    {
        get { return (RemoteConfigS3)ServiceContainer.GetService<IRemoteConfig>(); }
    }
}
