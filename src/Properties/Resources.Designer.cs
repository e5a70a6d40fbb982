using System.Resources;
using System.Runtime.CompilerServices;

namespace JalvoTo.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx; each property reads the entry of its own name.
    /// </summary>
    public static class Resources
    {
        public static ResourceManager ResourceManager { get; } =
            new ResourceManager("JalvoTo.Properties.Resources", typeof(Resources).Assembly);

        private static string Get([CallerMemberName] string key = null) => ResourceManager.GetString(key);

        public static string About => Get();
        public static string AdjustNozzleOffsets => Get();
        public static string APPLICATION_FILENAME_PROPERTY => Get();
        public static string Application_Title => Get();
        public static string Apply => Get();
        public static string CheckLicense_Failed_Message => Get();
        public static string CheckLicense_Failed_Title => Get();
        public static string CheckLicenseDialog_Title => Get();
        public static string CompressionRatioCalculator => Get();
        public static string Contact_Us => Get();
        public static string ERROR_FILE_CANNOT_BE_LOADED => Get();
        public static string ERROR_INVALID_LICENSE => Get();
        public static string ERROR_LICENSE_APPLICATION_SHUTDOWN => Get();
        public static string ERROR_LICENSE_EXPIRED_SHUTDOWN1 => Get();
        public static string ERROR_LICENSE_EXPIRED_SHUTDOWN2 => Get();
        public static string ErrorDetailSubmitFailed => Get();
        public static string ErrorDetailSubmitFailed2 => Get();
        public static string ErrorDetailSubmittedSuccessfully => Get();
        public static string FlowMeterOffset => Get();
        public static string FunctionServer => Get();
        public static string Leanouts => Get();
        public static string LICENCE_STATUS_PROPERTY => Get();
        public static string LicensingInformation => Get();
        public static string MessageBox_Could_Not_Save_File => Get();
        public static string MessageBox_Could_Not_Save_File_2 => Get();
        public static string NoEmail => Get();
        public static string NoEmailErrorDetail => Get();
        public static string OK => Get();
        public static string Save => Get();
        public static string Saved_Alkyracer_Files___ark____ark => Get();
        public static string SaveFileCommand_CreateFileName_StringFormat_EvterexRacerSave => Get();
        public static string STR_LICENSING_ACTIVATION_STATUS_RESPONSE_ERROR_SERVER => Get();
    }
}
