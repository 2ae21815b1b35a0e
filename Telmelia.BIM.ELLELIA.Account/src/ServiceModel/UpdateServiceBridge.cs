/*
 * Wraps calls to the update service by holding the endpoint address and client application info
 * and creating service clients. Each operation becomes a request contract stamped with the program
 * version and domain id. Callers get a ServiceClient from CreateServiceClient and pass it to the
 * async operations, which return the raw response. DownloadUpdateAsync also streams the returned
 * file to disk inside the chosen directory and reports progress.
 */
namespace Telmelia.BIM.ELLELIA.Account.ServiceModel
{
    using System;
    using System.ServiceModel.Description;
    using System.Threading.Tasks;
    using BimUpdateService;
    using Login;

    public sealed class UpdateServiceBridge
    {
        public ApplicationInfo ClientApplicationInfo { get; }

        private readonly string _endpointAddress;
        
        /// <summary>
        /// Always null: it is readonly and the only constructor sets it so, which means every
        /// created client receives null credentials.
        /// </summary>
        private readonly ClientCredentials _clientCredentials;

        /// <summary>
        /// A new client is returned on every call, and the bridge keeps no reference to it.
        /// </summary>
        public ServiceClient CreateServiceClient()
        {
            return new ServiceClient(this._endpointAddress, this._clientCredentials);
        }

        public UpdateServiceBridge(string endpointAddress, ApplicationInfo clientApplicationInfo)
        {
            this._endpointAddress = endpointAddress ?? throw new ArgumentNullException(nameof(endpointAddress));
            this.ClientApplicationInfo = clientApplicationInfo ?? throw new ArgumentNullException(nameof(clientApplicationInfo));
            this._clientCredentials = null;
        }

        public async Task<LoginUserResponse> LoginUserAsync(ServiceClient client, UserData currentUser)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            if (currentUser == null)
            {
                throw new ArgumentNullException(nameof(currentUser));
            }

            // Username and email must be non-empty; the other user fields are copied even when
            // they are null or empty.
            if (string.IsNullOrEmpty(currentUser.PreferredUsername))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(currentUser.PreferredUsername));
            }

            if (string.IsNullOrEmpty(currentUser.Email))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(currentUser.Email));
            }

            // Maps the local user onto the service's user contract, with SubGuid becoming
            // SubjectId and Identity becoming IdentityId.
            var userContract = new UserContract
            {
                Username = currentUser.PreferredUsername,
                FirstName = currentUser.FirstName,
                LastName = currentUser.LastName,
                Email = currentUser.Email,
                SubjectId = currentUser.SubGuid,
                IdentityId = currentUser.Identity,
                GroupName = currentUser.GroupName,
                RelationTypeName = currentUser.RelationTypeName
            };

            var request = this.CreateBaseInitializedRequestContract<LoginUserRequest>();
            request.User = userContract;

            return await client.ServiceChannel.LoginUserAsync(request).ConfigureAwait(false);
        }

        public async Task<UserStatusResponse> GetUserStatusAsync(ServiceClient client, Guid subjectId, Guid identityId)
        {
            var request = this.CreateBaseInitializedRequestContract<UserStatusRequest>();
            request.SubjectId = subjectId;
            request.IdentityId = identityId;

            return await client.ServiceChannel.GetUserStatusAsync(request).ConfigureAwait(false);
        }

        public async Task<ClientIdResponse> GetClientIdByDomainIdAsync(ServiceClient client)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            var request = this.CreateBaseInitializedRequestContract<ClientIdRequest>();

            return await client.ServiceChannel.GetClientIdByDomainIdAsync(request).ConfigureAwait(false);
        }

        public async Task<LatestVersionResponse> GetLatestVersionAsync(ServiceClient client)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            var request = this.CreateBaseInitializedRequestContract<GetLatestVersionRequest>();

            return await client.ServiceChannel.GetLatestVersionAsync(request).ConfigureAwait(false);
        }

        public async Task<DownloadUpdateResponse> DownloadUpdateAsync(ServiceClient client, string programDestinationPath, Action<double> progressNotify)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            if (programDestinationPath == null)
            {
                throw new ArgumentNullException(nameof(programDestinationPath));
            }

            // This request is built directly rather than through
            // CreateBaseInitializedRequestContract, but it carries the same application info
            // contract.
            var request = new DownloadUpdateRequest
            {
                ApplicationInfo = this.CreateClientApplicationInfoContract()
            };

            var response = await client.ServiceChannel
                .DownloadUpdateAsync(request)
                .ConfigureAwait(false);

            // Without a stream there is nothing to write, so the response is returned and the
            // destination is left untouched.
            if (response.Stream == null)
            {
                return response;
            }

            // An empty destination means the current directory. The prefix gets a trailing
            // separator so that a sibling such as /app/updates does not count as inside /app/upd.
            var destinationFullPath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(programDestinationPath) ? "." : programDestinationPath);
            var destinationPrefix = System.IO.Path.EndsInDirectorySeparator(destinationFullPath)
                                        ? destinationFullPath
                                        : destinationFullPath + System.IO.Path.DirectorySeparatorChar;
            // FileName comes from the service, and resolving it against the destination collapses
            // any .. segments. For example, /app/upd with ../x.zip resolves to /app/x.zip. That
            // lacks the prefix /app/upd/, so the stream is disposed and the call throws. The
            // comparison ignores case.
            var newFullFileName = System.IO.Path.GetFullPath(System.IO.Path.Combine(destinationFullPath, response.FileName));
            if (!newFullFileName.StartsWith(destinationPrefix, StringComparison.OrdinalIgnoreCase))
            {
                response.Stream.Dispose();
                throw new InvalidOperationException("The update file name must refer to a file inside the destination directory.");
            }

            // File.OpenWrite does not truncate an existing file, so without this delete a longer
            // leftover file would keep its trailing bytes.
            if (System.IO.File.Exists(newFullFileName))
            {
                System.IO.File.Delete(newFullFileName);
            }

            // Both streams are disposed when copying ends or throws; from this point the response
            // stream is owned here.
            using (var outputStream = System.IO.File.OpenWrite(newFullFileName))
            using (response.Stream)
            {
                var buffer = new byte[4096];

                int count;
                while ((count = await response.Stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                {
                    await outputStream.WriteAsync(buffer, 0, count).ConfigureAwait(false);

                    // Progress compares the bytes written so far with the size the service
                    // reported, so 8192 of 16384 gives 50. A FileSize of zero yields infinity or
                    // NaN rather than an exception, because the division is on doubles.
                    var copiedLength = (double)outputStream.Length;
                    var fileLength = (double)response.FileSize;
                    var percent = (copiedLength / fileLength) * 100;

                    // The callback is invoked once per chunk of up to 4096 bytes, and because of
                    // ConfigureAwait(false) not necessarily on the caller's context.
                    progressNotify?.Invoke(percent);
                }
            }

            return response;
        }

        public async Task<CleanUpResponse> CleanUpAsync(ServiceClient client, string updateDirectoryName)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            // Null is rejected, but an empty name is sent to the service unchanged.
            if (updateDirectoryName == null)
            {
                throw new ArgumentNullException(nameof(updateDirectoryName));
            }

            var request = this.CreateBaseInitializedRequestContract<CleanUpRequest>();
            request.UpdateDirectoryName = updateDirectoryName;

            return await client.ServiceChannel
                .CleanUpAsync(request)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Creates any BaseRequest-derived type that has a parameterless constructor and fills in
        /// its ApplicationInfo; callers then set the fields specific to the operation.
        /// </summary>
        private TRequestContractType CreateBaseInitializedRequestContract<TRequestContractType>() where TRequestContractType : BaseRequest, new()
        {
            var result = new TRequestContractType();

            result.ApplicationInfo = this.CreateClientApplicationInfoContract();

            return result;
        }

        /// <summary>
        /// A fresh contract is built for each request from ClientApplicationInfo, so no two
        /// requests share one instance.
        /// </summary>
        private ClientApplicationInfoContract CreateClientApplicationInfoContract()
        {
            return new ClientApplicationInfoContract
            {
                ProgramVersion = this.ClientApplicationInfo.Version,
                DomainId = this.ClientApplicationInfo.DomainId
            };
        }
    }
}
