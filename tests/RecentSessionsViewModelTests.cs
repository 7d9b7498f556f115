/*
 * Checks RecentSessionsViewModel against two facades: the stub facade over a fixed list of three
 * sessions, and AnsweringFacade, whose load result a test can replace. Every view model is built
 * through CreateViewModel, which shares the test's event aggregator and turns the close action
 * into the _closed flag. The tests cover newest-first ordering, pinning through PinCommand with a
 * reload, publishing OpenSessionView when a row is selected, the close action, the icon chosen
 * from two flags, and a null load result. xUnit creates a new instance for each test, so
 * _sessions, _eventAggregator and _closed start fresh every time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Domain;
using Brimerel.MIP.Platform.Domain.FileSerialization;
using Brimerel.MIP.UI.App.WpfUI.Common;
using Brimerel.MIP.UI.RecentSessionsModule.ViewModels;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Brimerel.MIP.UI.RecentSessionsModule.Tests
{
    public class RecentSessionsViewModelTests
    {
        /// <summary>
        /// The open times are stored out of order (January, March, February), so the expected order
        /// new, mid, old has to come from sorting. Only mid is pinned, and only new is both signed
        /// and run.
        /// </summary>
        private readonly List<RecentSessionPersistClass> _sessions = new List<RecentSessionPersistClass>
        {
            new RecentSessionPersistClass { Path = "/s/old.ses", InstrumentName = "A", OpenTime = new DateTime(2024, 1, 1) },
            new RecentSessionPersistClass { Path = "/s/new.ses", InstrumentName = "B", IsSigned = true, IsExecutingOrExecuted = true, OpenTime = new DateTime(2024, 3, 1) },
            new RecentSessionPersistClass { Path = "/s/mid.ses", IsPinned = true, OpenTime = new DateTime(2024, 2, 1) }
        };
        private readonly EventAggregator _eventAggregator = new EventAggregator();
        private bool _closed;

        private RecentSessionsViewModel CreateViewModel(ISessionBrowserFacade facade = null)
        {
            // The stub facade works on _sessions itself, so a pin writes back into these records,
            // which the pin test reads afterwards.
            facade = facade ?? new FacadeFactory(_sessions).GetSessionBrowserFacade();
            return new RecentSessionsViewModel(facade, _eventAggregator, () => _closed = true);
        }

        [Fact]
        public void ListsRecentSessionsNewestFirst()
        {
            var viewModel = CreateViewModel();

            // Each row's Name is expected to be the file name without its folder, for example
            // "/s/new.ses" becomes "new.ses".
            Assert.Equal(new[] { "new.ses", "mid.ses", "old.ses" }, viewModel.RecentSessions.Select(s => s.Name));
            var newest = viewModel.RecentSessions[0];
            Assert.Equal("/s/new.ses", newest.FilePath);
            Assert.Equal("B", newest.Instrument);
            Assert.True(newest.IsSigned && newest.IsExecutingOrExecuted && !newest.IsPinned);
            Assert.True(viewModel.RecentSessions[1].IsPinned);
            Assert.False(viewModel.IsBusy);
        }

        [Fact]
        public void PinCommandPinsTheGivenRowAndReloads()
        {
            var viewModel = CreateViewModel();
            var before = viewModel.RecentSessions;

            // A parameter that is not a row is expected to change nothing: the list keeps the same
            // instance, so no reload took place.
            viewModel.PinCommand.Execute("not a row");
            Assert.Same(before, viewModel.RecentSessions);

            // before[2] is old.ses, which is _sessions[0]. After the reload it is still the oldest
            // and still last, which shows that pinning does not move a row.
            viewModel.PinCommand.Execute(before[2]);

            Assert.True(_sessions[0].IsPinned);
            Assert.NotSame(before, viewModel.RecentSessions);
            Assert.True(viewModel.RecentSessions[2].IsPinned);
        }

        [Fact]
        public void SelectingARowOpensItsSession()
        {
            var viewModel = CreateViewModel();
            var opened = new List<OpenSessionViewPayload>();
            _eventAggregator.GetEvent<OpenSessionView>().Subscribe(opened.Add);

            // Setting the selection to null is expected to publish nothing.
            viewModel.SelectedSession = null;
            Assert.Empty(opened);

            viewModel.SelectedSession = viewModel.RecentSessions[0];

            var payload = Assert.Single(opened);
            Assert.Equal("/s/new.ses", payload.SessionFileFullPath);
            Assert.True(payload.IsExecutingOrExecuted && payload.IsSigned);
        }

        [Fact]
        public void CloseRunsTheCloseAction()
        {
            CreateViewModel().Close();

            Assert.True(_closed);
        }

        [Fact]
        public void ImageSourceFollowsRunAndSignedFlags()
        {
            // Builds a row with only the two flags set and reads its icon path. The four calls
            // below cover every combination.
            Func<bool, bool, string> icon = (run, signed) =>
                new RecentSessionViewModel { IsExecutingOrExecuted = run, IsSigned = signed }.ImageSource;

            Assert.EndsWith("/SignedRun_32.png", icon(true, true));
            Assert.EndsWith("/Run_32.png", icon(true, false));
            Assert.EndsWith("/History_32.png", icon(false, true));
            Assert.EndsWith("/Session_32.png", icon(false, false));
        }

        [Fact]
        public void NullLoadResultKeepsTheListAndClearsBusy()
        {
            // The first load, made while the view model is built, returns the full list.
            var facade = new AnsweringFacade { Result = _sessions };
            var viewModel = CreateViewModel(facade);
            var before = viewModel.RecentSessions;

            // After this change, the reload set off by the pin gets null. The old list must stay
            // in place and IsBusy must be cleared.
            facade.Result = null;
            viewModel.PinCommand.Execute(before[0]);

            Assert.Same(before, viewModel.RecentSessions);
            Assert.Equal(3, before.Count);
            Assert.False(viewModel.IsBusy);
        }

        // Answers each load with Result, and each pin with a list update.
        private class AnsweringFacade : ISessionBrowserFacade
        {
            public IEnumerable<RecentSessionPersistClass> Result { get; set; }

            public event EventHandler<Guid> RecentListUpdated;

            public event EventHandler<GenericEvent<IEnumerable<RecentSessionPersistClass>>> GetRecentSessionsEvent;

            public void GetRecentSessions()
            {
                // Raises the event without checking for subscribers, so the view model must
                // subscribe before it asks for a load.
                GetRecentSessionsEvent(this, new GenericEvent<IEnumerable<RecentSessionPersistClass>> { Result = Result });
            }

            public void UpdateIsPinned(string path, bool isPinned)
            {
                // Ignores the path and the flag and only signals an update, so a pin just leads to
                // another load.
                RecentListUpdated(this, Guid.Empty);
            }
        }
    }
}
