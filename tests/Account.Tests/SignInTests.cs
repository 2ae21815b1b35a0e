/*
 * Tests the sign-in path and its connection error bookkeeping without any server, using free
 * loopback ports as addresses so that the sign-in provider and the connection check fail. The
 * tests assert which error flags follow, which error text wins by priority, and how a reset
 * connection during a service call is worded.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading.Tasks;
using IdentityModel.OidcClient;
using Telmelia.BIM.ELLELIA.Account.Login;
using Telmelia.BIM.ELLELIA.Account.ServiceModel;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Account.Tests
{
    /// <summary>
    /// The sign-in and licence servers are not rebuilt: the addresses point at this machine, where
    /// nothing answers, and the account code's own handling must then refuse.
    /// </summary>
    public sealed class SignInTests
    {
        /// <summary>
        /// Binding port 0 lets the operating system pick a free port, and stopping the listener
        /// releases it, so the returned address points at a port where nothing listens. Each call
        /// yields its own address.
        /// </summary>
        private static string UnusedLoopbackAddress()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        [Fact]
        public async Task SignInWithoutServerGivesNoUserAndFlagsOnlyTheInteractiveLogin()
        {
            var errorHandler = new ServiceConnectionErrorHandler("Manufacturer", UnusedLoopbackAddress());
            var oidcClient = new OidcClient(new OidcClientOptions
            {
                Authority = UnusedLoopbackAddress(),
                ClientId = "client",
                Scope = "openid",
                RedirectUri = "http://127.0.0.1:7892/",
                Browser = new LoginView(),
            });
            var provider = new OdidLoginProvider(oidcClient, new UpdateServiceBridge(UnusedLoopbackAddress(), new ApplicationInfo(new Version(1, 0), "domain")), errorHandler);

            // A silent sign-in with a stored refresh token only logs its failure.
            Assert.Null(await provider.BackgroundLogin("refresh-token"));
            Assert.False(errorHandler.HasErrors());

            // The interactive login sets only the login failure, so its text is the prioritized
            // one, and it is not counted as a connection error.
            Assert.Null(await provider.Login());
            Assert.True(errorHandler.LoginFailed());
            Assert.Equal(errorHandler.LoginFailedText, errorHandler.CreatePrioritizedErrorText());
            Assert.True(errorHandler.HasNoConnectionErrors());
        }

        [Fact]
        public void ConnectionCheckFlagsServersThatDoNotAnswer()
        {
            var errorHandler = new ServiceConnectionErrorHandler("Manufacturer", UnusedLoopbackAddress() + "BimUpdateService.svc");

            // With nothing answering at the endpoint, the check records errors that count as
            // connection errors and outrank the login failure text.
            errorHandler.CheckForErrors();

            Assert.True(errorHandler.HasErrors());
            Assert.False(errorHandler.HasNoConnectionErrors());
            Assert.NotEqual(errorHandler.LoginFailedText, errorHandler.CreatePrioritizedErrorText());
        }

        [Fact]
        public void ErrorTextFollowsPriorityAndOnlyServiceProblemsCountAsConnectionErrors()
        {
            var errorHandler = new ServiceConnectionErrorHandler("Manufacturer", "endpoint");

            errorHandler.SetError(ServiceConnectionErrorType.LoginFailed, true);
            errorHandler.SetError(ServiceConnectionErrorType.UpdateCheckFailed, true);
            // A failed update check outranks a failed login and yields the old version text;
            // neither flag counts as a connection error.
            Assert.Equal(errorHandler.OldVersionText, errorHandler.CreatePrioritizedErrorText());
            Assert.True(errorHandler.HasNoConnectionErrors());

            // A missing sign-in service connection outranks both and is the first flag here that
            // counts as a connection error.
            errorHandler.SetError(ServiceConnectionErrorType.NoOdidConnection, true);
            Assert.Equal(errorHandler.ArbitraryFailureText, errorHandler.CreatePrioritizedErrorText());
            Assert.False(errorHandler.HasNoConnectionErrors());

            // No internet connection outranks every flag set so far.
            errorHandler.SetError(ServiceConnectionErrorType.NoInternetConnection, true);
            Assert.Equal(errorHandler.NoInternetText, errorHandler.CreatePrioritizedErrorText());

            // A failed update check of the login path is no connection problem of the sign-in.
            errorHandler.ResetErrors();
            // After the reset an unexpected error alone counts as a connection error, yet it has
            // no text of its own, so the prioritized text is empty.
            errorHandler.SetError(ServiceConnectionErrorType.UnexpectedError, true);
            Assert.False(errorHandler.HasNoConnectionErrors());
            Assert.Equal(string.Empty, errorHandler.CreatePrioritizedErrorText());
        }

        [Fact]
        public void ConnectionResetDuringAServiceCallGetsTheGenericMessage()
        {
            // A communication failure whose cause is a reset connection is resolved to the generic
            // communication error message.
            var exception = new CommunicationException("reset", new IOException("Connection reset by peer"));

            Assert.True(ServiceErrorMessageFactory.TryResolve(exception, out string message));
            Assert.Equal(ServiceErrorMessageFactory.CreateCommunicationErrorMessage(), message);
        }
    }
}
