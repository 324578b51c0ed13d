// Stand-in for the store SDK (Galaxy.Api): sign-in with no store client, answered in-process.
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

        /// <summary>
        /// Signs in the local store user; no store server is reached, so the user stays off-line
        /// whatever is asked.
        /// </summary>
        public void SignInGalaxy(bool requireOnline, IAuthListener listener)
        {
            signedIn = true;
            listener.OnAuthSuccess();
        }

        public bool SignedIn() => signedIn;

        public bool IsLoggedOn() => false;
    }

    public class IUtils
    {
        public OverlayState GetOverlayState() => OverlayState.NOT_SUPPORTED;
    }

    public static class GalaxyInstance
    {
        private static readonly IUser user = new IUser();
        private static readonly IUtils utils = new IUtils();

        public static IUser User() => user;

        public static IUtils Utils() => utils;
    }
}
