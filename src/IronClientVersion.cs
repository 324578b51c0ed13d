/// <summary>
/// Generated code. DO NOT MODIFY!
/// </summary>
public static class IronClientVersion
{
    public const string Version = "1.0.0.1290";

    /// <summary>
    /// The rules engine version is a separate integer, independent of the client build string.
    /// </summary>
    public const int RulesEngineVersion = 1;
}
