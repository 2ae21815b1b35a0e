/*
 * Adapts the abstract connector service to the V2 logi-dll API through one ApiWrapper, which
 * ConnectApi creates and DisconnectApi disposes. Every other operation first checks that this
 * wrapper exists and throws ApiNotConnectedException if it does not, so a successful connect must
 * come before any project or elevation call. Each operation then passes its arguments to the
 * matching wrapper method, which returns a success flag and out data. When the flag is false, the
 * response carries null data instead of throwing. Connecting also fills the feature map from the
 * program version, and disconnecting turns every feature off.
 */
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Telmelia.BIM.Revit.LogiDll.Server.Api.V2
{
    /// <summary>
    /// Implementation of api version 2.0, that means logi-dll version 11.4.30.27 and later versions.
    /// </summary>
    /// <remarks>
    /// Restrictions: This system can set only one value successfully if the interface has a async api call due to the fact that the second call before the first is returning delivers wrong data.
    /// </remarks>
    public sealed class ConnectorServiceV2 : ConnectorService
    {
        /// <summary>
        /// The one wrapper that all operations share. Null means not connected. Only ConnectApi
        /// sets it and only DisconnectApi clears it.
        /// </summary>
        private ApiWrapper _apiWrapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectorServiceV2"/> class.
        /// Ctor.
        /// </summary>
        /// <param name="apiPath">The path to the logidll api.</param>
        /// <param name="targetFormHandle">The handle on the Revit main window.</param>
        /// <param name="rethrowServiceResponseErrors">True, if api failures wants be get as an exception. False, if the general failure wants be get.</param>
        public ConnectorServiceV2(string apiPath, IntPtr targetFormHandle, bool rethrowServiceResponseErrors) : base(apiPath, targetFormHandle, rethrowServiceResponseErrors)
        {
        }

        /// <inheritdoc/>
        protected override ConnectResponse ConnectApi(string apiPath, IntPtr targetFormHandle)
        {
            // Reports whether a connection already existed before this call, not whether one
            // exists after it.
            bool wasConnected;

            // A repeated connect keeps the existing wrapper and returns true without logging in
            // again.
            if (_apiWrapper != null)
            {
                wasConnected = true;
            }
            else
            {
                // TryCreate checks the path, sets the API path and application handle, and logs
                // in. If any step fails, _apiWrapper stays null and the method returns null
                // further down.
                if (ApiWrapperFactory.TryCreate(apiPath, targetFormHandle, out var apiWrapper))
                {
                    // Api initializing
                    _apiWrapper = apiWrapper;
                    // A new connection reports false, just as a failed one does. Callers tell them
                    // apart because a failure returns a null response.
                    wasConnected = false;
                }
                else
                {
                    wasConnected = false;
                }
            }

            if (_apiWrapper != null)
            {
                var apiVersion = _apiWrapper.GetProgramVersion();

                // Every feature is switched on first, and then the three version-dependent
                // features below overwrite their own entries.
                var features = GetConnectorServiceFeatureMap();
                features.SetAll(true);

                features.SetIsSupported("SelectElevationByProject", apiVersion >= new Version(11, 4, 34, 3));
                features.SetIsSupported("ImportB2L", apiVersion >= new Version(11, 4, 33, 31));
                features.SetIsSupported("CloneElevation", apiVersion >= new Version(11, 4, 30, 27));
            }
            else
                return null;

            // Reached only when a wrapper exists, whether it was just created or reused.
            return new ConnectResponse()
            {
                WasConnected = wasConnected,
            };
        }

        /// <inheritdoc/>
        protected override DisconnectResponse DisconnectApi()
        {
            // Set to true only when a live wrapper was actually torn down by this call.
            bool wasConnected;
            if (_apiWrapper != null)
            {
                // After this, every operation throws ApiNotConnectedException until ConnectApi
                // succeeds again.
                _apiWrapper.Dispose();
                _apiWrapper = null;
                wasConnected = true;
            }
            else
            {
                wasConnected = false;
            }

            if (wasConnected)
            {
                // Features are switched off only when a connection really ended. Disconnecting
                // while not connected leaves the map as it was.
                var features = GetConnectorServiceFeatureMap();
                features.SetAll(false);
            }

            return new DisconnectResponse()
            {
                WasConnected = wasConnected
            };
        }

        /// <inheritdoc/>
        protected override ProjectResponse CreateProject()
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();

            // The boolean passed to GetProject is the only difference between CreateProject and
            // SelectProject.
            var result = _apiWrapper.GetProject(true, out var projectData);

            return new ProjectResponse()
            {
                ProjectData = result ? projectData : null
            };
        }

        /// <inheritdoc/>
        protected override ProjectResponse SelectProject()
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();

            var result = _apiWrapper.GetProject(false, out var projectData);

            return new ProjectResponse()
            {
                ProjectData = result ? projectData : null
            };
        }

        /// <inheritdoc/>
        protected override ProjectResponse GetProject(Guid projectGuid)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();

            // Looks up an existing project by its guid. A failed lookup gives null ProjectData,
            // not an exception.
            var result = _apiWrapper.GetProject(projectGuid, out var projectData);

            return new ProjectResponse()
            {
                ProjectData = result ? projectData : null
            };
        }

        /// <inheritdoc/>
        protected override ElevationResponse ImportB2L(Guid projectGuid, byte[] fileContent)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();
            // The connection check runs before the null check, so when not connected the caller
            // gets ApiNotConnectedException even if the argument is null.
            if (fileContent == null) throw new ArgumentNullException(nameof(fileContent));

            using (var stream = new MemoryStream(fileContent))
            {
                stream.Position = 0;
                // The stream lives only inside this using block, so the wrapper has to finish
                // reading it before the block ends.
                var result = _apiWrapper.ImportB2L(projectGuid, stream, out var elevationData, out var message);

                // Messages are returned whether or not the import succeeded, so a failed import
                // still passes on the API's text.
                return new ElevationResponse()
                {
                    Messages = message,
                    ElevationData = result ? elevationData : null
                };
            }
        }

        /// <inheritdoc/>
        protected override ElevationExportResponse ExportL2B(ProjectElevation[] elevationGuids)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();
            if (elevationGuids == null) throw new ArgumentNullException(nameof(elevationGuids));

            // The boolean result is ignored here. Filenames, messages and per-elevation failures
            // are returned exactly as the wrapper filled them.
            _apiWrapper.ExportL2B(elevationGuids, out var filenames, out var messages, out var failures);

            return new ElevationExportResponse()
            {
                Filenames = filenames,
                Messages = messages,
                ElevationExportFailures = failures
            };
        }

        /// <inheritdoc/>
        protected override ElevationResponse CreateElevation(Guid projectGuid)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();

            // A single created elevation is wrapped in a one-element array so that every
            // ElevationResponse uses the same shape. Failure gives null, not an empty array.
            var result = _apiWrapper.CreateDefaultElevation(projectGuid, out var data);

            var response = new ElevationResponse()
            {
                ElevationData = result ? new ElevationData[] { data } : null
            };
            return response;
        }

        /// <inheritdoc/>
        protected override ElevationResponse CreateElementPriceListElevation(Guid projectGuid)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();

            // Follows the same pattern as CreateElevation, using a different wrapper call for the
            // price-list elevation.
            var result = _apiWrapper.CreateElementPriceListElevation(projectGuid, out var data);

            var response = new ElevationResponse()
            {
                ElevationData = result ? new ElevationData[] { data } : null
            };
            return response;
        }

        /// <inheritdoc/>
        protected override ElevationResponse GetElevation(ProjectElevation[] projectElevations)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();
            if (projectElevations == null) throw new ArgumentNullException(nameof(projectElevations));

            // Only ElevationGuid is read from each input entry. Each guid is fetched separately.
            var elevationList = new List<ElevationData>();
            foreach (var elevationGuid in projectElevations.Select(projectElevation => projectElevation.ElevationGuid))
            {
                // Elevations that cannot be fetched are skipped silently, so the result can be
                // shorter than the input. It is empty, never null, when nothing is found.
                if (_apiWrapper.GetElevation(elevationGuid, out var elevationData))
                {
                    elevationList.Add(elevationData);
                }
            }

            return new ElevationResponse()
            {
                ElevationData = elevationList.ToArray()
            };
        }

        /// <inheritdoc/>
        protected override ElevationResponse EditElevation(ProjectElevation projectElevation)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();
            if (projectElevation == null) throw new ArgumentNullException(nameof(projectElevation));

            // Only the guid goes to the wrapper. Other fields of projectElevation are not used
            // here.
            var result = _apiWrapper.EditElevation(projectElevation.ElevationGuid, out var data);

            var response = new ElevationResponse()
            {
                ElevationData = result ? new ElevationData[] { data } : null
            };

            return response;
        }

        /// <inheritdoc/>
        protected override ElevationResponse CloneElevation(ProjectElevation projectElevation, int elevationInstancesToAdd)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();
            if (projectElevation == null) throw new ArgumentNullException(nameof(projectElevation));

            // Unlike the guid-based calls, this passes the whole ProjectElevation along with the
            // number of instances to add.
            var result = _apiWrapper.CloneElevation(projectElevation, elevationInstancesToAdd, out var data);

            var response = new ElevationResponse()
            {
                ElevationData = result ? new ElevationData[] { data } : null
            };

            return response;
        }

        /// <inheritdoc/>
        protected override ElevationResponse SelectElevationByProject(Guid projectGuid)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();

            // Returns at most one elevation, chosen within the given project.
            var result = _apiWrapper.SelectElevationByProject(projectGuid, out var data);

            var response = new ElevationResponse()
            {
                ElevationData = result ? new ElevationData[] { data } : null
            };

            return response;
        }

        /// <inheritdoc/>
        protected override ElevationResponse DeleteElevation(ProjectElevation projectElevation)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();
            if (projectElevation == null) throw new ArgumentNullException(nameof(projectElevation));

            // Delete still returns the affected elevation's data on success, wrapped like the
            // other single-elevation results.
            var result = _apiWrapper.DeleteElevation(projectElevation.ElevationGuid, out var data);

            var response = new ElevationResponse()
            {
                ElevationData = result ? new ElevationData[] { data } : null
            };

            return response;
        }

        /// <inheritdoc/>
        protected override ElevationResponse RestoreElevation(ProjectElevation projectElevation)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();
            if (projectElevation == null) throw new ArgumentNullException(nameof(projectElevation));

            // The mirror of DeleteElevation: it passes the same guid and returns the same response
            // shape.
            var result = _apiWrapper.RestoreElevation(projectElevation.ElevationGuid, out var data);

            var response = new ElevationResponse()
            {
                ElevationData = result ? new ElevationData[] { data } : null
            };

            return response;
        }

        /// <inheritdoc/>
        protected override ElevationResponse SetElevationAlternative(ProjectElevation projectElevation, bool alternative)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();
            if (projectElevation == null) throw new ArgumentNullException(nameof(projectElevation));

            // The alternative flag is passed through unchanged together with the elevation guid.
            var result = _apiWrapper.SetElevationAlternative(projectElevation.ElevationGuid, alternative, out var data);

            var response = new ElevationResponse()
            {
                ElevationData = result ? new ElevationData[] { data } : null
            };

            return response;
        }

        /// <inheritdoc/>
        protected override ElevationInstancesResponse ChangeElevationInstances(ProjectElevation projectElevation, int elevationInstancesToAdd, Guid[] elevationInstancesToDelete)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();
            if (projectElevation == null) throw new ArgumentNullException(nameof(projectElevation));

            // Returns the updated elevations plus the guids of added and removed instances through
            // three out values.
            var result = _apiWrapper.ChangeElevationInstances(projectElevation, elevationInstancesToAdd, elevationInstancesToDelete, out var data, out var added, out var deleted);

            // On failure all three outputs are set to null together, so a caller never sees
            // partial results.
            var response = new ElevationInstancesResponse()
            {
                ElevationData = result ? data : null,
                AddedInstances = result ? added : null,
                DeletedInstances = result ? deleted : null
            };

            return response;
        }

        /// <inheritdoc/>
        protected override ElevationResponse ImportElevationXml(long revitId, byte[] fileContent)
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();
            if (fileContent == null) throw new ArgumentNullException(nameof(fileContent));

            // Narrowing long to int runs unchecked by default in C#, so ids outside the int range
            // wrap around. For example, 2147483648 becomes -2147483648.
            var result = _apiWrapper.ImportElevationXml((int)revitId, fileContent, out var elevationData);

            return new ElevationResponse()
            {
                ElevationData = result ? new ElevationData[] { elevationData } : null
            };
        }

        /// <inheritdoc/>
        protected override ElevationResponse SelectElevation()
        {
            if (_apiWrapper == null) throw new ApiNotConnectedException();

            // Takes no arguments, so which elevation is chosen depends entirely on the API's own
            // selection.
            var result = _apiWrapper.SelectElevation(out var elevationData);

            return new ElevationResponse()
            {
                ElevationData = result ? new ElevationData[] { elevationData } : null
            };
        }
    }
}
