/*
 * Backs the recent-sessions view. It loads the list through the facade and turns each persisted
 * record into a row sorted newest first. It also handles pinning, selection and closing. Loading
 * runs through facade events: the constructor subscribes, then requests the list, and IsBusy stays
 * true until the result handler runs. Each later RecentListUpdated sets IsBusy again and requests
 * the list anew, which replaces the whole collection.
 */
using Microsoft.Practices.Prism.Events;
using Brimerel.MIP.UI.App.WpfUI.Common;
using Brimerel.MIP.UI.App.WpfUI.Common.Commands;
using Brimerel.MIP.Platform.Domain;
using Brimerel.MIP.Platform.Domain.FileSerialization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Brimerel.MIP.UI.RecentSessionsModule.ViewModels
{
    public class RecentSessionsViewModel : ViewModelBase
    {
        private readonly ISessionBrowserFacade _facade;
        private readonly IEventAggregator _eventAggregator;
        private readonly Action _closeAction;
        private ObservableCollection<RecentSessionViewModel> _recentSessions;
        private RecentSessionViewModel _selectedSession;
        private RelayCommand _pinCommand;

        public RecentSessionsViewModel(ISessionBrowserFacade facade, IEventAggregator eventAggregator, Action closeAction)
            : base(Guid.Empty)
        {
            IsBusy = true;
            _facade = facade;
            _eventAggregator = eventAggregator;
            _closeAction = closeAction;

            _recentSessions = new ObservableCollection<RecentSessionViewModel>();
            // Handlers are attached before the request so that a result raised during
            // GetRecentSessions is not missed.
            _facade.RecentListUpdated += RecentListUpdated;
            _facade.GetRecentSessionsEvent += RecentSessionsLoaded;
            _facade.GetRecentSessions();
        }

        public ObservableCollection<RecentSessionViewModel> RecentSessions
        {
            get { return _recentSessions; }
            private set
            {
                _recentSessions = value;
                OnPropertyChanged("RecentSessions");
            }
        }

        public RelayCommand PinCommand
        {
            get
            {
                // Created on first read and reused afterwards.
                return _pinCommand ??
                       (_pinCommand = new RelayCommand(PinSession));
            }
        }

        public RecentSessionViewModel SelectedSession
        {
            get
            {
                return _selectedSession;
            }

            set
            {
                _selectedSession = value;
                // Every non-null assignment publishes an open request, even when the value is
                // unchanged; null does nothing.
                OpenSelectedSession();
            }
        }

        public override void Close()
        {
            // Runs the action supplied by the module, which publishes CloseModule with this view's
            // facade id.
            _closeAction.Invoke();
        }

        private void OpenSelectedSession()
        {
            if (_selectedSession == null)
                return;

            var payload = new OpenSessionViewPayload
            {
                SessionFileFullPath = _selectedSession.FilePath,
                IsExecutingOrExecuted = _selectedSession.IsExecutingOrExecuted,
                IsSigned = _selectedSession.IsSigned
            };

            _eventAggregator.GetEvent<OpenSessionView>().Publish(payload);
        }

        private void PinSession(object param)
        {
            // The command parameter must be a row; anything else is ignored.
            var session = param as RecentSessionViewModel;
            if (session == null)
                return;

            session.IsPinned = !session.IsPinned;
            // The flag is flipped locally first, then saved by file path; the list is not
            // reordered here.
            _facade.UpdateIsPinned(session.FilePath, session.IsPinned);
        }
        private void RecentSessionsLoaded(object sender, GenericEvent<IEnumerable<RecentSessionPersistClass>> e)
        {
            var recentSessions = e.Result;
            // A null result leaves the current list as it is but still clears IsBusy.
            if (recentSessions != null)
            {
                // Name keeps only the file-name part, so a path ending in \Data\run1.dat shows as
                // run1.dat; rows are ordered latest OpenTime first.
                var sortedSessions =
                    recentSessions.Select(
                        recentSession =>
                            new RecentSessionViewModel
                            {
                                FilePath = recentSession.Path, Name = Path.GetFileName(recentSession.Path),
                                IsPinned = recentSession.IsPinned, Instrument = recentSession.InstrumentName,
                                IsExecutingOrExecuted = recentSession.IsExecutingOrExecuted,
                                IsSigned = recentSession.IsSigned, OpenTime = recentSession.OpenTime
                            }).OrderByDescending(x => x.OpenTime);
                // The query is evaluated here into a new collection, and the setter's notification
                // rebinds the view to it.
                RecentSessions = new ObservableCollection<RecentSessionViewModel>(sortedSessions);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Any update notification triggers a full reload; the Guid argument is not used.
        /// </summary>
        private void RecentListUpdated(object sender, Guid e)
        {
            IsBusy = true;
            _facade.GetRecentSessions();
        }
    }
}
