/*
 * Builds the data-server settings for one cluster. These are fixed product, company, platform and
 * version strings, a root URI from the WOTASSISTANT_DATA_SERVER_URL variable or a built-in
 * default, a game root from the same variable or a per-cluster map, and a set of relative API
 * paths. GetConfiguration is the only entry point. Any failure inside it, such as an unmapped
 * cluster or a malformed URL, is rethrown as DataServerInteractivityException carrying the
 * cluster's enum name.
 */
using System;
using System.Collections.Generic;
using Tequila.Phone.System.Extensions;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity
{
	internal static class DataServerConfigurationBuilder
	{
		private static class DataServerConfigurationConstants
		{
			public static string Product
			{
				get
				{
					return "wot_assistant";
				}
			}

			/// <summary>
			/// When the WOTASSISTANT_DATA_SERVER_URL variable is set, it replaces the data server root
			/// and every cluster's game root.
			/// </summary>
			public static string LocalServerUrl
			{
				// Returns null when the variable is unset, which the ?? fallbacks rely on; the
				// variable is read afresh on every access.
				get { return Environment.GetEnvironmentVariable("WOTASSISTANT_DATA_SERVER_URL"); }
			}

			public static string DataServerUrl
			{
				get { return LocalServerUrl ?? "http://203.0.113.5"; }
			}

			public static string Company
			{
				get { return "WG"; }
			}

			public static string Platform
			{
				get { return "wp"; }
			}

			public static string Version
			{
				get { return "test"; }
			}

			public static string PortalVersion
			{
				get { return "3.0.8.2"; }
			}

			#region Nested Types

			/// <summary>
			/// Paths with leading slashes that GetConfiguration turns into relative Uri objects; an
			/// absolute value here would make the UriKind.Relative constructor throw.
			/// </summary>
			internal static class DataServerApiConstants
			{
				public static string PrivateAccountInfoUrl
				{
					get { return "/api/player/private/"; }
				}

				public static string SessionRelativeUrl
				{
					get { return "/api/session/"; }
				}

				public static string PlayerInfoRelativeUrl
				{
					get { return "/api/player/"; }
				}

				public static string LoginRelativeUrl
				{
					get { return "/api/login/"; }
				}

				public static string SearchUsersRelativeUrl
				{
					get { return "/api/player/search/"; }
				}

				public static string NewsRelativeUrl
				{
					get { return "/news/rss/"; }
				}

				public static string UserPeriodStatisticsUrl
				{
					get { return "/userstats/2/stats/slice/"; }
				}

				public static string NotifyMessagesUrl
				{
					get { return "/notify/messages/"; }
				}
			}

			#endregion
		}

		/// <summary>
		/// Read for every configuration, so a cluster absent here fails with KeyNotFoundException
		/// even when the environment override is set.
		/// </summary>
		private static readonly Dictionary<DataServerClusterType, string> ServerKeysMap = new Dictionary
			<DataServerClusterType, string>()
		                                                                                  	{
		                                                                                  		{DataServerClusterType.Us, "us"},
		                                                                                  		{DataServerClusterType.Ru, "ru"},
		                                                                                  		{DataServerClusterType.Eu, "eu"}
		                                                                                  	};

		/// <summary>
		/// Game roots per cluster, consulted only when the environment variable is unset.
		/// </summary>
		private static readonly Dictionary
			<DataServerClusterType, string> ServerUrlsMap = new Dictionary<DataServerClusterType, string>()
		                                                	{
		                                                		{DataServerClusterType.Us, "http://game-us.example"},
		                                                		{DataServerClusterType.Ru, "http://game-ru.example"},
		                                                		{DataServerClusterType.Eu, "http://game-eu.example"}
		                                                	};

		public static IDataServerConfiguration GetConfiguration(DataServerClusterType type)
		{
			try
			{
				// The root and game root must be absolute URLs; a relative or malformed override
				// value makes the Uri constructor throw UriFormatException.
				var apiConfiguration = new DataServerApiConfiguration
				{
					RootUri = new Uri(DataServerConfigurationConstants.DataServerUrl),
					WotRootUri = new Uri(DataServerConfigurationConstants.LocalServerUrl ?? ServerUrlsMap[type]),
					SessionRelativeUri =
						new Uri(DataServerConfigurationConstants.DataServerApiConstants.SessionRelativeUrl,
								UriKind.Relative),
					LoginRelativeUri =
						new Uri(DataServerConfigurationConstants.DataServerApiConstants.LoginRelativeUrl,
								UriKind.Relative),
					PlayerInfoRelativeUri =
						new Uri(DataServerConfigurationConstants.DataServerApiConstants.PlayerInfoRelativeUrl,
								UriKind.Relative),
					SearchUsersRelativeUri =
						new Uri(DataServerConfigurationConstants.DataServerApiConstants.SearchUsersRelativeUrl,
								UriKind.Relative),
					NewsRelativeUri =
						new Uri(DataServerConfigurationConstants.DataServerApiConstants.NewsRelativeUrl,
								UriKind.Relative),
					GetUserPeriodStatisticsRelativeUri =
						new Uri(DataServerConfigurationConstants.DataServerApiConstants.UserPeriodStatisticsUrl,
								UriKind.Relative),
					NotifyMessagesRelativeUri =
						new Uri(DataServerConfigurationConstants.DataServerApiConstants.NotifyMessagesUrl,
								UriKind.Relative),
					PrivateAccountInfoUri =
						new Uri(DataServerConfigurationConstants.DataServerApiConstants.PrivateAccountInfoUrl,
								UriKind.Relative)
				};
				// Server holds the short cluster key; for example, Eu maps to "eu".
				return new DataServerConfiguration
				{
					Product = DataServerConfigurationConstants.Product,
					Server = ServerKeysMap[type],
					PortalVersion = DataServerConfigurationConstants.PortalVersion,
					Company = DataServerConfigurationConstants.Company,
					Version = DataServerConfigurationConstants.Version,
					Platform = DataServerConfigurationConstants.Platform, 
					ApiConfiguration = apiConfiguration,
				};
			}
			catch (Exception ex)
			{

				// Enum.GetName yields null for a value with no named member, and the exception
				// then falls back to its default message; the original error stays as the inner
				// exception.
				throw new DataServerInteractivityException(Enum.GetName(typeof(DataServerClusterType), type), ex);
			}


		}
	}
}
