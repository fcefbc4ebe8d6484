// Stand-in for the host program's string resources (Pr0fileEditorForms.Localize): the English
// texts of every string this assembly shows. Texts used with string.Format keep their {0}.
namespace Pr0fileEditorForms
{
    public static class Localize
    {
        public static string AddToFavorites { get { return "Add to favorites"; } }
        public static string Apply { get { return "Apply"; } }
        public static string ApplyAll { get { return "Apply all"; } }
        public static string Axes { get { return "Axes"; } }
        public static string Axis { get { return "Axis"; } }
        public static string Back { get { return "Back"; } }
        public static string BatteryLife { get { return "Battery life"; } }
        public static string Blue { get { return "Blue"; } }
        public static string Calibrated { get { return "Calibrated"; } }
        public static string Calibrating { get { return "Calibrating"; } }
        public static string Calibration { get { return "Calibration"; } }
        public static string Cancel { get { return "Cancel"; } }
        public static string Clear { get { return "Clear"; } }
        public static string CreateNew { get { return "Create new"; } }
        public static string Day { get { return "Day"; } }
        public static string Days { get { return "Days"; } }
        public static string Delete { get { return "Delete"; } }
        public static string DeleteDirectory { get { return "Delete folder"; } }
        public static string DownloadDriverVersion { get { return "Download driver {0}"; } }
        public static string DownloadProgress { get { return "Downloaded {0}"; } }
        public static string DownloadSoftwareVersion { get { return "Download software {0}"; } }
        public static string DownloadingDriverVersion { get { return "Downloading driver {0}"; } }
        public static string DownloadingSoftwareVersion { get { return "Downloading software {0}"; } }
        public static string DpiLevel { get { return "DPI level"; } }
        public static string DriverUpdateAvailable { get { return "A driver update is available"; } }
        public static string DriverVersionReady { get { return "Driver {0} is ready to install"; } }
        public static string Dynamic { get { return "Dynamic"; } }
        public static string EstimatedTimeRemaining { get { return "Estimated time remaining"; } }
        public static string FileOpenFailed { get { return "The file could not be opened."; } }
        public static string Full { get { return "Full"; } }
        public static string GalraZoDefault { get { return "Default profile"; } }
        public static string Green { get { return "Green"; } }
        public static string High { get { return "High"; } }
        public static string HorizontalScroll { get { return "Horizontal scroll"; } }
        public static string HorizontalScrollLeft { get { return "Scroll left"; } }
        public static string HorizontalScrollRight { get { return "Scroll right"; } }
        public static string Hour { get { return "Hour"; } }
        public static string Hours { get { return "Hours"; } }
        public static string Import { get { return "Import"; } }
        public static string Install { get { return "Install"; } }
        public static string LinkAxis { get { return "Link axes"; } }
        public static string LinkToProgram { get { return "Link to program..."; } }
        public static string Low { get { return "Low"; } }
        public static string Max { get { return "Max"; } }
        public static string Medium { get { return "Medium"; } }
        public static string Min { get { return "Min"; } }
        public static string Minute { get { return "Minute"; } }
        public static string Minutes { get { return "Minutes"; } }
        public static string Mouse { get { return "Mouse"; } }
        public static string MouseAxisSensitivity { get { return "Mouse axis sensitivity"; } }
        public static string MouseResponseDpi { get { return "Mouse response (DPI)"; } }
        public static string MouseX { get { return "Mouse X"; } }
        public static string MouseY { get { return "Mouse Y"; } }
        public static string OK { get { return "OK"; } }
        public static string Off { get { return "Off"; } }
        public static string On { get { return "On"; } }
        public static string OpenLocation { get { return "Open location"; } }
        public static string Print { get { return "Print"; } }
        public static string ProfileModified { get { return "Profile modified"; } }
        public static string ProfileModifiedDoYouWantToReload { get { return "The profile was changed outside the editor. Do you want to reload it?"; } }
        public static string RGB { get { return "RGB"; } }
        public static string Red { get { return "Red"; } }
        public static string RemoveFromFavorites { get { return "Remove from favorites"; } }
        public static string RemoveLink { get { return "Remove link"; } }
        public static string RemoveLinkTo { get { return "Remove link to {0}"; } }
        public static string Rename { get { return "Rename"; } }
        public static string Reset { get { return "Reset"; } }
        public static string SetAsDefault { get { return "Set as default"; } }
        public static string SoftwareUpdateAvailable { get { return "A software update is available"; } }
        public static string SoftwareVersionReady { get { return "Software {0} is ready to install"; } }
        public static string Swatch { get { return "Swatch"; } }
        public static string Test { get { return "Test"; } }
        public static string TimeEditor { get { return "Time editor"; } }
        public static string TypeDelay { get { return "Type delay"; } }
        public static string Untitled { get { return "Untitled"; } }
        public static string Year { get { return "Year"; } }
        public static string Years { get { return "Years"; } }
        public static string YourDriverIsUpToDate { get { return "Your driver is up to date"; } }
        public static string YourSoftwareIsUpToDate { get { return "Your software is up to date"; } }
    }
}
