// Stand-in for the store SDK (Galaxy.Api): sign-in to the in-process store service, with no store client.
namespace Galaxy.Api
{
    public enum FailureReason
    {
        FAILURE_REASON_UNDEFINED
    }

    public enum OverlayState
    {
        NOT_SUPPORTED
    }

    public abstract class IAuthListener
    {
        public abstract void OnAuthSuccess();
        public abstract void OnAuthFailure(FailureReason failureReason);
        public abstract void OnAuthLost();
    }

    public class IUser
    {
        private bool signedIn;
        private static readonly GalaxyID localUser = new GalaxyID(1);

        /// <summary>
        /// Signs in the local store user to the in-process store service; no store server is reached.
        /// </summary>
        public void SignInGalaxy(bool requireOnline, IAuthListener listener)
        {
            signedIn = true;
            listener.OnAuthSuccess();
        }

        public bool SignedIn() => signedIn;

        /// <summary>
        /// The store service is in-process, so a signed-in user is logged on to it.
        /// </summary>
        public bool IsLoggedOn() => signedIn;

        public GalaxyID GetGalaxyID() => signedIn ? localUser : new GalaxyID(0);
    }

    public class IUtils
    {
        public OverlayState GetOverlayState() => OverlayState.NOT_SUPPORTED;
    }

    public static class GalaxyInstance
    {
        private static readonly IUser user = new IUser();
        private static readonly IUtils utils = new IUtils();
        private static readonly IStats stats = new IStats();

        public static IUser User() => user;

        public static IUtils Utils() => utils;

        public static IStats Stats() => stats;
    }
}
