extern alias client;
using System.Linq;
using Frontend.Infrastructure.Credentials;
using Xunit;
using LoginViewModel = Torvoza.Galtenix.ViewModel.LoginViewModel;
using Registry = Desktop.Common.Registry.Registry;

namespace Galtenix.Tests.ClientStart
{
    /// <summary>
    /// Start and log-in, headless: what of the client's start runs under Mono before the first WPF type. App.Start makes
    /// LegacyAppController(new ClientProjectBuilder()); 060 AppControl's constructor then stops at SetLanguage (its WPF
    /// language metadata) and Login's LoginWindow, so the log-in view model is made here as Login makes it. What it does
    /// on its own - the remembered log-in and the saved password that decide whether Login shows the window - runs.
    /// </summary>
    [Collection(Infrastructure.ConfigureCollection.Name)]
    public class LoginWindowStartTests
    {
        // AppControl.Login skips the window when the view model finds a saved password for the remembered user on the
        // remembered server (AutoLogin): what the last log-in (SaveLogin) or a galtenix:// start (App's
        // LaunchAgainstSpecifiedHostAndDb) left in the registry comes back in the window's fields, and the password is
        // looked up under the lower-cased user and server that SaveLogin saves it under. A remembered user with a
        // password saved only for another server gets the window.
        [Fact]
        public void The_remembered_login_with_a_saved_password_logs_in_without_the_window()
        {
            var keys = new[] { Registry.Key.Username, Registry.Key.ServerName, Registry.Key.Database, Registry.Key.ServerList, Registry.Key.DatabaseList };
            var before = keys.Select(k => Microsoft.Win32.Registry.GetValue(k.RegistryPath, k.RegistryKey, null)).ToArray();
            var credentials = new CredentialsHelper();
            try
            {
                Registry.WriteString(Registry.Key.Username, "kari");
                Registry.WriteString(Registry.Key.ServerName, "DB.Example.org ");
                Registry.WriteString(Registry.Key.Database, "galtenix_prod");
                Registry.WriteStringArray(Registry.Key.ServerList, new[] { "zeta.example.org", "db.example.org" });
                Registry.WriteStringArray(Registry.Key.DatabaseList, new[] { "galtenix_prod" });
                credentials.SaveCredentials("kari", Frontend.CredentialsTests.Secure("s3cret"), "db.example.org");

                var login = new LoginViewModel("", new client::Galtenix.Client.Warmup.ClientProjectBuilder(), null);

                Assert.Equal("kari", login.Username);
                Assert.Equal("DB.Example.org ", login.SelectedServer);
                Assert.Equal("galtenix_prod", login.SelectedDatabase);
                Assert.Equal(new[] { "db.example.org", "zeta.example.org" }, login.Servers);
                Assert.Equal("s3cret", login.Password);
                Assert.True(login.AutoLogin);

                Registry.WriteString(Registry.Key.ServerName, "zeta.example.org");
                var other = new LoginViewModel("", new client::Galtenix.Client.Warmup.ClientProjectBuilder(), null);
                Assert.Equal(string.Empty, other.Password);
                Assert.False(other.AutoLogin);
            }
            finally
            {
                credentials.RemoveCredentials("db.example.org", "kari");
                for (int i = 0; i < keys.Length; i++)
                {
                    if (before[i] == null)
                        Registry.ClearValue(keys[i]);
                    else
                        Microsoft.Win32.Registry.SetValue(keys[i].RegistryPath, keys[i].RegistryKey, before[i]);
                }
            }
        }
    }
}
