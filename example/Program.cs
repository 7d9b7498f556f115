// Example start: does the shell's part and no more. Each argument is a session file's path;
// the module is found through MEF as the shell finds it, and shown in a plain window.
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Windows;
using Brimerel.MIP.Platform.Common;
using Brimerel.MIP.Platform.Domain;
using Brimerel.MIP.Platform.Domain.FileSerialization;
using Brimerel.MIP.UI.App.WpfUI.Common;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;

namespace Brimerel.MIP.UI.RecentSessionsExample
{
    /// <summary>
    /// Shows the module the way the shell would: the module is looked up through MEF and then
    /// driven by events.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Each argument becomes a recent-session record, and the file's last write time serves
            // as its open time.
            var sessions = args.Select(path => new RecentSessionPersistClass { Path = path, OpenTime = File.GetLastWriteTime(path) }).ToList();
            var eventAggregator = new EventAggregator();

            // The catalog holds only the module's assembly. The values exported on the next lines
            // fill the module's imports, and GetExportedValue throws unless exactly one IModule
            // export is found.
            var container = new CompositionContainer(new AssemblyCatalog(typeof(RecentSessionsModule.RecentSessionsModule).Assembly));
            container.ComposeExportedValue<IEventAggregator>(eventAggregator);
            container.ComposeExportedValue<IFacadeFactory>(new FacadeFactory(sessions));
            container.ComposeExportedValue(new ApplicationVersion());
            // Log and authorization go in as null, and the shown ModuleBase constructor ignores
            // both.
            container.ComposeExportedValue<ILog>(null);
            container.ComposeExportedValue<IAuthorization>(null);
            var module = container.GetExportedValue<IModule>();
            module.Initialize();
            var moduleInfo = ((ModuleBase)module).ModuleInfo;

            var window = new Window();
            // Every subscription must exist before the Publish below, because a publish reaches
            // only the handlers already subscribed. Each activation builds a new view through
            // ViewAction.
            eventAggregator.GetEvent<ActivateModule>().Subscribe(payload =>
            {
                window.Title = payload.Description;
                window.Content = moduleInfo.ViewAction();
            });
            // The first parameter of the CloseModule payload must be a Guid, or the cast throws.
            eventAggregator.GetEvent<CloseModule>().Subscribe(payload => moduleInfo.CloseAction((Guid)payload.Parameters[0]));
            eventAggregator.GetEvent<OpenSessionView>().Subscribe(payload => MessageBox.Show(payload.SessionFileFullPath));
            // This cast assumes an activation has already set the window's content; if it has not,
            // closing the window throws.
            window.Closed += (sender, e) => ((ViewModelBase)((FrameworkElement)window.Content).DataContext).Close();

            // The OpenRecentSessions request goes out with no payload, before the message loop
            // starts.
            eventAggregator.GetEvent<OpenRecentSessions>().Publish(null);
            new Application().Run(window);
        }
    }
}
