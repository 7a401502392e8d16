// Stand-in for Google Sign-In for Unity (Google): signing in, also silently, signs in the
// machine's user at once. The e-mail and display name come from the settings LUDO_GOOGLE_EMAIL
// and LUDO_GOOGLE_NAME, by default the login name (name@localhost).
using System;
using System.Threading.Tasks;

namespace Google
{
    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool RequestIdToken, UseGameSignIn, RequestEmail;
    }

    public class GoogleSignInUser
    {
        public string DisplayName { get; internal set; }
        public string Email { get; internal set; }
    }

    public class GoogleSignIn
    {
        public static GoogleSignInConfiguration Configuration { get; set; }
        public static GoogleSignIn DefaultInstance { get; } = new GoogleSignIn();

        public Task<GoogleSignInUser> SignIn() => Task.FromResult(new GoogleSignInUser
        {
            DisplayName = Setting("LUDO_GOOGLE_NAME", Environment.UserName),
            Email = Setting("LUDO_GOOGLE_EMAIL", Environment.UserName + "@localhost"),
        });

        public Task<GoogleSignInUser> SignInSilently() => SignIn();

        public void SignOut() { }

        static string Setting(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public sealed class SignInException : Exception
        {
            public string Status { get; }
        }
    }
}
