namespace PaperPlaneTools
{
    public class RateBoxSettings
    {
        /// <summary>
        /// Property initializers are not used here; the constructor sets the default so the native
        /// review dialog stays off unless asked for.
        /// </summary>
        public RateBoxSettings()
        {
            UseIOSReview = false;
        }

        /// <summary>
        /// Whether to use native dialog instead of opening browser when displaying
        /// the App Store review for iOS 10.3+ version. The default is <c>false</c>
        /// </summary>
        public bool UseIOSReview { get; set; }
    }
}
