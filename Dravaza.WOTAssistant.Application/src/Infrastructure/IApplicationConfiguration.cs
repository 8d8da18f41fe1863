/*
 * Read-only application settings: the registration, license, password-recovery, site and support
 * addresses as strings, plus the running version.
 */
namespace Dravaza.WOTAssistant.Application.Infrastructure
{
    public interface IApplicationConfiguration
    {
        string RegistrationUrl { get; }

        string LicenseAgreementUrl { get; }

        string ForgotPasswordUrl { get; }

        string SiteUrl { get; }

        string CurrentApplicationVersion { get; }

        string SupportUrl { get; }
    }
}
