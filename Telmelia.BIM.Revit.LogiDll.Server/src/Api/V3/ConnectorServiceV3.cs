/*
 * Implements the version-3 connector service by forwarding each ConnectorService operation to a
 * single ApiWrapper held in _apiWrapper. ConnectApi creates that wrapper once through
 * ApiWrapperFactory, reuses it on later calls and enables every server feature. DisconnectApi
 * stops and disposes the wrapper and disables the features again. Each operation that calls the
 * wrapper first requires an open connection and throws ApiNotConnectedException otherwise, then
 * checks its arguments. The wrapper's success flag decides whether the response carries the
 * returned data or null, and single elevations are wrapped in one-element arrays.
 */
using System;
using System.IO;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;

namespace Telmelia.BIM.Revit.LogiDll.Server.Api.V3
{
	public sealed class ConnectorServiceV3 : ConnectorService
	{
		#region member variables

		/// <summary>
		/// Null whenever no connection is open; only ConnectApi sets it and DisconnectApi clears
		/// it, and the operations check it before use.
		/// </summary>
		private ApiWrapper _apiWrapper;

		#endregion

		#region construction

		/// <summary>
		/// All arguments go unchanged to the ConnectorService base constructor; no connection is
		/// made here.
		/// </summary>
		public ConnectorServiceV3(string apiPath, IntPtr targetFormHandle, bool rethrowServiceResponseErrors) : base(apiPath, targetFormHandle, rethrowServiceResponseErrors)
		{
		}

		#endregion

		#region connect / disconnect

		/// <summary>
		/// Returns WasConnected true when an existing wrapper is reused and false when a new one
		/// was just created. It returns null, not an exception, when creation fails, so callers
		/// must handle a null response.
		/// </summary>
		protected override ConnectResponse ConnectApi(string apiPath, IntPtr targetFormHandle)
		{
			var wasConnected = false;
			if (_apiWrapper != null)
			{
				wasConnected = true;
			}
			else
			{
				// A failed TryCreate leaves _apiWrapper null, and the following check turns that
				// into the null return.
				if (ApiWrapperFactory.TryCreate(apiPath, targetFormHandle, out ApiWrapper apiWrapper))
				{
					_apiWrapper = apiWrapper;
				}
			}

			if (_apiWrapper == null)
			{
				return null;
			}

			// set server features
			var connectorServiceFeatureMap = GetConnectorServiceFeatureMap();
			// Features are enabled on both the new-connection and the reuse paths, but never when
			// connecting fails.
			connectorServiceFeatureMap.SetAll(true);

			return new ConnectResponse { WasConnected = wasConnected };
		}

		/// <summary>
		/// Without an open connection this only returns WasConnected false; the feature map is
		/// cleared only when a wrapper was actually closed.
		/// </summary>
		protected override DisconnectResponse DisconnectApi()
		{
			var wasConnected = false;
			if (_apiWrapper != null)
			{
				// Stop runs before Dispose, and the field is cleared so later operations throw
				// ApiNotConnectedException instead of reaching a disposed wrapper.
				_apiWrapper.Stop();
				_apiWrapper.Dispose();
				_apiWrapper = null;

				wasConnected = true;

				// set server features
				var connectorServiceFeatureMap = GetConnectorServiceFeatureMap();
				connectorServiceFeatureMap.SetAll(false);
			}

			return new DisconnectResponse { WasConnected = wasConnected };
		}

		#endregion

		#region elevation instances

		/// <summary>
		/// The connection check comes before the argument check, so a null projectElevation on a
		/// disconnected service raises ApiNotConnectedException. elevationInstancesToDelete is
		/// passed on without a null check. On failure all three response fields are null.
		/// </summary>
		protected override ElevationInstancesResponse ChangeElevationInstances(ProjectElevation projectElevation, int elevationInstancesToAdd, Guid[] elevationInstancesToDelete)
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			if (projectElevation == null)
			{
				throw new ArgumentNullException(nameof(projectElevation));
			}

			var success = _apiWrapper.ChangeElevationInstances(projectElevation, elevationInstancesToAdd, elevationInstancesToDelete, out var elevationData, out var addedInstances, out var deletedInstances);
		    return new ElevationInstancesResponse
		           {
		               ElevationData = success ? elevationData : null,
                       AddedInstances = success ? addedInstances : null,
                       DeletedInstances = success ? deletedInstances : null
		           };
		}
        #endregion

        #region elevation

		/// <summary>
		/// The cloned elevation is returned as a one-element array, or null when the wrapper
		/// reports failure.
		/// </summary>
		protected override ElevationResponse CloneElevation(ProjectElevation projectElevation, int elevationInstancesToAdd)
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			if (projectElevation == null)
			{
				throw new ArgumentNullException(nameof(projectElevation));
			}

			var success = _apiWrapper.CloneElevation(projectElevation, elevationInstancesToAdd, out var elevationData);
            return new ElevationResponse
                   {
                       ElevationData = success ? new [] { elevationData } : null
                   };
        }

        /// <summary>
        /// Only a project Guid is taken, so the connection is the only precondition checked.
        /// </summary>
        protected override ElevationResponse CreateElementPriceListElevation(Guid projectGuid)
        {
            if (_apiWrapper == null)
            {
                throw new ApiNotConnectedException();
            }

            var success = _apiWrapper.CreateElementPriceListElevation(projectGuid, out var elevationData);
            return new ElevationResponse
                   {
                       ElevationData = success ? new[] { elevationData } : null
                   };
        }

        /// <summary>
        /// Calls the wrapper's CreateDefaultElevation for the given project; ElevationData is null
        /// if that fails.
        /// </summary>
        protected override ElevationResponse CreateElevation(Guid projectGuid)
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			var success = _apiWrapper.CreateDefaultElevation(projectGuid, out var elevationData);
			return new ElevationResponse
				   {
					   ElevationData = success ? new [] { elevationData } : null
				   };
		}

        /// <summary>
        /// CreateProject and SelectProject share the wrapper's GetProject(bool, ...) overload,
        /// passing true here and false in SelectProject.
        /// </summary>
        protected override ProjectResponse CreateProject()
        {
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			var success = _apiWrapper.GetProject(true, out var projectData);
			return new ProjectResponse
				   {
					   ProjectData = success ? projectData : null
				   };
		}

		protected override ElevationResponse DeleteElevation(ProjectElevation projectElevation)
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			if (projectElevation == null)
			{
				throw new ArgumentNullException(nameof(projectElevation));
			}

			var success = _apiWrapper.DeleteElevation(projectElevation, out var elevationData);
			return new ElevationResponse
				   {
					   ElevationData = success ? new [] { elevationData } : null
				   };
		}

		protected override ElevationResponse EditElevation(ProjectElevation projectElevation)
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			if (projectElevation == null)
			{
				throw new ArgumentNullException(nameof(projectElevation));
			}

			var success = _apiWrapper.EditElevation(projectElevation, out var elevationData);
			return new ElevationResponse
				   {
					   ElevationData = success ? new [] { elevationData } : null
				   };
		}

		/// <summary>
		/// The wrapper's return value is not used here. Filenames, messages and export failures are
		/// returned exactly as the wrapper produced them, with no success check.
		/// </summary>
		protected override ElevationExportResponse ExportL2B(ProjectElevation[] projectElevations)
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			if (projectElevations == null)
			{
				throw new ArgumentNullException(nameof(projectElevations));
			}

			_apiWrapper.ExportL2B(projectElevations, out var filenames, out var messages, out var elevationExportFailures);
			return new ElevationExportResponse
				   {
					   Filenames = filenames,
					   Messages = messages,
					   ElevationExportFailures = elevationExportFailures
				   };
		}

		/// <summary>
		/// Each elevation is fetched separately and only successful results are kept, so the array
		/// can be shorter than the input and need not line up index for index. For three inputs
		/// where the second fails, ElevationData holds two entries. An empty input gives an empty
		/// array, never null.
		/// </summary>
		protected override ElevationResponse GetElevation(ProjectElevation[] projectElevations)
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			if (projectElevations == null)
			{
				throw new ArgumentNullException(nameof(projectElevations));
			}

            var elevationDatas = new System.Collections.Generic.List<ElevationData>();
			foreach (var projectElevation in projectElevations)
			{
				var success = _apiWrapper.GetElevation(projectElevation, out var elevationData);
				if (success)
				{
                    elevationDatas.Add(elevationData);
				}
			}

			return new ElevationResponse
				   {
					   ElevationData = elevationDatas.ToArray()
				   };
		}

		/// <summary>
		/// Unlike CreateProject and SelectProject, this uses the Guid overload of the wrapper's
		/// GetProject.
		/// </summary>
		protected override ProjectResponse GetProject(Guid projectGuid)
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			var success = _apiWrapper.GetProject(projectGuid, out var projectData);
			return new ProjectResponse
				   {
					   ProjectData = success ? projectData : null
				   };
		}

		/// <summary>
		/// fileContent is read through a MemoryStream that is disposed when the method returns.
		/// Messages are returned even when the import fails; ElevationData is null in that case.
		/// </summary>
		protected override ElevationResponse ImportB2L(Guid projectGuid, byte[] fileContent)
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			if (fileContent == null)
			{
				throw new ArgumentNullException(nameof(fileContent));
			}

			using (var stream = new MemoryStream(fileContent))
			{
				stream.Position = 0;
				var success = _apiWrapper.ImportB2L(projectGuid, stream, out var elevationDatas, out var messages);
				return new ElevationResponse
					   {
						   Messages = messages,
						   ElevationData = success ? elevationDatas : null
					   };
			}
		}

		protected override ElevationResponse ImportElevationXml(long revitId, byte[] fileContent)
		{
			throw new NotImplementedException("This method won't be implemented in 'LogiKal 12.0'.");
		}

		/// <summary>
		/// Guard order and result handling match EditElevation: a one-element array on success,
		/// null otherwise.
		/// </summary>
		protected override ElevationResponse RestoreElevation(ProjectElevation projectElevation)
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			if (projectElevation == null)
			{
				throw new ArgumentNullException(nameof(projectElevation));
			}

			var success = _apiWrapper.RestoreElevation(projectElevation, out var elevationData);
			return new ElevationResponse
				   {
					   ElevationData = success ? new [] { elevationData } : null
				   };
		}

		/// <summary>
		/// No input is taken, so only the connection is checked; the elevation comes from the
		/// wrapper's own selection call.
		/// </summary>
		protected override ElevationResponse SelectElevation()
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			var success = _apiWrapper.SelectElevation(out var elevationData);
			return new ElevationResponse
				   {
					   ElevationData = success ? new [] { elevationData } : null
				   };
		}

		protected override ElevationResponse SelectElevationByProject(Guid projectGuid)
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			var success = _apiWrapper.SelectElevationByProject(projectGuid, out var elevationData);
			return new ElevationResponse
				   {
					   ElevationData = success ? new [] { elevationData } : null
				   };
		}

		protected override ProjectResponse SelectProject()
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			var success = _apiWrapper.GetProject(false, out var projectData);
			return new ProjectResponse
				   {
					   ProjectData = success ? projectData : null
				   };
		}

		/// <summary>
		/// The alternative flag is passed straight to the wrapper, and the result is handled like
		/// EditElevation.
		/// </summary>
		protected override ElevationResponse SetElevationAlternative(ProjectElevation projectElevation, bool alternative)
		{
			if (_apiWrapper == null)
			{
				throw new ApiNotConnectedException();
			}

			if (projectElevation == null)
			{
				throw new ArgumentNullException(nameof(projectElevation));
			}

			var success = _apiWrapper.SetElevationAlternative(projectElevation, alternative, out var elevationData);
			return new ElevationResponse
				   {
					   ElevationData = success ? new [] { elevationData } : null
				   };
		}

		#endregion
	}
}
