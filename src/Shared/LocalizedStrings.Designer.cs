namespace JalvoTo.Shared {
    /// <summary>
    /// Encapsulates embedded data.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    internal sealed class LocalizedStrings {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        internal LocalizedStrings() {
        }
        
        /// <summary>
        ///Returns the cached ResourceManager instance used by this class.
        ///</summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    resourceMan = new System.Resources.ResourceManager(StringTable.Get(884), typeof(LocalizedStrings).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        ///</summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string About_CreatedBy {
            get {
                return ResourceManager.GetString(StringTable.Get(955), resourceCulture);
            }
        }
        
        internal static string CheckLicense_Expired_Message {
            get {
                return ResourceManager.GetString(StringTable.Get(986), resourceCulture);
            }
        }
        
        internal static string CheckLicense_LicenseError_Message {
            get {
                return ResourceManager.GetString(StringTable.Get(1043), resourceCulture);
            }
        }
        
        internal static string CompressionRatio_Calculator_Title {
            get {
                return ResourceManager.GetString(StringTable.Get(1110), resourceCulture);
            }
        }
        
        internal static string Date {
            get {
                return ResourceManager.GetString(StringTable.Get(1177), resourceCulture);
            }
        }
        
        internal static string Error_EvaluationLicenseAlreadyEnabledForMachine_Message {
            get {
                return ResourceManager.GetString(StringTable.Get(1186), resourceCulture);
            }
        }
        
        internal static string Error_EvaluationLicenseInvalid_Message {
            get {
                return ResourceManager.GetString(StringTable.Get(1297), resourceCulture);
            }
        }
        
        internal static string Error_UnableToConnectToInternet_Message {
            get {
                return ResourceManager.GetString(StringTable.Get(1374), resourceCulture);
            }
        }
        
        internal static string Error_UnableToConnectToInternet_Title {
            get {
                return ResourceManager.GetString(StringTable.Get(1453), resourceCulture);
            }
        }
        
        internal static string Error_ValidatingLicense_Message {
            get {
                return ResourceManager.GetString(StringTable.Get(1528), resourceCulture);
            }
        }
        
        internal static string Event {
            get {
                return ResourceManager.GetString(StringTable.Get(1591), resourceCulture);
            }
        }
        
        internal static string FuelSystem_Areas_Title {
            get {
                return ResourceManager.GetString(StringTable.Get(1602), resourceCulture);
            }
        }
        
        internal static string FuelSystem_Boost {
            get {
                return ResourceManager.GetString(StringTable.Get(1647), resourceCulture);
            }
        }
        
        internal static string FuelSystem_Boost_Subtitle {
            get {
                return ResourceManager.GetString(StringTable.Get(1680), resourceCulture);
            }
        }
        
        internal static string FuelSystem_CurrentFlow {
            get {
                return ResourceManager.GetString(StringTable.Get(1731), resourceCulture);
            }
        }
        
        internal static string FuelSystem_Flows_Title {
            get {
                return ResourceManager.GetString(StringTable.Get(1776), resourceCulture);
            }
        }
        
        internal static string FuelSystem_FuelPressure {
            get {
                return ResourceManager.GetString(StringTable.Get(1821), resourceCulture);
            }
        }
        
        internal static string FuelSystem_FuelSystem {
            get {
                return ResourceManager.GetString(StringTable.Get(1868), resourceCulture);
            }
        }
        
        internal static string FuelSystem_Hat {
            get {
                return ResourceManager.GetString(StringTable.Get(1911), resourceCulture);
            }
        }
        
        internal static string FuelSystem_HatArea {
            get {
                return ResourceManager.GetString(StringTable.Get(1940), resourceCulture);
            }
        }
        
        internal static string FuelSystem_HatCheck {
            get {
                return ResourceManager.GetString(StringTable.Get(1977), resourceCulture);
            }
        }
        
        internal static string FuelSystem_IdleCheck {
            get {
                return ResourceManager.GetString(StringTable.Get(2016), resourceCulture);
            }
        }
        
        internal static string FuelSystem_LoopCheck {
            get {
                return ResourceManager.GetString(StringTable.Get(2057), resourceCulture);
            }
        }
        
        internal static string FuelSystem_LoopFlow {
            get {
                return ResourceManager.GetString(StringTable.Get(2098), resourceCulture);
            }
        }
        
        internal static string FuelSystem_LoopJet {
            get {
                return ResourceManager.GetString(StringTable.Get(2137), resourceCulture);
            }
        }
        
        internal static string FuelSystem_Manifold {
            get {
                return ResourceManager.GetString(StringTable.Get(2174), resourceCulture);
            }
        }
        
        internal static string FuelSystem_Nozzles {
            get {
                return ResourceManager.GetString(StringTable.Get(2213), resourceCulture);
            }
        }
        
        internal static string FuelSystem_Pressures_Title {
            get {
                return ResourceManager.GetString(StringTable.Get(2250), resourceCulture);
            }
        }
        
        internal static string FuelSystem_PriCheck {
            get {
                return ResourceManager.GetString(StringTable.Get(2303), resourceCulture);
            }
        }
        
        internal static string FuelSystem_Primary {
            get {
                return ResourceManager.GetString(StringTable.Get(2342), resourceCulture);
            }
        }
        
        internal static string FuelSystem_PrimaryArea {
            get {
                return ResourceManager.GetString(StringTable.Get(2379), resourceCulture);
            }
        }
        
        internal static string FuelSystem_PumpFlow {
            get {
                return ResourceManager.GetString(StringTable.Get(2424), resourceCulture);
            }
        }
        
        internal static string FuelSystem_PumpFlow_Subtitle {
            get {
                return ResourceManager.GetString(StringTable.Get(2463), resourceCulture);
            }
        }
        
        internal static string FuelSystem_PumpLoop_Title {
            get {
                return ResourceManager.GetString(StringTable.Get(2520), resourceCulture);
            }
        }
        
        internal static string FuelSystem_RPM_Subtitle {
            get {
                return ResourceManager.GetString(StringTable.Get(2571), resourceCulture);
            }
        }
        
        internal static string FuelSystem_SecCheck {
            get {
                return ResourceManager.GetString(StringTable.Get(2618), resourceCulture);
            }
        }
        
        internal static string FuelSystem_Secondary {
            get {
                return ResourceManager.GetString(StringTable.Get(2657), resourceCulture);
            }
        }
        
        internal static string FuelSystem_SecondaryArea {
            get {
                return ResourceManager.GetString(StringTable.Get(2698), resourceCulture);
            }
        }
        
        internal static string FuelSystem_Show9000RPM {
            get {
                return ResourceManager.GetString(StringTable.Get(2747), resourceCulture);
            }
        }
        
        internal static string FuelSystem_TargetFlow {
            get {
                return ResourceManager.GetString(StringTable.Get(2792), resourceCulture);
            }
        }
        
        internal static string FuelSystem_TargetFlow_Subtitle {
            get {
                return ResourceManager.GetString(StringTable.Get(2835), resourceCulture);
            }
        }
        
        internal static string FuelSystem_TotalBypass {
            get {
                return ResourceManager.GetString(StringTable.Get(2896), resourceCulture);
            }
        }
        
        internal static string FuelSystem_TotalNozzle {
            get {
                return ResourceManager.GetString(StringTable.Get(2941), resourceCulture);
            }
        }
        
        internal static string FuelSystem_TotalOrifice {
            get {
                return ResourceManager.GetString(StringTable.Get(2986), resourceCulture);
            }
        }
        
        internal static string Info_InitialActivationRequiresInternet_Message {
            get {
                return ResourceManager.GetString(StringTable.Get(3033), resourceCulture);
            }
        }
        
        internal static string Info_InitialActivationRequiresInternet_Title {
            get {
                return ResourceManager.GetString(StringTable.Get(3126), resourceCulture);
            }
        }
        
        internal static string Leanouts_CheckSetting {
            get {
                return ResourceManager.GetString(StringTable.Get(3215), resourceCulture);
            }
        }
        
        internal static string Leanouts_Description {
            get {
                return ResourceManager.GetString(StringTable.Get(3258), resourceCulture);
            }
        }
        
        internal static string Leanouts_Flow {
            get {
                return ResourceManager.GetString(StringTable.Get(3299), resourceCulture);
            }
        }
        
        internal static string Leanouts_FuelPressure {
            get {
                return ResourceManager.GetString(StringTable.Get(3326), resourceCulture);
            }
        }
        
        internal static string Leanouts_IOIC {
            get {
                return ResourceManager.GetString(StringTable.Get(3369), resourceCulture);
            }
        }
        
        internal static string Leanouts_Jet {
            get {
                return ResourceManager.GetString(StringTable.Get(3396), resourceCulture);
            }
        }
        
        internal static string Leanouts_Open8000 {
            get {
                return ResourceManager.GetString(StringTable.Get(3421), resourceCulture);
            }
        }
        
        internal static string Leanouts_Open9000 {
            get {
                return ResourceManager.GetString(StringTable.Get(3456), resourceCulture);
            }
        }
        
        internal static string Leanouts_Title {
            get {
                return ResourceManager.GetString(StringTable.Get(3491), resourceCulture);
            }
        }
        
        internal static string Leanouts1_Title {
            get {
                return ResourceManager.GetString(StringTable.Get(3520), resourceCulture);
            }
        }
        
        internal static string Leanouts2_Title {
            get {
                return ResourceManager.GetString(StringTable.Get(3551), resourceCulture);
            }
        }
        
        internal static string LoadLastFile_Caption {
            get {
                return ResourceManager.GetString(StringTable.Get(3582), resourceCulture);
            }
        }
        
        internal static string LoadLastFile_Message {
            get {
                return ResourceManager.GetString(StringTable.Get(3623), resourceCulture);
            }
        }
        
        internal static string LoadTooltips_Error {
            get {
                return ResourceManager.GetString(StringTable.Get(3664), resourceCulture);
            }
        }
        
        internal static string MailTo_Support {
            get {
                return ResourceManager.GetString(StringTable.Get(3701), resourceCulture);
            }
        }
        
        internal static string Main_Title {
            get {
                return ResourceManager.GetString(StringTable.Get(3730), resourceCulture);
            }
        }
        
        internal static string Main_Title_Lite {
            get {
                return ResourceManager.GetString(StringTable.Get(3751), resourceCulture);
            }
        }
        
        internal static string Menu_About {
            get {
                return ResourceManager.GetString(StringTable.Get(3782), resourceCulture);
            }
        }
        
        internal static string Menu_Advanced {
            get {
                return ResourceManager.GetString(StringTable.Get(3803), resourceCulture);
            }
        }
        
        internal static string Menu_Backup {
            get {
                return ResourceManager.GetString(StringTable.Get(3830), resourceCulture);
            }
        }
        
        internal static string Menu_ChangeSaveFolder {
            get {
                return ResourceManager.GetString(StringTable.Get(3853), resourceCulture);
            }
        }
        
        internal static string Menu_Debug {
            get {
                return ResourceManager.GetString(StringTable.Get(3896), resourceCulture);
            }
        }
        
        internal static string Menu_Exit {
            get {
                return ResourceManager.GetString(StringTable.Get(3917), resourceCulture);
            }
        }
        
        internal static string Menu_File {
            get {
                return ResourceManager.GetString(StringTable.Get(3936), resourceCulture);
            }
        }
        
        internal static string Menu_Help {
            get {
                return ResourceManager.GetString(StringTable.Get(3955), resourceCulture);
            }
        }
        
        internal static string Menu_Load {
            get {
                return ResourceManager.GetString(StringTable.Get(3974), resourceCulture);
            }
        }
        
        internal static string Menu_New {
            get {
                return ResourceManager.GetString(StringTable.Get(3993), resourceCulture);
            }
        }
        
        internal static string Menu_Register {
            get {
                return ResourceManager.GetString(StringTable.Get(4010), resourceCulture);
            }
        }
        
        internal static string Menu_Restore {
            get {
                return ResourceManager.GetString(StringTable.Get(4037), resourceCulture);
            }
        }
        
        internal static string Menu_Save {
            get {
                return ResourceManager.GetString(StringTable.Get(4062), resourceCulture);
            }
        }
        
        internal static string Menu_Settings {
            get {
                return ResourceManager.GetString(StringTable.Get(4081), resourceCulture);
            }
        }
        
        internal static string Results_CorrectedAltitude {
            get {
                return ResourceManager.GetString(StringTable.Get(4108), resourceCulture);
            }
        }
        
        internal static string Results_MainJet {
            get {
                return ResourceManager.GetString(StringTable.Get(4159), resourceCulture);
            }
        }
        
        internal static string Results_Notes {
            get {
                return ResourceManager.GetString(StringTable.Get(4190), resourceCulture);
            }
        }
        
        internal static string Results_Title {
            get {
                return ResourceManager.GetString(StringTable.Get(4217), resourceCulture);
            }
        }
        
        internal static string ShortComment {
            get {
                return ResourceManager.GetString(StringTable.Get(4244), resourceCulture);
            }
        }
        
        internal static string Title_LicenseInvalid {
            get {
                return ResourceManager.GetString(StringTable.Get(1), resourceCulture);
            }
        }
        
        internal static string Tooltip_DefaultText {
            get {
                return ResourceManager.GetString(StringTable.Get(4269), resourceCulture);
            }
        }
        
        internal static string Track {
            get {
                return ResourceManager.GetString(StringTable.Get(4308), resourceCulture);
            }
        }
        
        internal static string Weather_Conventional {
            get {
                return ResourceManager.GetString(StringTable.Get(4319), resourceCulture);
            }
        }
        
        internal static string Weather_CorrectionMethod {
            get {
                return ResourceManager.GetString(StringTable.Get(4360), resourceCulture);
            }
        }
        
        internal static string Weather_DewPoint {
            get {
                return ResourceManager.GetString(StringTable.Get(4409), resourceCulture);
            }
        }
        
        internal static string Weather_FuelTemperature {
            get {
                return ResourceManager.GetString(StringTable.Get(4442), resourceCulture);
            }
        }
        
        internal static string Weather_InputFuelTemperature {
            get {
                return ResourceManager.GetString(StringTable.Get(4489), resourceCulture);
            }
        }
        
        internal static string Weather_Leanouts {
            get {
                return ResourceManager.GetString(StringTable.Get(4546), resourceCulture);
            }
        }
        
        internal static string Weather_Methanol {
            get {
                return ResourceManager.GetString(StringTable.Get(4579), resourceCulture);
            }
        }
        
        internal static string Weather_Pressure_Altitude {
            get {
                return ResourceManager.GetString(StringTable.Get(4612), resourceCulture);
            }
        }
        
        internal static string Weather_Pressure_Normal {
            get {
                return ResourceManager.GetString(StringTable.Get(4663), resourceCulture);
            }
        }
        
        internal static string Weather_RelativeHumidity {
            get {
                return ResourceManager.GetString(StringTable.Get(4710), resourceCulture);
            }
        }
        
        internal static string Weather_SGCorrection {
            get {
                return ResourceManager.GetString(StringTable.Get(4759), resourceCulture);
            }
        }
        
        internal static string Weather_SpecificHumidity {
            get {
                return ResourceManager.GetString(StringTable.Get(4800), resourceCulture);
            }
        }
        
        internal static string Weather_Temperature {
            get {
                return ResourceManager.GetString(StringTable.Get(4849), resourceCulture);
            }
        }
        
        internal static string Weather_Weather {
            get {
                return ResourceManager.GetString(StringTable.Get(4888), resourceCulture);
            }
        }
        
        internal static string WeatherStation_Error_Caption {
            get {
                return ResourceManager.GetString(StringTable.Get(4919), resourceCulture);
            }
        }
        
        internal static string WeatherStation_Error_Message {
            get {
                return ResourceManager.GetString(StringTable.Get(4976), resourceCulture);
            }
        }
    }
}
