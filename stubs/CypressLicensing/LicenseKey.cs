// Stand-in for the document server's licensing library: the part of the DocuVault server (service
// "Cypress") that reads the USB hardware licence key (crypToken), decodes an activation code into
// its number of uses and writes an activation into the key. Neither the library nor a key can be
// had here, so every call is refused with the error the server gives when no key is attached:
// nothing is decoded, nothing passes, no key or activation is written anywhere.
namespace Cypress.Licensing
{
    /// <summary>Status codes of the licensing calls (0 = success, which this stand-in never returns).</summary>
    public enum LicenseStatus
    {
        Success = 0,
        NoKeyAttached = 1,
    }

    public static class LicenseKey
    {
        /// <summary>Opens the licence key attached to this computer.</summary>
        public static LicenseStatus Open()
        {
            return LicenseStatus.NoKeyAttached;
        }

        /// <summary>Decodes the activation code issued for the registration name into its number of uses.</summary>
        public static LicenseStatus GetUseCount(string registrationName, string activationCode, out int uses)
        {
            uses = 0;
            return LicenseStatus.NoKeyAttached;
        }

        /// <summary>Writes the activation for the registration name and code into the key.</summary>
        public static LicenseStatus Activate(string registrationName, string activationCode)
        {
            return LicenseStatus.NoKeyAttached;
        }

        public static string ErrorText(LicenseStatus status)
        {
            switch (status)
            {
                case LicenseStatus.Success:
                    return "";
                default:
                    return "The USB hardware key could not be read: no DocuVault licence key is attached to this computer.";
            }
        }
    }
}
