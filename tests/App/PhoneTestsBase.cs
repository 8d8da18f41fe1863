using System;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using WOTAssistant.Stubs.PhoneHost;
using WOTAssistant.Tests.DataServer;
using Xunit;

// The phone tests change the data server's address for a while; nothing runs beside them.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WOTAssistant.Tests.App
{
    /// <summary>
    /// Runs the app on the phone stand-in against the data-server stand-in. The app's tests share the
    /// phone's UI thread and the standard output, so they run one at a time.
    /// </summary>
    [Collection(Collection)]
    public abstract class PhoneTestsBase
    {
        public const string Collection = "Phone";

        protected readonly Phone Phone = new Phone();

        /// <summary>Starts the app afresh, on an empty isolated storage, on a phone set to US English.</summary>
        protected void Start()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("en-US");
            Phone.Start(true);
        }

        /// <summary>Logs in from the login page and dismisses the server's notices.</summary>
        protected void LogIn(string userName, string password, string cluster)
        {
            Run("set UserName " + userName, "set UserPassword " + password, "set CurrentCluster " + cluster, "tap Login");
            while (Guide.OpenMessageBox != null)
            {
                Run("answer");
            }
        }

        /// <summary>Runs the commands and gives what the phone printed meanwhile.</summary>
        protected string Run(params string[] commands)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                foreach (string command in commands)
                {
                    Phone.Run(command);
                }
            }
            finally
            {
                Console.SetOut(console);
            }

            return output.ToString();
        }
    }

    [CollectionDefinition(PhoneTestsBase.Collection)]
    public class PhoneCollection : ICollectionFixture<DataServerFixture>
    {
    }
}
