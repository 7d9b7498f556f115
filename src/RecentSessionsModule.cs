/*
 * Registers a module that answers the OpenRecentSessions event by publishing ActivateModule for
 * itself, and that builds a new recent-sessions view each time GetView runs. Each view gets its
 * own session-browser facade, stored under a new Guid. The view's close action publishes
 * CloseModule carrying that Guid, and CloseView removes and disposes the facade stored under it.
 * Initialize installs GetView and CloseView on ModuleInfo before running the base initialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Brimerel.MIP.UI.App.WpfUI.Common;
using Brimerel.MIP.UI.RecentSessionsModule.ViewModels;
using Brimerel.MIP.UI.RecentSessionsModule.Views;
using Brimerel.MIP.Platform.Common;
using Brimerel.MIP.Platform.Domain;
using Microsoft.Practices.Prism.Events;
using Resources = Brimerel.MIP.UI.RecentSessionsModule.Resources;

namespace Brimerel.MIP.UI.RecentSessionsModule
{
    [ModuleExport(typeof(RecentSessionsModule))]
    public class RecentSessionsModule : ModuleBase
    {
        /// <summary>
        /// Fixed identifier passed to the base constructor as this module's id.
        /// </summary>
        private const string MODULE_ID = "5951004F-12AB-43F8-B978-03016B537450";

        private readonly IFacadeFactory _facadeFactory;
        /// <summary>
        /// Facades of open views, keyed by the Guid made in GetView; an entry lasts until CloseView
        /// removes and disposes it.
        /// </summary>
        private readonly Dictionary<Guid, IFacade> _facades = new Dictionary<Guid, IFacade>();

        [ImportingConstructor]
        public RecentSessionsModule(IEventAggregator eventAggregator,
                                 ILog log,
                                 IFacadeFactory facadeFactory,
                                 ApplicationVersion applicationVersion,
                                 IAuthorization authorization)
            : base("RecentSessions", MODULE_ID, eventAggregator, log, applicationVersion, authorization)
        {
            _facadeFactory = facadeFactory;
        }

        public override void Initialize()
        {
            EventAggregator.GetEvent<OpenRecentSessions>().Subscribe((o) =>
            {
                var payload = new ModuleActionParameters { ModuleId = ModuleId, ViewId = ModuleId, Parameters = null, Description = Resources.RecentSessions.ModuleTitle };
                EventAggregator.GetEvent<ActivateModule>().Publish(payload);
            });
            // GetView becomes the open action and CloseView the close action.
            ModuleInfo.SetAction(GetView);
            ModuleInfo.SetCloseAction(CloseView);

            base.Initialize();
        }

        public UserControl GetView()
        {
            // Create new Facade instance for RecentSessionsModule and store it in Facade collection
            // so a proper dispose can be called whenever the module is closed.
            var currentFacadeId = Guid.NewGuid();
            var currentFacade = _facadeFactory.GetSessionBrowserFacade();
            _facades.Add(currentFacadeId, currentFacade);

            // Captures currentFacadeId, so two open views publish two different Guids and each
            // close targets only its own facade.
            Action closeAction = () =>
            {
                var payload = new ModuleActionParameters
                {
                    ModuleId = ModuleId,
                    ViewId = ModuleId,
                    Parameters = new object[]{currentFacadeId},
                    Description = Resources.RecentSessions.ModuleTitle
                };
                EventAggregator.GetEvent<CloseModule>().Publish(payload);
            };

            var viewModel = new RecentSessionsViewModel(currentFacade, EventAggregator, closeAction);
            return new RecentSessionsView(viewModel);
        }

        private bool CloseView(Guid id)
        {
            // An unknown or already-closed id throws instead of returning false, so a second close
            // of the same view fails.
            if (!_facades.ContainsKey(id))
            {
                throw new Exception("Problems with closing. Facade not found.");
            }
            var facadeToDelete = _facades[id];
            _facades.Remove(id);
            // The entry is removed before disposal, so it is gone even if DisposeFacade throws.
            _facadeFactory.DisposeFacade(facadeToDelete);

            return true;
        }

    }
}
