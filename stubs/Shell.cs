// Stand-in for the shell's libraries (Brimerel.MIP.UI.App.WpfUI.Common, Brimerel.MIP.Platform.*),
// which the host program hands to this module: only what the module calls, plus the facade and
// facade factory that the shell would hand in, over a plain list of recent sessions.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Input;
using Brimerel.MIP.Platform.Common;
using Brimerel.MIP.Platform.Domain.FileSerialization;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;

namespace Brimerel.MIP.Platform.Common
{
    public interface ILog
    {
    }

    public interface IAuthorization
    {
    }

    public class ApplicationVersion
    {
    }
}

namespace Brimerel.MIP.Platform.Domain.FileSerialization
{
    public class RecentSessionPersistClass
    {
        public string Path { get; set; }

        public string InstrumentName { get; set; }

        public bool IsPinned { get; set; }

        public bool IsSigned { get; set; }

        public bool IsExecutingOrExecuted { get; set; }

        public DateTime OpenTime { get; set; }
    }
}

namespace Brimerel.MIP.Platform.Domain
{
    public interface IFacade
    {
    }

    public interface ISessionBrowserFacade : IFacade
    {
        event EventHandler<Guid> RecentListUpdated;

        event EventHandler<GenericEvent<IEnumerable<RecentSessionPersistClass>>> GetRecentSessionsEvent;

        void GetRecentSessions();

        void UpdateIsPinned(string path, bool isPinned);
    }

    public interface IFacadeFactory
    {
        ISessionBrowserFacade GetSessionBrowserFacade();

        void DisposeFacade(IFacade facade);
    }

    public class GenericEvent<T>
    {
        public T Result { get; set; }
    }

    public class SessionBrowserFacade : ISessionBrowserFacade
    {
        private readonly List<RecentSessionPersistClass> _sessions;

        public SessionBrowserFacade(List<RecentSessionPersistClass> sessions)
        {
            _sessions = sessions;
        }

        public event EventHandler<Guid> RecentListUpdated;

        public event EventHandler<GenericEvent<IEnumerable<RecentSessionPersistClass>>> GetRecentSessionsEvent;

        public void GetRecentSessions()
        {
            var handler = GetRecentSessionsEvent;
            if (handler != null)
            {
                handler(this, new GenericEvent<IEnumerable<RecentSessionPersistClass>> { Result = _sessions.ToList() });
            }
        }

        public void UpdateIsPinned(string path, bool isPinned)
        {
            foreach (var session in _sessions.Where(s => s.Path == path))
            {
                session.IsPinned = isPinned;
            }
            var handler = RecentListUpdated;
            if (handler != null)
            {
                handler(this, Guid.Empty);
            }
        }
    }

    public class FacadeFactory : IFacadeFactory
    {
        private readonly List<RecentSessionPersistClass> _sessions;
        private readonly List<IFacade> _facades = new List<IFacade>();

        public FacadeFactory(List<RecentSessionPersistClass> sessions)
        {
            _sessions = sessions;
        }

        public ISessionBrowserFacade GetSessionBrowserFacade()
        {
            var facade = new SessionBrowserFacade(_sessions);
            _facades.Add(facade);
            return facade;
        }

        public void DisposeFacade(IFacade facade)
        {
            _facades.Remove(facade);
        }
    }
}

namespace Brimerel.MIP.UI.App.WpfUI.Common
{
    public abstract class ModuleBase : IModule
    {
        protected ModuleBase(string name, string moduleId, IEventAggregator eventAggregator, ILog log,
                             ApplicationVersion applicationVersion, IAuthorization authorization)
        {
            ModuleId = moduleId;
            EventAggregator = eventAggregator;
            ModuleInfo = new ModuleInfo();
        }

        public string ModuleId { get; private set; }

        public ModuleInfo ModuleInfo { get; private set; }

        protected IEventAggregator EventAggregator { get; private set; }

        public virtual void Initialize()
        {
        }
    }

    public class ModuleInfo
    {
        public Func<UserControl> ViewAction { get; private set; }

        public Func<Guid, bool> CloseAction { get; private set; }

        public void SetAction(Func<UserControl> viewAction)
        {
            ViewAction = viewAction;
        }

        public void SetCloseAction(Func<Guid, bool> closeAction)
        {
            CloseAction = closeAction;
        }
    }

    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        private bool _isBusy;

        protected ViewModelBase(Guid id)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        public virtual void Close()
        {
        }

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }

    public class ModuleActionParameters
    {
        public string ModuleId { get; set; }

        public string ViewId { get; set; }

        public object[] Parameters { get; set; }

        public string Description { get; set; }
    }

    public class OpenSessionViewPayload
    {
        public string SessionFileFullPath { get; set; }

        public bool IsExecutingOrExecuted { get; set; }

        public bool IsSigned { get; set; }
    }

    public class OpenRecentSessions : CompositePresentationEvent<object>
    {
    }

    public class ActivateModule : CompositePresentationEvent<ModuleActionParameters>
    {
    }

    public class CloseModule : CompositePresentationEvent<ModuleActionParameters>
    {
    }

    public class OpenSessionView : CompositePresentationEvent<OpenSessionViewPayload>
    {
    }
}

namespace Brimerel.MIP.UI.App.WpfUI.Common.Commands
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
