/*
 * Holds the portal links for one server region and raises a change notice for each, so bound views
 * pick up new values. UpdateClusterType is the single place that changes the region. It checks the
 * region against the three supported ones, builds the registration link from a template, and looks
 * up the other four links in static per-region maps. Any failure comes out wrapped in
 * ApplicationConfigurationException. Until that method first succeeds, every link is null. The
 * reported application version is a fixed string.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Infrastructure
{
    public class ApplicationConfigurationManager : PropertyChangedBase, IApplicationConfigurationManager
    {
        #region Private Properties

        /// <summary>
        /// These backing fields stay null until UpdateClusterType runs for a supported region.
        /// </summary>
        private string _registrationUrl;
        private string _forgotPasswordUrl;
        private string _siteUrl;
        private string _licenseAgreementUrl;
        private string _supportUrl;

        #endregion

        #region Private Static Properties

        /// <summary>
        /// The {0} slot takes the lower-cased enum member name ("na" for Us), so renaming a
        /// DataServerClusterType member changes the registration link.
        /// </summary>
        private const string RegistrationUriTemplate = "http://registration.game-portal.example/register/premium/{0}/?code=REGISTRATION_CODE_PLACEHOLDER";

        /// <summary>
        /// The four maps hold the same three keys that ValidateSupport accepts. A region added to
        /// ValidateSupport but missing from a map makes the indexer lookup throw
        /// KeyNotFoundException, which UpdateClusterType then wraps.
        /// </summary>
        private static readonly Dictionary<DataServerClusterType, string> LicenseAgreementUriMap
            = new Dictionary<DataServerClusterType, string>
                  {
                      {DataServerClusterType.Eu, "http://eu.game-portal.example/en/user_agreement"},
                      {DataServerClusterType.Ru, "http://ru.game-portal.example/ru/user_agreement"},
                      {DataServerClusterType.Us, "http://na.game-portal.example/en/user_agreement"}
                  };

        private static readonly Dictionary<DataServerClusterType, string> SupportUriMap
            = new Dictionary<DataServerClusterType, string>
                  {
                      {DataServerClusterType.Eu, "https://support.eu.game-portal.example"},
                      {DataServerClusterType.Ru, "https://support.ru.game-portal.example"},
                      {DataServerClusterType.Us, "https://support.na.game-portal.example"}
                  };

        private static readonly Dictionary<DataServerClusterType, string> ForgotPasswordUriMap
            = new Dictionary<DataServerClusterType, string>
                  {
                      {DataServerClusterType.Eu, "https://eu.game-portal.example/personal/password_reset/new/"},
                      {DataServerClusterType.Ru, "https://ru.game-portal.example/personal/password_reset/new/"},
                      {DataServerClusterType.Us, "https://na.game-portal.example/personal/password_reset/new/"}
                  };

        private static readonly Dictionary<DataServerClusterType, string> SiteUriMap
            = new Dictionary<DataServerClusterType, string>
                  {
                      {DataServerClusterType.Eu, "http://eu.game-portal.example/"},
                      {DataServerClusterType.Ru, "http://ru.game-portal.example/"},
                      {DataServerClusterType.Us, "http://na.game-portal.example/"}
                  };
        #endregion

        #region IApplicationConfigurationManager Members

        /// <summary>
        /// The setter is private, so only UpdateClusterType changes this link. Each set raises
        /// PropertyChanged through Caliburn.Micro's NotifyOfPropertyChange.
        /// </summary>
        public string RegistrationUrl
        {
            get { return _registrationUrl; }
            private set
            {
                _registrationUrl = value;
                NotifyOfPropertyChange(() => RegistrationUrl);
            }
        }

        /// <summary>
        /// Unlike the registration, forgot-password and site links, this setter is public. Outside
        /// code can replace the link, and it stays until the next UpdateClusterType call overwrites
        /// it.
        /// </summary>
        public string LicenseAgreementUrl
        {
            get { return _licenseAgreementUrl; }
            set
            {
                _licenseAgreementUrl = value;
                NotifyOfPropertyChange(() => LicenseAgreementUrl);
            }
        }

        /// <summary>
        /// This setter is public as well, so an assigned value also lasts only until the next
        /// UpdateClusterType call.
        /// </summary>
        public string SupportUrl
        {
            get { return _supportUrl; }
            set
            {
                _supportUrl = value;
                NotifyOfPropertyChange(() => SupportUrl);
            }
        }

        public string ForgotPasswordUrl
        {
            get { return _forgotPasswordUrl; }
            private set
            {
                _forgotPasswordUrl = value;
                NotifyOfPropertyChange(() => ForgotPasswordUrl);
            }
        }

        public string SiteUrl
        {
            get { return _siteUrl; }
            private set
            {
                _siteUrl = value;
                NotifyOfPropertyChange(() => SiteUrl);
            }
        }

        /// <summary>
        /// Returns the literal "1.0" whatever version the executing assembly carries.
        /// </summary>
        public string CurrentApplicationVersion
        {

            get
            {
                string clientVersion = Assembly.GetExecutingAssembly().FullName;
                new AssemblyName(clientVersion);
                return "1.0";
            }
        }

        /// <summary>
        /// Validation runs first, so an unsupported value fails before any property changes. A
        /// failure partway through leaves the earlier properties already updated and notified.
        /// Every exception is rethrown as ApplicationConfigurationException with the enum name; for
        /// an undefined value Enum.GetName gives null.
        /// </summary>
        public void UpdateClusterType(DataServerClusterType dataServerClusterType)
        {
            try
            {
                ValidateSupport(dataServerClusterType);
                // The lower-cased enum name is the region code, e.g. "eu" for Eu; Us is "na", as in
                // the maps above.
                RegistrationUrl = string.Format(RegistrationUriTemplate, dataServerClusterType == DataServerClusterType.Us ? "na" : Enum.GetName(typeof (DataServerClusterType), dataServerClusterType).ToLowerInvariant());
                ForgotPasswordUrl = ForgotPasswordUriMap[dataServerClusterType];
                SiteUrl = SiteUriMap[dataServerClusterType];
                LicenseAgreementUrl = LicenseAgreementUriMap[dataServerClusterType];
                SupportUrl = SupportUriMap[dataServerClusterType];
            }
            catch (Exception error)
            {
                throw new ApplicationConfigurationException(Enum.GetName(typeof (DataServerClusterType), dataServerClusterType), error);
            }
        }

        /// <summary>
        /// Accepts exactly Eu, Us and Ru. Any other value, such as an integer cast to the enum,
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private static void ValidateSupport(DataServerClusterType type)
        {
            switch (type)
            {
                case DataServerClusterType.Eu:
                case DataServerClusterType.Us:
                case DataServerClusterType.Ru:
                    return;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }
        #endregion
    }
}
