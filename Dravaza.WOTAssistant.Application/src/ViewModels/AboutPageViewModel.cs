/*
 * Gives the about page read access to application configuration by returning the injected manager
 * itself as the IApplicationConfiguration.
 */
using System;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.Infrastructure;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
	public class AboutPageViewModel : Conductor<IScreen>.Collection.OneActive
	{
		private readonly IApplicationConfigurationManager _applicationConfigurationManager = null;

		public AboutPageViewModel(IApplicationConfigurationManager applicationConfigurationManager)
		{
			// Rejected at construction, so the ApplicationConfiguration getter never returns null.
			if (applicationConfigurationManager == null)
			{
				throw new ArgumentNullException("applicationConfigurationManager");
			}

			this._applicationConfigurationManager = applicationConfigurationManager;
		}

		public IApplicationConfiguration ApplicationConfiguration
		{
			get
			{
				return this._applicationConfigurationManager;
			}
		}
	}
}
