/*
 * Registers the two seekers and every page view model with SimpleIoc's default container when it
 * is constructed, then exposes each one as a property that resolves it from that container.
 * Because GetInstance without a key returns one cached instance per type, a page bound through the
 * locator and code that resolves the same type share one object. The two results-page properties
 * differ from the rest: when they are read again while Globals.LoadData is set, they make the
 * existing model process again.
 */
using BitRateCalculator.Helpers;
using BitRateCalculator.Pages;
using BitRateCalculator.Pages.CANFD;
using BitRateCalculator.Pages.FlexCAN;
using BitRateCalculator.Pages.MISC;
using BitRateCalculator.Pages.RSS_Feed;
using BitRateCalculator.Pages.SJA;
using GalaSoft.MvvmLight.Ioc;
using Peak.Can.Bitrate;

namespace BitRateCalculator
{
    /// <summary>
    /// The app's "Locator" resource: hands the pages the view models SimpleIoc shares with the
    /// code-behind.
    /// </summary>
    internal class ViewModelLocator
    {
        public ViewModelLocator()
        {
            // The seekers are registered as classes so SimpleIoc can build view models whose
            // constructors take a seeker. No instance is made here; each one is created on its
            // first GetInstance.
            Register<BitrateSeeker>();
            Register<BitrateSeekerFD>();

            Register<Page3_CAN_Config_ViewModel>();
            Register<Page4_CAN_Config_ViewModel>();
            Register<Page4_CAN_Config_ViewModel_2>();
            Register<Page5_CAN_Config_ViewModel>();
            Register<Page3_CANFD_ViewModel>();
            Register<Page4_CANFD_ViewModel>();
            Register<Page4_CANFD_ViewModel_2>();
            Register<Page4_CANFD_ViewModel_3>();
            Register<Page5_CANFD_ViewModel>();
            Register<Page3_FlexCAN_ViewModel>();
            Register<Page4_FlexCAN_ViewModel>();
            Register<Page3_SJA1000_ViewModel>();
            Register<Page4_SJA1000_ViewModel>();
            Register<FileName_ViewModel>();
            Register<LoadFile_ViewModel>();
            Register<NavigationViewModel>();
            Register<PEAK_Info_ViewModel>();
            Register<RssFeedViewModel>();
        }

        /// <summary>
        /// Each read resolves from the container. The first read creates the instance, and later
        /// reads return that same instance.
        /// </summary>
        public Page3_CAN_Config_ViewModel Page3_CAN_Config => SimpleIoc.Default.GetInstance<Page3_CAN_Config_ViewModel>();
        public Page4_CAN_Config_ViewModel Page4_CAN_Config => SimpleIoc.Default.GetInstance<Page4_CAN_Config_ViewModel>();
        public Page4_CAN_Config_ViewModel_2 Page4_CAN_Config_2 => SimpleIoc.Default.GetInstance<Page4_CAN_Config_ViewModel_2>();
        public Page3_CANFD_ViewModel Page3_CANFD => SimpleIoc.Default.GetInstance<Page3_CANFD_ViewModel>();
        public Page4_CANFD_ViewModel Page4_CANFD => SimpleIoc.Default.GetInstance<Page4_CANFD_ViewModel>();
        public Page4_CANFD_ViewModel_2 Page4_CANFD_2 => SimpleIoc.Default.GetInstance<Page4_CANFD_ViewModel_2>();
        public Page4_CANFD_ViewModel_3 Page4_CANFD_3 => SimpleIoc.Default.GetInstance<Page4_CANFD_ViewModel_3>();
        public Page3_FlexCAN_ViewModel Page3_FlexCAN => SimpleIoc.Default.GetInstance<Page3_FlexCAN_ViewModel>();
        public Page4_FlexCAN_ViewModel Page4_FlexCAN => SimpleIoc.Default.GetInstance<Page4_FlexCAN_ViewModel>();
        public Page3_SJA1000_ViewModel Page3_SJA1000 => SimpleIoc.Default.GetInstance<Page3_SJA1000_ViewModel>();
        public Page4_SJA1000_ViewModel Page4_SJA1000 => SimpleIoc.Default.GetInstance<Page4_SJA1000_ViewModel>();
        public FileName_ViewModel FileNameModel => SimpleIoc.Default.GetInstance<FileName_ViewModel>();
        public LoadFile_ViewModel LoadFileModel => SimpleIoc.Default.GetInstance<LoadFile_ViewModel>();
        public NavigationViewModel NavigationModel => SimpleIoc.Default.GetInstance<NavigationViewModel>();
        public PEAK_Info_ViewModel PEAKInfoModel => SimpleIoc.Default.GetInstance<PEAK_Info_ViewModel>();
        public RssFeedViewModel RssFeedModel => SimpleIoc.Default.GetInstance<RssFeedViewModel>();

        public Page5_CAN_Config_ViewModel Page5_CAN_Config
        {
            get
            {
                // This check must come before GetInstance, because afterwards the instance always
                // exists. Its result tells a first read, which has just run the constructor, from
                // a repeat read of an existing model.
                bool created = SimpleIoc.Default.ContainsCreated<Page5_CAN_Config_ViewModel>();
                // On a first read created is false, so InitAndProcess is not called here. On later
                // reads it runs only while Globals.LoadData is set.
                var model = SimpleIoc.Default.GetInstance<Page5_CAN_Config_ViewModel>();
                // A new results page lists the latest inputs' matches.
                if (Globals.LoadData && created) model.InitAndProcess();
                return model;
            }
        }

        /// <summary>
        /// Mirrors Page5_CAN_Config for the CAN FD results model; changes to one should be made to
        /// both.
        /// </summary>
        public Page5_CANFD_ViewModel Page5_CANFD
        {
            get
            {
                bool created = SimpleIoc.Default.ContainsCreated<Page5_CANFD_ViewModel>();
                var model = SimpleIoc.Default.GetInstance<Page5_CANFD_ViewModel>();
                // A new results page lists the latest inputs' matches.
                if (Globals.LoadData && created) model.InitAndProcess();
                return model;
            }
        }

        /// <summary>
        /// SimpleIoc.Register requires a reference type, hence the class constraint.
        /// </summary>
        private static void Register<T>() where T : class
        {
            // The app may be started more than once in one process (tests); SimpleIoc is shared.
            if (!SimpleIoc.Default.IsRegistered<T>()) SimpleIoc.Default.Register<T>();
        }
    }
}
