// Stand-in for the publisher SDK (AsmodeeNet): the online statuses a caller can require.
namespace AsmodeeNet.UserInterface
{
    public class InternetConnectionWithScalableServerConnectionOptionalStatus
    {
    }

    public class InternetConnectionWithScalableServerConnectionRequiredStatus
    {
    }
}
