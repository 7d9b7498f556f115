/*
 * Holds one row of the recent-sessions list: its file path, display name, instrument, open time
 * and flags. Only IsPinned raises a change notification, so later changes to the other properties
 * will not refresh a bound view. ImageSource picks one of four icons from the executed and signed
 * flags.
 */
using Brimerel.MIP.UI.App.WpfUI.Common;
using System;

namespace Brimerel.MIP.UI.RecentSessionsModule.ViewModels
{
    public class RecentSessionViewModel : ViewModelBase
    {
        private bool _isPinned;

        private const string ExecutedOrExecutingSignedSessionImage = "pack://application:,,,/App.WpfUI.Common;component/Resources/Icons/32x32/SignedRun_32.png";
        private const string ExecutedOrExecutingSessionImage = "pack://application:,,,/App.WpfUI.Common;component/Resources/Icons/32x32/Run_32.png";
        private const string NotExecutedOrExecutingSignedSessionImage = "pack://application:,,,/App.WpfUI.Common;component/Resources/Icons/32x32/History_32.png";
        private const string NotExecutedOrExecutingSessionImage = "pack://application:,,,/App.WpfUI.Common;component/Resources/Icons/32x32/Session_32.png";


        public RecentSessionViewModel():base(Guid.Empty)
        {
        }

        public string FilePath { get; set; }

        public string Name { get; set; }

        public string Instrument { get; set; }

        public bool IsSigned { get; set; }

        public bool IsExecutingOrExecuted { get; set; }

        public bool IsPinned
        {
            get { return _isPinned; }
            set
            {
                _isPinned = value;
                // Notifies bindings so the pin state shown in the list updates as soon as
                // PinSession flips it.
                OnPropertyChanged(() => IsPinned);
            }
        }

        public DateTime OpenTime { get; set; }

        /// <summary>
        /// Computed on each read and never notified; for example, executed and unsigned gives
        /// Run_32, while neither flag gives Session_32.
        /// </summary>
        public string ImageSource
        {
            get
            {
                if (IsExecutingOrExecuted)
                {
                    return IsSigned
                        ? ExecutedOrExecutingSignedSessionImage
                        : ExecutedOrExecutingSessionImage;
                }

                return IsSigned
                    ? NotExecutedOrExecutingSignedSessionImage
                    : NotExecutedOrExecutingSessionImage;
            }
        }
    }
}
