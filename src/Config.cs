/// <summary>
/// Settings of this build; Version is reported to the tracking service as software_version.
/// </summary>
public static class Config {

    public const string Version = "1.0";
}
