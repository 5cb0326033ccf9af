using System;
using System.IO;
using System.Net;
using Lornevik.APIs.APIBase.Helpers;
using WebServices;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the stand-in web services once and points every web request of this process at it.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        public const string SALT_WIND_FINGERPRINT = "AQADtEmUaEkSRZEGAAAAAAAAAAAASALTWIND";
        public const string LANTERN_BAY_FINGERPRINT = "AQADtEmUaEkSRZEGAAAAAAAAAAAALANTERNBAY";
        public const string HARBOUR_LIGHTS = "5b11f4ce-a62d-471e-81fc-a69a8278c7da";
        public const string NORTHERN_TIDE = "e6a1b2c3-d4e5-4f60-8a7b-9c0d1e2f3a01";
        public const string TIDAL_COLLECTED = "e6a1b2c3-d4e5-4f60-8a7b-9c0d1e2f3a02";
        public const string SALT_WIND = "0f0e7a2c-1a11-4c3b-9d7e-6b1e2a000001";
        public const string SALT_WIND_PUID = "e3b0c442-98fc-1c14-9afb-f4c8996fb924";

        public readonly StandInServer Server;

        public StandInFixture()
        {
            Server = new StandInServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.json"), 0);
            Server.Start();
            // This runs after Start and reads Server.Port then, so the proxy targets the port the
            // server reports rather than the 0 that was passed.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Server.Port);
        }

        public void Dispose()
        {
            Server.Stop();
        }

        public static MusicBrainzInputClass Input(string xml)
        {
            // The fragment gets a root element, so Input("<a/>") parses
            // "<mb-input><a/></mb-input>".
            return MusicBrainzInputHelper.ParseMBInput("<mb-input>" + xml + "</mb-input>");
        }
    }

    /// <summary>
    /// xUnit creates one StandInFixture for all test classes in this collection and disposes it
    /// after they finish.
    /// </summary>
    [CollectionDefinition("stand-in")]
    public class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }
}
