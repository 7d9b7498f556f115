/*
 * Hosts the recent-sessions list and uses the view model passed in as its DataContext for
 * bindings.
 */
using System.Windows.Controls;
using Brimerel.MIP.UI.RecentSessionsModule.ViewModels;

namespace Brimerel.MIP.UI.RecentSessionsModule.Views
{
    public partial class RecentSessionsView : UserControl
    {
        private readonly RecentSessionsViewModel _viewModel;

        public RecentSessionsView(RecentSessionsViewModel vm)
        {
            InitializeComponent();
            _viewModel = vm;
            DataContext = _viewModel;
        }
    }
}
